// Stand-in for Photon Chat's client (no chat server is reachable here): every ChatClient talks to the one in-process ChatServer; callbacks come in Service().
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The scripts name ChatUserStatus without the chat namespace.
public static class ChatUserStatus
{
    public const int Offline = 0;
    public const int Invisible = 1;
    public const int Online = 2;
    public const int Away = 3;
    public const int DND = 4;
    public const int LFG = 5;
    public const int Playing = 6;
}

namespace ExitGames.Client.Photon.Chat
{
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    /// <summary>
    /// This ChatState has only five of the library's states. It goes straight from
    /// ConnectingToNameServer to ConnectedToFrontEnd and skips the authentication and front-end
    /// connecting states that the real client passes through.
    /// </summary>
    public enum ChatState { Uninitialized, ConnectingToNameServer, ConnectedToFrontEnd, Disconnecting, Disconnected }

    public class ChatClient
    {
        internal readonly IChatClientListener listener;
        internal readonly HashSet<string> channels = new HashSet<string>();
        internal readonly HashSet<string> friends = new HashSet<string>();
        internal string userId;
        internal ChatState state = ChatState.Uninitialized;
        readonly Queue<Action> incoming = new Queue<Action>();

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
            ChatRegion = "EU";
        }

        public string ChatRegion { get; set; }
        /// <summary>
        /// Setting this changes nothing here, while the real client then sends from a background
        /// thread.
        /// </summary>
        public bool UseBackgroundWorkerForSending { get; set; }

        bool CanChat { get { return state == ChatState.ConnectedToFrontEnd; } }

        // The user is online for the others at once; OnConnected comes in the next Service().
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            // appId, appVersion and ChatRegion play no part here, while the real client uses them
            // to reach the name server for that region.
            if (authValues == null || string.IsNullOrEmpty(authValues.UserId))
            {
                listener.DebugReturn(DebugLevel.ERROR, "Connect failed: no UserId specified in authentication values.");
                return false;
            }
            if (state != ChatState.Uninitialized && state != ChatState.Disconnected) return false;
            userId = authValues.UserId;
            state = ChatState.ConnectingToNameServer;
            channels.Clear();
            friends.Clear();
            ChatServer.Connect(this);
            Post(() =>
            {
                state = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(state);
                listener.OnConnected();
            });
            return true;
        }

        public void Disconnect()
        {
            if (state == ChatState.Uninitialized || state == ChatState.Disconnecting || state == ChatState.Disconnected) return;
            state = ChatState.Disconnecting;
            ChatServer.Disconnect(this);
            Post(() =>
            {
                state = ChatState.Disconnected;
                listener.OnChatStateChange(state);
                listener.OnDisconnected();
            });
        }

        // Delivers the callbacks that arrived before this call.
        public void Service()
        {
            for (int n = incoming.Count; n > 0 && incoming.Count > 0; n--) incoming.Dequeue()();
        }

        public bool Subscribe(string[] channels)
        {
            return Subscribe(channels, 0);
        }

        // messagesFromHistory: how many of each channel's last messages to get (-1: all kept).
        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!Check("Subscribe") || channels == null || channels.Length == 0) return false;
            string[] names = (string[])channels.Clone();
            foreach (string channel in names) this.channels.Add(channel);
            Post(() => listener.OnSubscribed(names, names.Select(c => true).ToArray()));
            foreach (string channel in names)
            {
                List<KeyValuePair<string, object>> history = ChatServer.History(channel, messagesFromHistory);
                if (history.Count > 0) Post(() => listener.OnGetMessages(channel, history.Select(h => h.Key).ToArray(), history.Select(h => h.Value).ToArray()));
            }
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!Check("Unsubscribe") || channels == null || channels.Length == 0) return false;
            string[] names = (string[])channels.Clone();
            foreach (string channel in names) this.channels.Remove(channel);
            Post(() => listener.OnUnsubscribed(names));
            return true;
        }

        // To every subscriber of the channel, the sender included.
        // No webhooks here: forwardAsWebhook changes nothing.
        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook = false)
        {
            if (!Check("PublishMessage")) return false;
            if (string.IsNullOrEmpty(channelName) || message == null)
            {
                listener.DebugReturn(DebugLevel.WARNING, "PublishMessage parameters must be non-null and not empty.");
                return false;
            }
            if (!channels.Contains(channelName))
            {
                Post(() => listener.DebugReturn(DebugLevel.ERROR, "PublishMessage failed: not subscribed to channel " + channelName));
                return true;
            }
            ChatServer.Publish(userId, channelName, message);
            return true;
        }

        // The sender and the target both get it, each on the channel "own id:other id"; lost if the target is offline.
        public bool SendPrivateMessage(string target, object message, bool forwardAsWebhook = false)
        {
            if (!Check("SendPrivateMessage")) return false;
            if (string.IsNullOrEmpty(target) || message == null)
            {
                listener.DebugReturn(DebugLevel.WARNING, "SendPrivateMessage parameters must be non-null and not empty.");
                return false;
            }
            ChatServer.SendPrivate(this, target, message);
            return true;
        }

        public bool SetOnlineStatus(int status)
        {
            return SetStatus(status, null, false);
        }

        public bool SetOnlineStatus(int status, object message)
        {
            return SetStatus(status, message, true);
        }

        // Friends that are online report their status right away.
        public bool AddFriends(string[] friends)
        {
            if (!Check("AddFriends") || friends == null || friends.Length == 0) return false;
            foreach (string friend in friends)
            {
                if (!this.friends.Add(friend)) continue;
                int status;
                object message;
                bool hasMessage;
                if (ChatServer.Status(friend, out status, out message, out hasMessage))
                {
                    string user = friend;
                    Post(() => listener.OnStatusUpdate(user, status, hasMessage, message));
                }
            }
            return true;
        }

        public bool RemoveFriends(string[] friends)
        {
            if (!Check("RemoveFriends") || friends == null || friends.Length == 0) return false;
            foreach (string friend in friends) this.friends.Remove(friend);
            return true;
        }

        internal void Post(Action callback)
        {
            incoming.Enqueue(callback);
        }

        bool SetStatus(int status, object message, bool withMessage)
        {
            if (!Check("SetOnlineStatus")) return false;
            ChatServer.SetStatus(userId, status, message, withMessage);
            return true;
        }

        bool Check(string operation)
        {
            if (CanChat) return true;
            listener.DebugReturn(DebugLevel.ERROR, operation + " called while not connected to front end server.");
            return false;
        }
    }

    // The chat service every ChatClient in the process shares: users, channels (with their last 100 messages) and statuses.
    internal static class ChatServer
    {
        const int HistoryLength = 100;

        class UserStatus
        {
            public int status;
            public object message;
            public bool hasMessage;
        }

        static readonly List<ChatClient> clients = new List<ChatClient>();
        static readonly Dictionary<string, List<KeyValuePair<string, object>>> histories = new Dictionary<string, List<KeyValuePair<string, object>>>();
        static readonly Dictionary<string, UserStatus> statuses = new Dictionary<string, UserStatus>();

        static ChatServer()
        {
            Engine.onReset += Reset;
        }

        static void Reset()
        {
            clients.Clear();
            histories.Clear();
            statuses.Clear();
        }

        internal static bool IsOnline(string userId)
        {
            return clients.Any(c => c.userId == userId);
        }

        // Connecting makes the user Online for its friends; leaving makes it Offline.
        internal static void Connect(ChatClient client)
        {
            clients.Add(client);
            SetStatus(client.userId, ChatUserStatus.Online, null, false);
        }

        internal static void Disconnect(ChatClient client)
        {
            clients.Remove(client);
            if (!IsOnline(client.userId)) SetStatus(client.userId, ChatUserStatus.Offline, null, false);
        }

        internal static void SetStatus(string userId, int status, object message, bool withMessage)
        {
            statuses[userId] = new UserStatus { status = status, message = message, hasMessage = withMessage };
            int shown = status == ChatUserStatus.Invisible ? ChatUserStatus.Offline : status;
            foreach (ChatClient c in clients.Where(c => c.friends.Contains(userId)).ToArray())
                c.Post(() => c.listener.OnStatusUpdate(userId, shown, withMessage, message));
        }

        // The status of a user who is online and not invisible.
        internal static bool Status(string userId, out int status, out object message, out bool hasMessage)
        {
            UserStatus s;
            bool shown = IsOnline(userId) && statuses.TryGetValue(userId, out s) && s.status != ChatUserStatus.Invisible;
            s = shown ? statuses[userId] : new UserStatus();
            status = s.status;
            message = s.message;
            hasMessage = s.hasMessage;
            return shown;
        }

        internal static List<KeyValuePair<string, object>> History(string channel, int count)
        {
            List<KeyValuePair<string, object>> history;
            if (count == 0 || !histories.TryGetValue(channel, out history)) return new List<KeyValuePair<string, object>>();
            return count < 0 ? history.ToList() : history.Skip(Math.Max(0, history.Count - count)).ToList();
        }

        internal static void Publish(string sender, string channel, object message)
        {
            List<KeyValuePair<string, object>> history;
            if (!histories.TryGetValue(channel, out history)) histories[channel] = history = new List<KeyValuePair<string, object>>();
            history.Add(new KeyValuePair<string, object>(sender, message));
            if (history.Count > HistoryLength) history.RemoveAt(0);
            foreach (ChatClient c in clients.Where(c => c.channels.Contains(channel)).ToArray())
                c.Post(() => c.listener.OnGetMessages(channel, new[] { sender }, new[] { message }));
        }

        internal static void SendPrivate(ChatClient from, string target, object message)
        {
            string sender = from.userId;
            from.Post(() => from.listener.OnPrivateMessage(sender, message, sender + ":" + target));
            if (target == sender) return;
            foreach (ChatClient c in clients.Where(c => c.userId == target).ToArray())
                c.Post(() => c.listener.OnPrivateMessage(sender, message, target + ":" + sender));
        }
    }
}
