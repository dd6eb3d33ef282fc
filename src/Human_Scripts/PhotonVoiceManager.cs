/*
 * For the local player's voice, stops transmitting and connects the voice client if it is not
 * already connected. Remote players' voices are left as they are.
 */
using UnityEngine;

/// <summary>
/// 人物Voice的管理
/// </summary>
public class PhotonVoiceManager : MonoBehaviour
{
    /// <summary>
    /// 登记人物的Voice：自己的Voice默认不发送，并连接语音服务器（PhotonVoiceSettings.AutoConnect 已关闭）；别人的Voice按语音组收听，不用处理
    /// </summary>
    public void Login(HumanPhotonVoice humanPhotonVoice, bool isMine)
    {
        if (isMine)
        {
            humanPhotonVoice.StopTransmit();
            if (!PhotonVoiceNetwork.Client.IsConnected)
            {
                PhotonVoiceNetwork.Connect();
            }
        }
    }
}
