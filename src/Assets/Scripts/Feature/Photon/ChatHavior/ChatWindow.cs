/*
 * Keeps the 10 newest chat lines as NGUI markup strings and redraws them into one label after each
 * add, then resets the scroll view. The add methods differ only in the prefix and color markup
 * they build.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatWindow : MonoBehaviour
{
    public void AddMessage_Public(string name, string message)
    {
        // The oldest line is dropped before adding, so there are never more than 10 lines; the
        // 11th message removes the first.
        if (messages.Count >= 10)
        {
            messages.RemoveAt(0);
        }

        messages.Add("[549EFBFF]" + name + "：[ffffff]" + message);

        UpdateMessage();
    }

    /// <summary>
    /// The caller supplies the color markup placed before the name, as ChatSystem does with a
    /// teammate's color.
    /// </summary>
    public void AddMessage_Public(string color, string name, string message)
    {
        if (messages.Count >= 10)
        {
            messages.RemoveAt(0);
        }

        messages.Add(color + name + "：[ffffff]" + message);

        UpdateMessage();
    }

    public void AddMessage_Private(string name, string message)
    {
        if (messages.Count >= 10)
        {
            messages.RemoveAt(0);
        }

        // The tag before the name follows Localization.language: English text for "English",
        // Chinese for every other language.
        if (Localization.language == "English")
        {
            messages.Add("[549EFBFF][Private]" + name + "：[ffffff]" + message);
        }
        else
        {
            messages.Add("[549EFBFF][悄悄话]" + name + "：[ffffff]" + message);
        }

        UpdateMessage();
    }

    public void AddMessage_ISay(string name, string message)
    {
        if (messages.Count >= 10)
        {
            messages.RemoveAt(0);
        }

        if (Localization.language == "English")
        {
            messages.Add("[549EFBFF][Me]" + name + "：[ffffff]" + message);
        }
        else
        {
            messages.Add("[549EFBFF][我]" + name + "：[ffffff]" + message);
        }

        UpdateMessage();
    }

    private void UpdateMessage()
    {
        string value = string.Empty;
        // Lines are joined with "\n" and no trailing newline: lines "a", "b" and "c" give
        // "a\nb\nc". The scroll view is then reset for the new text.
        for (int i = 0; i < messages.Count; i++)
        {
            value += messages[i];
            if (i < messages.Count - 1)
            {
                value += "\n";
            }
        }

        chatMessage_UILabel.text = value;
        uiScrollView.ResetPosition();
    }

    #region ChatWindow 变量声明

    [SerializeField]
    private UILabel chatMessage_UILabel;
    [SerializeField]
    private UIScrollView uiScrollView;

    private float nowHeight;
    private int nowChatMEssageCount;

    private List<string> messages = new List<string>();
    private int nowChatMessageIndex = 1;

    #endregion
}
