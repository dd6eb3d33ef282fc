/*
 * Registers this character's voice components with the scene's PhotonVoiceManager, as the owner on
 * the local client and as a non-owner on every other client through a buffered RPC. It also
 * handles muting, push-to-talk transmission and switching to the team audio group.
 */
using UnityEngine;

/// <summary>
/// 人物用的Voice脚本
/// </summary>
public class HumanPhotonVoice : Photon.PunBehaviour
{
    public PhotonVoiceRecorder photonVoiceRecorder;
    public PhotonVoiceSpeaker photonVoiceSpeaker;
    public AudioSource audioSource;

    public void Initialized(bool isMine)
    {
        GameObject.FindWithTag("PhotonVoiceManager").GetComponent<PhotonVoiceManager>().Login(this,isMine);
        // OthersBuffered makes Photon replay the call for clients who join later, so they also
        // register this character's voice.
        photonView.RPC("RPCInitializedHumanPhotonVoice", PhotonTargets.OthersBuffered);
    }

    [PunRPC]
    private void RPCInitializedHumanPhotonVoice()
    {
        GameObject.FindWithTag("PhotonVoiceManager").GetComponent<PhotonVoiceManager>().Login(this, false);
    }

    /// <summary>
    /// 禁音
    /// </summary>
    /// <param name="isMute"></param>
    public void Mute(bool isMute)
    {
        audioSource.mute = isMute;
    }

    public void StartTransmit()
    {
        // Lowers the whole local listener volume while talking. StopTransmit puts it back to 1, so
        // the two must be called in pairs.
        AudioListener.volume = 0.1f;
        photonVoiceRecorder.Transmit= true;
    }

    public void StopTransmit()
    {
        photonVoiceRecorder.Transmit = false;
        AudioListener.volume = 1;
    }

    public void SetTeamVoice()
    {
        // The byte cast keeps only the low 8 bits of the team hash. This group is then added to
        // the client's subscriptions.
        PhotonVoiceNetwork.Client.GlobalAudioGroup = (byte)PlayerInformation.MyTeamID.GetHashCode();
        PhotonVoiceNetwork.Client.ChangeAudioGroups(null, new byte[] { PhotonVoiceNetwork.Client.GlobalAudioGroup});
    }

    private void DB()
    {
        Debug.Log("GlobalAudioGroup:" + PhotonVoiceNetwork.Client.GlobalAudioGroup +
            "   是否连接Voice:" + PhotonVoiceNetwork.Client.IsConnected +"   Voice是否Ready:" + 
            PhotonVoiceNetwork.Client.IsConnectedAndReady + "   Voice State:" + PhotonVoiceNetwork.Client.State);
        Debug.Log(PhotonVoiceNetwork.Client.CloudRegion);
    }

}
