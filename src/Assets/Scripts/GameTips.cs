/*
 * Shows one tip string at a time in a label, chosen at random or starting at the first one, and
 * steps through the tips forwards or backwards with wrap-around.
 */
using UnityEngine;

public class GameTips : MonoBehaviour {

	public UILabel tips_UILabel;
	public string[] tips;
	
	int tipIndex;
	public bool randomAtStart = false;
	
	void Awake () {
		if (randomAtStart)
		{
			RandomTips();
		}
		else
		{
			tipIndex = 0;
			// Turns the literal two characters backslash and n into real line breaks.
			tips_UILabel.text = tips[tipIndex].Replace("\\n", "\n");
		}

	}

	//标题随机
	public void RandomTips()
	{
		// The upper bound is exclusive, so the index is always valid.
		tipIndex = Random.Range(0, tips.Length);
		tips_UILabel.text = tips[tipIndex].Replace("\\n", "\n");
	}
	
	//上一个
	public void Previous()
	{
		tipIndex--;
		if (tipIndex < 0)
		{
			// Example: Previous from 0 goes to Length - 1.
			tipIndex = tips.Length - 1;
		}

		tips_UILabel.text = tips[tipIndex].Replace("\\n", "\n");

	}
	
	//下一个
	public void Next()
	{
		tipIndex++;
		if (tipIndex >= tips.Length)
		{
			tipIndex = 0;
		}

		tips_UILabel.text = tips[tipIndex].Replace("\\n", "\n");
	}
}
