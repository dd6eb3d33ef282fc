// Stand-in for the Photon room server (none is reachable here): rooms and players in-process; the host and tests act as the other players through it.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

// A message a client sent through the server (RPC, event, instantiation, destroy, ownership change).
public class PhotonMessage
{
    public const string Rpc = "RPC", Event = "Event", Instantiate = "Instantiate", Destroy = "Destroy", Ownership = "Ownership";

    public readonly string kind;
    public readonly PhotonPlayer sender;
    public readonly string roomName;
    public readonly double timestamp;
    public PhotonPlayer[] receivers;
    public bool buffered;
    public int viewID;                      // RPC, Destroy, Ownership; the first view of an Instantiate
    public string methodName;               // RPC
    public object[] args;
    public PhotonTargets? target;           // RPC (null when sent to one player)
    public byte eventCode;                  // Event
    public object content;
    public string prefabName;               // Instantiate
    public Vector3 position;
    public Quaternion rotation;
    public int[] viewIDs;                   // Instantiate, Destroy
    public int newOwnerId;                  // Ownership
    internal readonly Room room;

    internal PhotonMessage(string kind, PhotonPlayer sender)
    {
        this.kind = kind;
        this.sender = sender;
        room = sender.room;
        roomName = room == null ? null : room.Name;
        timestamp = PhotonNetwork.time;
    }

    public override string ToString()
    {
        return kind + " from " + sender + " (" + (kind == Rpc ? methodName : kind == Event ? eventCode.ToString() : kind == Instantiate ? prefabName : viewID.ToString()) + ")";
    }
}

public static class PhotonServer
{
    // Everything the local client sent to the others, in order.
    public static readonly List<PhotonMessage> sent = new List<PhotonMessage>();
    public static readonly List<Room> rooms = new List<Room>();
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();       // connected: the added ones and the local client
    static readonly Dictionary<PhotonPlayer, List<PhotonMessage>> inboxes = new Dictionary<PhotonPlayer, List<PhotonMessage>>();

    static PhotonServer()
    {
        PhotonNetwork.Touch();
    }

    // Forgets every room, player and message, and resets the local client (also done on Engine.onReset).
    public static void Reset()
    {
        sent.Clear();
        rooms.Clear();
        players.Clear();
        inboxes.Clear();
        PhotonView.ClearRegistry();
        PhotonNetwork.ResetClient();
    }

    // Another player, connected but in no room yet; its user ID (for FindFriends) defaults to the nick name.
    public static PhotonPlayer AddPlayer(string nickName, string userId = null)
    {
        PhotonPlayer p = new PhotonPlayer(false, -1, nickName) { UserId = userId ?? nickName };
        players.Add(p);
        return p;
    }

    public static Room FindRoom(string roomName)
    {
        return rooms.Find(r => r.Name == roomName);
    }

    public static bool CreateRoom(PhotonPlayer player, string roomName, RoomOptions options = null, string[] expectedUsers = null)
    {
        return Create(player, roomName, options, expectedUsers) == null;
    }

    public static bool JoinRoom(PhotonPlayer player, string roomName)
    {
        return Join(player, roomName, null) == null;
    }

    public static void LeaveRoom(PhotonPlayer player)
    {
        Leave(player);
    }

    // The player's object appears on the others (the local client: next frame), and on those who join later; returns its viewID.
    public static int Instantiate(PhotonPlayer player, string prefabName, Vector3 position, Quaternion rotation)
    {
        RoomOf(player);
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        int count = prefab == null ? 0 : prefab.GetComponentsInChildren<PhotonView>(true).Length;
        if (count == 0) throw new ArgumentException("No prefab with a PhotonView named " + prefabName);
        int[] ids = new int[count];
        for (int i = 0; i < count; i++) ids[i] = PhotonNetwork.AllocateViewID(player);
        Route(new PhotonMessage(PhotonMessage.Instantiate, player) { prefabName = prefabName, position = position, rotation = rotation, viewIDs = ids, viewID = ids[0] }, Others(player), true);
        return ids[0];
    }

    // An RPC from that player to the others: on the local client it runs next frame with info.sender = player.
    public static void RPC(PhotonPlayer player, int viewID, string methodName, params object[] args)
    {
        RoomOf(player);
        Route(new PhotonMessage(PhotonMessage.Rpc, player) { viewID = viewID, methodName = methodName, args = args ?? new object[0], target = PhotonTargets.Others }, Others(player), false);
    }

    // An event from that player to the others: the local client's PhotonNetwork.OnEventCall gets it next frame.
    public static void RaiseEvent(PhotonPlayer player, byte eventCode, object content)
    {
        RoomOf(player);
        Route(new PhotonMessage(PhotonMessage.Event, player) { eventCode = eventCode, content = content }, Others(player), false);
    }

    // That player hands a view to a new owner (PhotonView.TransferOwnership): the local client sees it next frame.
    public static void TransferOwnership(PhotonPlayer player, int viewID, PhotonPlayer newOwner)
    {
        RoomOf(player);
        Route(new PhotonMessage(PhotonMessage.Ownership, player) { viewID = viewID, newOwnerId = newOwner == null ? 0 : newOwner.ID }, Others(player), false);
    }

    // What reached that (added) player, buffered messages replayed on joining included.
    public static List<PhotonMessage> Received(PhotonPlayer player)
    {
        List<PhotonMessage> inbox;
        if (!inboxes.TryGetValue(player, out inbox)) inboxes[player] = inbox = new List<PhotonMessage>();
        return inbox;
    }

    // ---------------------------------------------------------------- used by the local client

    internal static void Connect(PhotonPlayer local)
    {
        if (!players.Contains(local)) players.Add(local);
    }

    internal static void Disconnect(PhotonPlayer local)
    {
        Leave(local);
        players.Remove(local);
    }

    internal static RoomInfo[] ListRooms()
    {
        return rooms.Where(r => r.IsVisible).Select(r => r.ForLobby()).ToArray();
    }

    internal static FriendInfo FindFriend(string userId)
    {
        PhotonPlayer p = players.Find(q => q.UserId == userId);
        return new FriendInfo
        {
            Name = userId,
            IsOnline = p != null || ChatServer.IsOnline(userId),
            Room = p != null && p.room != null ? p.room.Name : string.Empty
        };
    }

    internal static void Send(PhotonMessage m, IEnumerable<PhotonPlayer> receivers, bool buffered)
    {
        sent.Add(m);
        Route(m, receivers, buffered);
    }

    // Returns null, or PUN's codeAndMsg for OnPhotonCreateRoomFailed.
    internal static object[] Create(PhotonPlayer p, string roomName, RoomOptions options, string[] expectedUsers)
    {
        if (p.room != null) return Error(-2, "Already in a room.");
        if (FindRoom(roomName) != null) return Error(32766, "A game with the specified id already exist.");
        Room room = new Room(roomName, options);
        rooms.Add(room);
        object[] error = Enter(p, room, expectedUsers);
        if (error != null) rooms.Remove(room);
        return error;
    }

    // Returns null, or PUN's codeAndMsg for OnPhotonJoinRoomFailed.
    internal static object[] Join(PhotonPlayer p, string roomName, string[] expectedUsers)
    {
        if (p.room != null) return Error(-2, "Already in a room.");
        Room room = FindRoom(roomName);
        return room == null ? Error(32758, "Game does not exist") : Enter(p, room, expectedUsers);
    }

    // The leaving player keeps its ID; a new master (lowest ID) is chosen when the master leaves; an empty room closes.
    internal static void Leave(PhotonPlayer p)
    {
        Room room = p.room;
        if (room == null) return;
        room.players.Remove(p);
        p.room = null;
        if (room.players.Count == 0)
        {
            rooms.Remove(room);
            return;
        }
        PhotonPlayer newMaster = null;
        if (room.masterClientId == p.ID)
        {
            newMaster = room.players.OrderBy(q => q.ID).First();
            room.masterClientId = newMaster.ID;
        }
        if (!p.isLocal && PhotonNetwork.player.room == room)
        {
            PhotonNetwork.Enqueue(() =>
            {
                if (newMaster != null) PhotonNetwork.Broadcast("OnMasterClientSwitched", newMaster);
                PhotonNetwork.Broadcast("OnPhotonPlayerDisconnected", p);
            });
        }
    }

    // ---------------------------------------------------------------- inside

    // Slots of expected users are kept for them until they join (or are removed).
    static object[] Enter(PhotonPlayer p, Room room, string[] expectedUsers)
    {
        if (!room.IsOpen) return Error(32764, "Game closed");
        bool expected = room.expectedUsers != null && room.expectedUsers.Contains(p.UserId);
        int reserved = room.expectedUsers == null ? 0 : room.expectedUsers.Count(u => u != p.UserId && !room.players.Any(q => q.UserId == u));
        if (room.MaxPlayers > 0 && room.players.Count + (expected ? 0 : reserved) >= room.MaxPlayers) return Error(32765, "Game full");
        p.ID = room.nextActorNr++;
        p.room = room;
        room.players.Add(p);
        if (room.players.Count == 1) room.masterClientId = p.ID;
        room.AddExpectedUsers(expectedUsers);
        if (!p.isLocal)
        {
            Received(p).AddRange(room.cache.Where(m => m.sender != p));
            if (PhotonNetwork.player.room == room) PhotonNetwork.Enqueue(() => PhotonNetwork.Broadcast("OnPhotonPlayerConnected", p));
        }
        return null;
    }

    static void Route(PhotonMessage m, IEnumerable<PhotonPlayer> receivers, bool buffered)
    {
        m.receivers = receivers.ToArray();
        m.buffered = buffered;
        if (buffered) m.room.cache.Add(m);
        foreach (PhotonPlayer q in m.receivers)
        {
            if (q.isLocal) PhotonNetwork.Enqueue(() => PhotonNetwork.Receive(m));
            else Received(q).Add(m);
        }
    }

    static IEnumerable<PhotonPlayer> Others(PhotonPlayer p)
    {
        return p.room.players.Where(q => q != p);
    }

    static Room RoomOf(PhotonPlayer player)
    {
        if (player == null || player.room == null) throw new InvalidOperationException(player + " is not in a room");
        return player.room;
    }

    static object[] Error(short code, string message)
    {
        return new object[] { code, message };
    }
}
