/*
 * Shows a win banner by writing pieces of text into a label one at a time, each with a sound.
 */
using UnityEngine;
using System.Collections;

public class WinLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel win_UILabel;
	[SerializeField]
	string[] text;
    [SerializeField]
    AudioClip sound;

    public void Active()
	{
        // Simplified Chinese and English replace the serialized text; any other language keeps it.
        switch (Localization.language)
        {
            case "简体中文":
                text = new string[] { "幸", "存", "成", "功" };
                break;
            case "English":
                text = new string[] { "  W", " I", " N" };
                break;
        }
        win_UILabel.text = string.Empty;
		StartCoroutine("WinAnimation");
	}
	public void Reset()
	{
		win_UILabel.text = string.Empty;
	}

    IEnumerator WinAnimation()
	{
		yield return new WaitForSeconds(1);
		// After a one-second wait, one piece is appended every half second, so four pieces finish
		// 2.5 s after Active.
		for (int i=0; i<text.Length; i++)
        {
            win_UILabel.text += text[i];
            PlaySound();
            yield return new WaitForSeconds(0.5f);
        }
	}

    void PlaySound()
    {
        AudioSource.PlayClipAtPoint(sound, Vector3.zero);
    }
}
