// Stand-in for Photon Voice 1 (no voice server or audio here): the voice client, settings, recorder and speaker keep what is set on them.
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState { Uninitialized }
}

public static class PhotonVoiceNetwork
{
    static PhotonVoiceNetwork()
    {
        Engine.onReset += () => Client = new UnityVoiceFrontend();
        Client = new UnityVoiceFrontend();
    }

    public static UnityVoiceFrontend Client { get; private set; }

    // There is no voice server to reach: the client stays unconnected.
    public static bool Connect()
    {
        return false;
    }
}

// The voice client never connects (no voice server here), so group changes are not sent.
public class UnityVoiceFrontend
{
    public byte GlobalAudioGroup { get; set; }
    public bool IsConnected { get { return false; } }
    public bool IsConnectedAndReady { get { return false; } }
    public ClientState State { get { return ClientState.Uninitialized; } }
    public string CloudRegion { get { return null; } }

    public bool ChangeAudioGroups(byte[] groupsToRemove, byte[] groupsToAdd)
    {
        return false;
    }
}

public class PhotonVoiceSettings
{
    static PhotonVoiceSettings()
    {
        Engine.onReset += () => Instance = new PhotonVoiceSettings();
        Instance = new PhotonVoiceSettings();
    }

    public static PhotonVoiceSettings Instance { get; private set; }

    public bool AutoConnect = true;
    public bool AutoDisconnect;
}

public class PhotonVoiceRecorder : MonoBehaviour
{
    public bool Transmit;
}

public class PhotonVoiceSpeaker : MonoBehaviour
{
}
