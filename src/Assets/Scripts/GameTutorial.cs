/*
 * Runs the tutorial steps one after another for players who have not finished them.
 * CheckTutorialWasFinished must be called first, because it picks the step list.
 */
using UnityEngine;

public class GameTutorial : MonoBehaviour {

	//各种语言的教程集合
	public Tutorial[] tutorials_cn;
	public Tutorial[] tutorials_en;
	Tutorial[] tutorials;

	int nowStep;

	//检查教程是否被完成
	public void CheckTutorialWasFinished()
	{
		if (!PlayerInformation.wasTutorialFinished)
		{
			Debug.Log("未完成教程");

			// Only "简体中文" selects the Chinese steps. Every other language gets English.
			if (Localization.language == "简体中文")
			{
				tutorials = tutorials_cn;
			}
			else
			{
				tutorials = tutorials_en;
			}
			
			OpenTutorial();
		}
		else
		{
			Debug.Log("已完成教程");
		}
		
	}

	public void OpenTutorial()
	{
		// The step receives this object, through which CloseTutorial can move the sequence on.
		tutorials[nowStep].ShowTutorial(this);
	}

	public void CloseTutorial()
	{
		nowStep++;
		
		if (nowStep < tutorials.Length)
		{
			Next();
		}
		else
		{
			Finish();
		}
	}

	void Next()
	{
		OpenTutorial();
	}

	void Finish()
	{
		// Resets the step index, so a later run starts from the first step.
		nowStep = 0;
		
		PlayerInformation.TutorialFinish();
	}
}
