/*
 * Sends the text currently in the UIInput through ChatSystem, then empties the input.
 */
using UnityEngine;

public class ChatMenu : MonoBehaviour
{
    public void SendChat(string message)
    {
        chatSystem.SendChatMessage(uiInput.value);
        uiInput.value = string.Empty;
    }

    [SerializeField]
    private UIInput uiInput;
    [SerializeField]
    private ChatSystem chatSystem;
}
