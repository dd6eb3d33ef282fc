/*
 * Shows one chat entry as a name label and a message label; GetHeight reports the message label's
 * height, and Clear empties both labels.
 */
using UnityEngine;

public class ChatMessage : MonoBehaviour
{
    public void SetMessage(string name, string message)
    {
        name_UILabel.text = name;
        message_UILabel.text = message;
    }

    public int GetHeight()
    {
        return message_UILabel.height;
    }

    public void Clear()
    {
        name_UILabel.text = string.Empty;
        message_UILabel.text = string.Empty;
    }

    [SerializeField]
    private UILabel name_UILabel;
    [SerializeField]
    private UILabel message_UILabel;
}
