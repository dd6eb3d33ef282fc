/*
 * Carries chat text between ChatHandler and the on-screen chat. Incoming public, private and own
 * messages are routed to ChatWindow. Outgoing text is filtered and published to the team channel
 * as a '|'-separated "#Message" record. Public messages are shown according to
 * GameManager.gameState, and may also appear as a speech bubble over the sender's Human.
 */
using UnityEngine;

public class ChatSystem : MonoBehaviour
{
    /// <summary>
    /// The main menu shows every public message. In the waiting room the window shows only messages
    /// whose team id equals MyTeamID, so two empty ids also match. The sender's Human speaks the
    /// text when found and showing UI or in a car. In the big world the line uses the teammate's
    /// color and appears only for senders TeammateManager knows; the speech bubble also accepts a
    /// sender on a plane. Other states show nothing.
    /// </summary>
    public void AddMessage_Public(string senderName, string senderID, string senderTeamID, string message)
    {
        if (GameManager.gameState == GameState.OnMainMenu)
        {
            chatWindow.AddMessage_Public(senderName, message);
        }
        else if (GameManager.gameState == GameState.OnWaittingRoom)
        {
            if (senderTeamID == PlayerInformation.MyTeamID)
            {
                chatWindow.AddMessage_Public(senderName, message);
            }

            Human sender = gameManager.FindHumanByID(senderID);
            if (sender != null)
            {
                if (sender.isShowUI || sender.nowCar != null)
                {
                    sender.Say(message);
                }
            }
        }
        else if (GameManager.gameState == GameState.OnBigWorld)
        {
            HumanIdNameColor _iin = teammateManager.FindHumanIdNameColorByID(senderID);
            if (_iin != null)
            {
                chatWindow.AddMessage_Public(_iin.color, senderName, message);
            }

            Human sender = gameManager.FindHumanByID(senderID);
            if (sender != null)
            {
                if (sender.isShowUI || sender.nowCar != null || sender.onPlane)
                {
                    sender.Say(message);
                }
            }
        }
    }

    public void AddMessage_Private(string senderName, string senderID, string senderTeamID, string message)
    {
        chatWindow.AddMessage_Private(senderName, message);
    }

    public void AddMessage_ISay(string senderName, string message)
    {
        chatWindow.AddMessage_ISay(senderName, message);
    }

    public void SendChatMessage(string message)
    {
        //简单的敏感词汇处理
        if (SenesitiveWord.HasBlockWords(SenesitiveWord.RemoveChar(message, " ")))
        {
            if (Localization.language == "English")
            {
                message = "HAHA";
            }
            else
            {
                message = "喵喵喵?";
            }
        }

        // Only the exact empty string is dropped. The record layout "#Message|name|id|team
        // id|text" matches the 5-part split in ChatHandler, and it is published to MyTeamChannel.
        if (message != string.Empty)
        {
            ChatHandler.Instance.Client.PublishMessage(PlayerInformation.MyTeamChannel, "#Message|" + PlayerInformation.MyName + "|" + PlayerInformation.GetPlayerNetworkID() + "|" + PlayerInformation.MyTeamID + "|" + message);
        }
    }

    [SerializeField]
    private ChatWindow chatWindow;
    [SerializeField]
    private GameManager gameManager;
    [SerializeField]
    private GameCamera gameCamera;
    [SerializeField]
    private TeammateManager teammateManager;
}
