// Stand-in for NGUI's UITextList (NGUI not available here): keeps the lines added and shows them on its label.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;

    private readonly List<string> mParagraphs = new List<string>();

    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}
