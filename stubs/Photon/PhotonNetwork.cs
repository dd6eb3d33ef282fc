// Stand-in for PUN 1's PhotonNetwork (no Photon server here): the client side of the in-process PhotonServer; what comes back is delivered from the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    internal const int MAX_VIEW_IDS = 1000;

    public static EventCallback OnEventCall;
    public static PhotonLogLevel logLevel;
    public static bool autoJoinLobby;
    public static bool automaticallySyncScene;
    public static bool autoCleanUpPlayerObjects;
    public static AuthenticationValues AuthValues;

    static bool isConnected, connecting, busy, fetchingFriends, insideLobby, offline;
    static int session, pausedFrames;
    static readonly Queue<Action> incoming = new Queue<Action>();

    static PhotonNetwork()
    {
        Engine.onFrame += Deliver;
        Engine.onReset += PhotonServer.Reset;
        ResetClient();
    }

    internal static void Touch() { }

    internal static void ResetClient()
    {
        OnEventCall = null;
        logLevel = PhotonLogLevel.ErrorsOnly;
        autoJoinLobby = true;
        automaticallySyncScene = false;
        autoCleanUpPlayerObjects = true;
        AuthValues = null;
        Friends = null;
        player = new PhotonPlayer(true, -1, string.Empty);
        lobby = TypedLobby.Default;
        isConnected = connecting = busy = fetchingFriends = insideLobby = offline = false;
        session++;
        pausedFrames = 0;
        incoming.Clear();
    }

    public static PhotonPlayer player { get; private set; }
    public static Room room { get { return player.room; } }
    public static TypedLobby lobby { get; private set; }
    public static List<FriendInfo> Friends { get; private set; }
    public static bool connected { get { return offline || isConnected; } }
    public static bool isMasterClient { get { return offline || (room != null && room.masterClientId == player.ID); } }
    public static PhotonPlayer masterClient { get { return offline ? player : room == null ? null : room.FindPlayer(room.masterClientId); } }

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    // The server clock: simulated time, never the wall clock.
    public static double time { get { return Math.Round(Time.realtimeSinceStartup * 1000.0) / 1000.0; } }

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && connected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            offline = value;
            player.room = null;
            player.ID = -1;
            if (offline) Enqueue(() => Broadcast("OnConnectedToMaster"));
        }
    }

    // ---------------------------------------------------------------- connection, lobby, rooms

    public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
    {
        // The address, port, appID and gameVersion arguments are ignored here, while PUN connects
        // to that master server with that app and version.
        if (offline)
        {
            offlineMode = false;
            Debug.LogWarning("ConnectToMaster() disabled the offline mode. No longer offline.");
        }
        if (isConnected || connecting)
        {
            Debug.LogWarning("ConnectToMaster() failed. Can only connect while in state 'Disconnected'.");
            return false;
        }
        connecting = true;
        Enqueue(() =>
        {
            connecting = false;
            isConnected = true;
            player.UserId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : Guid.NewGuid().ToString();
            PhotonServer.Connect(player);
            Broadcast("OnConnectedToPhoton");
            ReachedMaster();
        });
        return true;
    }

    public static void Disconnect()
    {
        if (offline)
        {
            offlineMode = false;
            Enqueue(() => Broadcast("OnDisconnectedFromPhoton"));
            return;
        }
        if (!isConnected && !connecting)
        {
            Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed.");
            return;
        }
        session++;
        isConnected = connecting = busy = fetchingFriends = false;
        Enqueue(() =>
        {
            bool wasInRoom = room != null, wasInLobby = insideLobby;
            PhotonServer.Disconnect(player);
            player.ID = -1;
            insideLobby = false;
            if (wasInRoom) Broadcast("OnLeftRoom");
            if (wasInLobby) Broadcast("OnLeftLobby");
            Broadcast("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!isConnected || room != null || busy) return false;
        lobby = typedLobby ?? TypedLobby.Default;
        Enqueue(() =>
        {
            insideLobby = true;
            Broadcast("OnJoinedLobby");
        });
        return true;
    }

    // The rooms the server lists: visible ones, with their lobby properties; only while in the lobby.
    public static RoomInfo[] GetRoomList()
    {
        return offline || !insideLobby ? new RoomInfo[0] : PhotonServer.ListRooms();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return CreateRoom(roomName, roomOptions, typedLobby, null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers)
    {
        if (offline)
        {
            if (room != null)
            {
                Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another.");
                return false;
            }
            EnterOfflineRoom(roomName, roomOptions);
            return true;
        }
        if (!ReadyForMatchmaking("CreateRoom")) return false;
        busy = true;
        Enqueue(() =>
        {
            busy = false;
            object[] error = PhotonServer.Create(player, roomName, roomOptions, expectedUsers);
            if (error != null) Broadcast("OnPhotonCreateRoomFailed", new object[] { error });
            else JoinedRoom(true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        return JoinRoom(roomName, null);
    }

    public static bool JoinRoom(string roomName, string[] expectedUsers)
    {
        if (offline)
        {
            if (room != null)
            {
                Debug.LogError("JoinRoom failed. In offline mode you still have to leave a room to enter another.");
                return false;
            }
            EnterOfflineRoom(roomName, null);
            return true;
        }
        if (!ReadyForMatchmaking("JoinRoom")) return false;
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
            return false;
        }
        busy = true;
        Enqueue(() =>
        {
            busy = false;
            object[] error = PhotonServer.Join(player, roomName, expectedUsers);
            if (error != null) Broadcast("OnPhotonJoinRoomFailed", new object[] { error });
            else JoinedRoom(false);
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (offline)
        {
            player.room = null;
            Enqueue(() => Broadcast("OnLeftRoom"));
            return true;
        }
        if (room == null || busy)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        busy = true;
        Enqueue(() =>
        {
            busy = false;
            session++;                      // what was still on its way from the room is dropped
            PhotonServer.Leave(player);
            player.ID = -1;
            Broadcast("OnLeftRoom");
            Enqueue(ReachedMaster);
        });
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (room == null || !connected || offline || masterClientPlayer == null)
        {
            if (logLevel == PhotonLogLevel.Informational) Debug.Log("Can not SetMasterClient(). Not in room or in offlineMode.");
            return false;
        }
        Room r = room;
        Enqueue(() =>
        {
            if (masterClientPlayer.room != r || r.masterClientId == masterClientPlayer.ID) return;
            r.masterClientId = masterClientPlayer.ID;
            Broadcast("OnMasterClientSwitched", masterClientPlayer);
        });
        return true;
    }

    // Online state and room of each user, as the room and chat servers know them.
    public static bool FindFriends(string[] friendsToFind)
    {
        if (offline || !isConnected || room != null || fetchingFriends || friendsToFind == null || friendsToFind.Length == 0) return false;
        fetchingFriends = true;
        string[] ids = (string[])friendsToFind.Clone();
        Enqueue(() =>
        {
            fetchingFriends = false;
            Friends = ids.Select(PhotonServer.FindFriend).ToList();
            Broadcast("OnUpdatedFriendList");
        });
        return true;
    }

    // As PUN: the message queue pauses while the level loads and resumes after its Start.
    public static void LoadLevel(string levelName)
    {
        // This only holds back delivery for one frame. PUN's LoadLevel also stores the level in
        // the room for the other clients when automaticallySyncScene is on and this client is the
        // master; this stub does not sync the level.
        pausedFrames = 1;
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// This does nothing here, while PUN sends its queued outgoing operations at once.
    /// </summary>
    public static void SendOutgoingCommands() { }

    /// <summary>
    /// This does nothing here, while PUN asks the server for its time to keep PhotonNetwork.time in
    /// sync.
    /// </summary>
    public static void FetchServerTimestamp() { }

    // ---------------------------------------------------------------- objects, RPCs, events

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (!connected || room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        int count = prefab.GetComponentsInChildren<PhotonView>(true).Length;
        if (count == 0)
        {
            Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
            return null;
        }
        int[] ids = new int[count];
        for (int i = 0; i < count; i++) ids[i] = AllocateViewID(player);
        // The group argument is not used here, while PUN sends the instantiation in that interest
        // group.
        if (!offline) PhotonServer.Send(new PhotonMessage(PhotonMessage.Instantiate, player) { prefabName = prefabName, position = position, rotation = rotation, viewIDs = ids, viewID = ids[0] }, Others(), true);
        return Spawn(prefab, position, rotation, ids, player.ID);
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonView[] views = targetGo == null ? new PhotonView[0] : targetGo.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
            return;
        }
        if (room != null && !offline)
        {
            if (!views[0].isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + views[0]);
                return;
            }
            int[] ids = views.Select(v => v.viewID).ToArray();
            room.cache.RemoveAll(m => ids.Contains(m.viewID) || (m.viewIDs != null && m.viewIDs.Any(ids.Contains)));
            PhotonServer.Send(new PhotonMessage(PhotonMessage.Destroy, player) { viewID = ids[0], viewIDs = ids }, Others(), false);
        }
        foreach (PhotonView view in views) PhotonView.Unregister(view);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (room == null || eventCode >= 200)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
            return false;
        }
        if (offline) return true;
        // Only TargetActors is read from the options. PUN also honours Receivers (which can
        // include the sender), caching and interest groups, and sendReliable, none of which change
        // anything in this stub.
        IEnumerable<PhotonPlayer> to = options != null && options.TargetActors != null
            ? room.players.Where(p => options.TargetActors.Contains(p.ID))
            : Others();
        PhotonServer.Send(new PhotonMessage(PhotonMessage.Event, player) { eventCode = eventCode, content = eventContent }, to, false);
        return true;
    }

    // As PUN: All, AllBuffered and MasterClient (when this is the master) run here at once; the rest goes through the server.
    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (!connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
            return;
        }
        if (room == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        object[] args = parameters == null ? new object[0] : (object[])parameters.Clone();
        bool runHere;
        IEnumerable<PhotonPlayer> to;
        if (targetPlayer != null)
        {
            runHere = targetPlayer == player;
            to = runHere ? Enumerable.Empty<PhotonPlayer>() : room.players.Where(p => p == targetPlayer);
        }
        else if (target == PhotonTargets.MasterClient)
        {
            runHere = isMasterClient;
            to = runHere ? Enumerable.Empty<PhotonPlayer>() : room.players.Where(p => p.ID == room.masterClientId);
        }
        else
        {
            runHere = target == PhotonTargets.All || target == PhotonTargets.AllBuffered;
            to = Others();
        }
        bool buffered = targetPlayer == null && (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered);
        bool send = !runHere || (targetPlayer == null && target != PhotonTargets.MasterClient);
        if (send && !offline)
            PhotonServer.Send(new PhotonMessage(PhotonMessage.Rpc, player) { viewID = view.viewID, methodName = methodName, args = args, target = targetPlayer == null ? target : (PhotonTargets?)null }, to, buffered);
        if (runHere) ExecuteRpc(view, methodName, args, player, time);
    }

    internal static void TransferOwnership(PhotonView view, PhotonPlayer newOwner)
    {
        PhotonPlayer oldOwner = view.owner;
        view.ownerId = newOwner == null ? 0 : newOwner.ID;
        if (room == null || offline) return;
        PhotonServer.Send(new PhotonMessage(PhotonMessage.Ownership, player) { viewID = view.viewID, newOwnerId = view.ownerId }, Others(), false);
        Enqueue(() =>
        {
            if (view != null) Broadcast("OnOwnershipTransfered", new object[] { new object[] { view, newOwner, oldOwner } });
        });
    }

    // ---------------------------------------------------------------- inside

    internal static PhotonPlayer FindPlayer(int id)
    {
        if (player.ID == id) return player;
        return room == null ? null : room.FindPlayer(id);
    }

    internal static void Enqueue(Action action)
    {
        int s = session;
        incoming.Enqueue(() => { if (s == session) action(); });
    }

    internal static void Broadcast(string message, params object[] args)
    {
        Engine.Broadcast(message, args);
    }

    // Each frame: what arrived before it, in order, unless a level is loading.
    static void Deliver()
    {
        if (pausedFrames > 0)
        {
            pausedFrames--;
            return;
        }
        for (int n = incoming.Count; n > 0 && pausedFrames == 0; n--)
        {
            Action action = incoming.Dequeue();
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }
    }

    static bool ReadyForMatchmaking(string operation)
    {
        if (isConnected && room == null && !busy) return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    static void ReachedMaster()
    {
        if (autoJoinLobby)
        {
            insideLobby = true;
            Broadcast("OnJoinedLobby");
        }
        else Broadcast("OnConnectedToMaster");
    }

    static void JoinedRoom(bool created)
    {
        insideLobby = false;
        if (created) Broadcast("OnCreatedRoom");
        Broadcast("OnJoinedRoom");
        foreach (PhotonMessage m in room.cache.ToArray())
            if (m.sender != player) Enqueue(() => Receive(m));
    }

    static void EnterOfflineRoom(string roomName, RoomOptions options)
    {
        Room r = new Room(roomName, options);
        player.ID = 1;
        player.room = r;
        r.players.Add(player);
        r.masterClientId = 1;
        Enqueue(() =>
        {
            Broadcast("OnCreatedRoom");
            Broadcast("OnJoinedRoom");
        });
    }

    static IEnumerable<PhotonPlayer> Others()
    {
        return room.players.Where(p => p != player);
    }

    internal static int AllocateViewID(PhotonPlayer owner)
    {
        for (int i = 1; i < MAX_VIEW_IDS; i++)
        {
            owner.lastViewSubId = owner.lastViewSubId % (MAX_VIEW_IDS - 1) + 1;
            int id = owner.ID * MAX_VIEW_IDS + owner.lastViewSubId;
            if (PhotonView.Find(id) == null) return id;
        }
        throw new InvalidOperationException("AllocateViewID() failed. User " + owner.ID + " is out of subIds, as all viewIDs are used.");
    }

    // The clone's views get their IDs before its Awake, as PUN sets them on the prefab around the clone.
    internal static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, int[] ids, int ownerId)
    {
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] oldIds = prefabViews.Select(v => v.viewID).ToArray(), oldOwners = prefabViews.Select(v => v.ownerId).ToArray();
        GameObject go;
        try
        {
            for (int i = 0; i < prefabViews.Length && i < ids.Length; i++) prefabViews[i].Preset(ids[i], ownerId);
            go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            for (int i = 0; i < prefabViews.Length; i++) prefabViews[i].Preset(oldIds[i], oldOwners[i]);
        }
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < views.Length && i < ids.Length; i++)
        {
            views[i].Preset(ids[i], ownerId);
            PhotonView.Register(views[i]);
        }
        return go;
    }

    // A message another player sent through the server, arriving here.
    internal static void Receive(PhotonMessage m)
    {
        if (room == null || room != m.room) return;
        switch (m.kind)
        {
            case PhotonMessage.Rpc:
                PhotonView view = PhotonView.Find(m.viewID);
                if (view == null)
                    Debug.LogWarning("Received RPC \"" + m.methodName + "\" for viewID " + m.viewID + " but this PhotonView does not exist! Remote called. By: " + m.sender.ID + " Maybe GO was destroyed but RPC not cleaned up.");
                else
                    ExecuteRpc(view, m.methodName, m.args, m.sender, m.timestamp);
                break;
            case PhotonMessage.Event:
                if (OnEventCall != null) OnEventCall(m.eventCode, m.content, m.sender.ID);
                break;
            case PhotonMessage.Ownership:
                PhotonView owned = PhotonView.Find(m.viewID);
                if (owned == null) break;
                PhotonPlayer oldOwner = owned.owner;
                owned.ownerId = m.newOwnerId;
                Broadcast("OnOwnershipTransfered", new object[] { new object[] { owned, FindPlayer(m.newOwnerId), oldOwner } });
                break;
            case PhotonMessage.Instantiate:
                GameObject prefab = Resources.Load<GameObject>(m.prefabName);
                if (prefab == null) Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + m.prefabName + "]. Please verify you have this gameobject in a Resources folder.");
                else Spawn(prefab, m.position, m.rotation, m.viewIDs, m.sender.ID);
                break;
        }
    }

    // Calls every [PunRPC] method of that name on the view's GameObject whose parameters take the arguments
    // (with a PhotonMessageInfo appended where the last parameter is one).
    static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender, double timestamp)
    {
        int called = 0;
        foreach (MonoBehaviour behaviour in view.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (behaviour.gameObject != view.gameObject) continue;
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
                ParameterInfo[] ps = method.GetParameters();
                bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                if (ps.Length != args.Length && !withInfo) continue;
                object[] call = new object[ps.Length];
                bool fits = true;
                for (int i = 0; i < args.Length && fits; i++)
                {
                    Type t = ps[i].ParameterType;
                    if (args[i] == null || t.IsInstanceOfType(args[i])) call[i] = args[i];
                    else if (t.IsEnum && Enum.GetUnderlyingType(t) == args[i].GetType()) call[i] = Enum.ToObject(t, args[i]);
                    else fits = false;
                }
                if (!fits) continue;
                if (withInfo) call[args.Length] = new PhotonMessageInfo(sender, timestamp, view);
                called++;
                try
                {
                    method.Invoke(behaviour, call);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
        if (called == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) property that takes " + args.Length + " argument(s): " + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
    }
}
