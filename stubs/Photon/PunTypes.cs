// Stand-in for PUN 1's small types (players, rooms, options, lobbies, targets, friends, log levels); Photon is not available here.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

// No socket is opened here, so no connection ever fails with a cause.
public enum DisconnectCause { }

public enum LobbyType : byte { Default = 0 }

public class TypedLobby
{
    internal static readonly TypedLobby Default = new TypedLobby(string.Empty, LobbyType.Default);

    public string Name;
    public LobbyType Type;

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }
}

public class AuthenticationValues
{
    public AuthenticationValues(string userId)
    {
        UserId = userId;
    }

    public string UserId { get; set; }
}

public class RaiseEventOptions
{
    public int[] TargetActors;
}

public class RoomOptions
{
    public byte maxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }
}

public class PhotonPlayer
{
    internal readonly bool isLocal;
    internal Room room;             // the server room this player is in
    internal int lastViewSubId;

    internal PhotonPlayer(bool isLocal, int id, string nickName)
    {
        this.isLocal = isLocal;
        ID = id;
        NickName = nickName;
    }

    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }

    // The player with the next higher ID in the room, else the lowest (as PUN's GetNext).
    public PhotonPlayer GetNext()
    {
        if (room == null) return null;
        List<PhotonPlayer> ordered = room.players.OrderBy(p => p.ID).ToList();
        return ordered.FirstOrDefault(p => p.ID > ID) ?? ordered.FirstOrDefault();
    }

    public override string ToString()
    {
        return string.IsNullOrEmpty(NickName) ? string.Format("#{0:00}", ID) : string.Format("'{0}'", NickName);
    }
}

// A room as the lobby lists it: only the custom properties listed for the lobby.
public class RoomInfo
{
    internal string name;
    internal int maxPlayers;
    internal int playerCount;
    internal Hashtable customProperties = new Hashtable();

    public string Name { get { return name; } }
    public virtual int PlayerCount { get { return playerCount; } }
    public int MaxPlayers { get { return maxPlayers; } }
    public Hashtable CustomProperties { get { return customProperties; } }
}

// A room held by the stand-in server; the client's PhotonNetwork.room is this same object.
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly List<PhotonMessage> cache = new List<PhotonMessage>();   // buffered RPCs and instantiations
    internal int masterClientId;
    internal int nextActorNr = 1;
    internal string[] propsListedInLobby;
    internal string[] expectedUsers;

    internal Room(string roomName, RoomOptions options)
    {
        options = options ?? new RoomOptions();
        name = roomName;
        maxPlayers = options.maxPlayers;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        propsListedInLobby = options.CustomRoomPropertiesForLobby ?? new string[0];
        if (options.CustomRoomProperties != null)
            foreach (KeyValuePair<object, object> kv in options.CustomRoomProperties) customProperties[kv.Key] = kv.Value;
    }

    public override int PlayerCount { get { return players.Count; } }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    public string[] ExpectedUsers { get { return expectedUsers; } }

    // Merges the properties (a null value removes the key); with expectedValues, only when they all match.
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        if (expectedValues != null && expectedValues.Any(kv => !Equals(customProperties[kv.Key], kv.Value))) return;
        foreach (KeyValuePair<object, object> kv in propertiesToSet)
        {
            if (kv.Value == null) customProperties.Remove(kv.Key);
            else customProperties[kv.Key] = kv.Value;
        }
    }

    public void RemoveExpectedUsers(string userId)
    {
        if (expectedUsers == null) return;
        expectedUsers = expectedUsers.Where(u => u != userId).ToArray();
        if (expectedUsers.Length == 0) expectedUsers = null;
    }

    internal void AddExpectedUsers(string[] userIds)
    {
        if (userIds == null || userIds.Length == 0) return;
        expectedUsers = (expectedUsers ?? new string[0]).Union(userIds).ToArray();
    }

    internal PhotonPlayer FindPlayer(int id)
    {
        return players.Find(p => p.ID == id);
    }

    internal RoomInfo ForLobby()
    {
        RoomInfo info = new RoomInfo { name = name, maxPlayers = maxPlayers, playerCount = players.Count };
        foreach (string key in propsListedInLobby)
            if (customProperties.ContainsKey(key)) info.customProperties[key] = customProperties[key];
        return info;
    }
}
