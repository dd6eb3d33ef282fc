// The host example: does the engine's part (web API stand-in, ServerIPs setting, "MainMenu", the loop) and reads one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// Assembly that `tap` and View search when they turn a type name into a type.
    /// </summary>
    static readonly Assembly game = typeof(GameMainMenu).Assembly;

    static void Main()
    {
        // Written before the menu scene loads, so anything reading this setting while the scene
        // starts gets the local (loopback) servers.
        ObscuredPrefs.SetString("SIs", "127.0.0.1|5055|" + WebApiServer.Start());
        PlaceholderScenes.Install();
        SceneManager.LoadScene("MainMenu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with '#' are skipped, so command
            // scripts can hold notes.
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            // A failing command only prints a message and the loop goes on; GetBaseException shows
            // the inner error rather than the reflection wrapper that Invoke throws.
            try { Run(w, line.Trim()); }
            catch (Exception e) { Console.WriteLine("! " + e.GetBaseException().Message); }
            // Each chat client is serviced once per command, so messages it queued go out and
            // incoming ones reach its Listener and are printed.
            foreach (ChatClient c in chats.Values) c.Service();
        }
        Engine.Broadcast("OnApplicationQuit"); // the player quits: saved data is written as the engine does
        // Saved after the quit broadcast, so prefs that the handlers set are written too.
        PlayerPrefs.Save();
        WebApiServer.Stop();
    }

    /// <summary>
    /// Invariant culture, so "1.5" parses the same on any system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string Rest(string line, int words)
    {
        // At most words+1 pieces, so the last piece keeps its inner spaces: Rest("player ann tell
        // bob hi there", 4) gives "hi there"; with no text it returns null.
        string[] p = line.Split(new[] { ' ' }, words + 1, StringSplitOptions.RemoveEmptyEntries);
        return p.Length > words ? p[words] : null;
    }

    static void Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "wait": Engine.RunSeconds(F(w[1])); break;
            // A literal "" as the text gives an empty string, so a field can be cleared; no text
            // at all gives null, which means a button press.
            case "tap": Tap(w[1], Rest(line, 2) == "\"\"" ? "" : Rest(line, 2)); break;
            // The key counts as pressed unless the third word is "up"; one frame runs so the game
            // reads the new state.
            case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]), w.Length < 3 || w[2] != "up"); Engine.RunFrames(1); break;
            case "touch": Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(F(w[1]), F(w[2])), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3]) }); Engine.RunFrames(1); break;
            case "show": Show(); break;
            // FindObjectsOfType without the inactive flag returns only active objects, so a match
            // means the object is shown.
            case "find": Console.WriteLine("  " + w[1] + (UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == w[1]) ? ": active" : ": not active")); break;
            case "player": Player(w, line); break;
            case "web": Web(w); break;
            default: Console.WriteLine("? wait S | tap [NAME/]Type.Method [text] | key K [up] | touch X Y Phase | show | find NAME | player ... | web ..."); break;
        }
    }

    // Calls a public method on the scene's object of that type (with "NAME/": the one of that name or showing that text), as
    // its button (no argument) or input field (the text) would.
    static void Tap(string target, string text)
    {
        int slash = target.LastIndexOf('/'), dot = target.LastIndexOf('.');
        // Type name is the part between the last '/' and the last '.': "Start/MenuButton.OnClick"
        // gives the type "MenuButton" and the name "Start". An unknown type throws, and Run's
        // catch reports it.
        Type type = game.GetType(target.Substring(slash + 1, dot - slash - 1), true);
        string name = slash < 0 ? null : target.Substring(0, slash); // the object's name, or a text it shows (a row of a list)
        // Inactive objects are included, but OrderBy on the flag puts active ones first because
        // false sorts before true.
        UnityEngine.Object obj = UnityEngine.Object.FindObjectsOfType(type, true)
            .Where(o => name == null || o.name == name || ((Component)o).GetComponentsInChildren<UILabel>().Any(l => l.text == name))
            .OrderBy(o => !((Component)o).gameObject.activeInHierarchy).FirstOrDefault(); // a shown one first
        if (obj == null) { Console.WriteLine("! no " + target.Substring(0, dot)); return; }
        // A method without parameters always qualifies; one with parameters qualifies only when
        // text was given. Of these, the first one in GetMethods order is used.
        MethodInfo m = type.GetMethods().First(x => x.Name == target.Substring(dot + 1) && (x.GetParameters().Length > 0) == (text != null && x.GetParameters().Length > 0));
        ParameterInfo[] ps = m.GetParameters();
        if (text != null)
        {
            // The text is typed into the input field the method reads (its body loads the field: ldfld and the field's token).
            byte[] il = m.GetMethodBody().GetILAsByteArray();
            // The range stops four bytes short of the end, so the 4-byte token read at i+1 stays
            // inside the array.
            FieldInfo input = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(f => f.FieldType == typeof(UIInput)
                && Enumerable.Range(0, il.Length - 4).Any(i => il[i] == 0x7B && BitConverter.ToInt32(il, i + 1) == f.MetadataToken));
            // With a matching input field, the text goes into it; without one, the text can only
            // reach the method as its argument, so a parameterless method throws.
            if (input != null) ((UIInput)input.GetValue(obj)).value = text;
            else if (ps.Length == 0) throw new ArgumentException(type.Name + " has no input field");
        }
        // The text is converted to the parameter's type, so "3" becomes int 3 for an int
        // parameter.
        m.Invoke(obj, ps.Length == 0 ? null : new object[] { Convert.ChangeType(text, ps[0].ParameterType, CultureInfo.InvariantCulture) });
        Engine.RunFrames(1);
    }

    static void Show()
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
        // Lists only labels that are active in the hierarchy and have non-empty text, as "name:
        // text".
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                Console.WriteLine("  " + label.name + ": " + label.text);
    }

    // Acts as another player on the stand-in servers.
    static void Player(string[] w, string line)
    {
        PhotonPlayer p;
        // The first command naming a player creates it on the servers; chat, tell and status use
        // chat clients instead and create no player.
        if (!players.TryGetValue(w[2], out p) && w[1] != "chat" && w[1] != "tell" && w[1] != "status") players[w[2]] = p = PhotonServer.AddPlayer(w[2]);
        switch (w[1])
        {
            case "add": break;
            case "create": PhotonServer.CreateRoom(p, w[3], Options(w.Skip(4))); break;
            // With no room name, it joins the room the local client is in.
            case "join": PhotonServer.JoinRoom(p, w.Length > 3 ? w[3] : PhotonNetwork.room.Name); break;
            case "leave": PhotonServer.LeaveRoom(p); break;
            case "open": case "close": PhotonServer.FindRoom(w[3]).IsOpen = w[1] == "open"; break;
            case "instantiate": Console.WriteLine("viewID " + PhotonServer.Instantiate(p, w[3], new Vector3(F(w[4]), F(w[5]), F(w[6])), Quaternion.identity)); break;
            case "rpc": PhotonServer.RPC(p, View(w[3]), w[4], w.Skip(5).Select(Arg).ToArray()); break;
            case "event": PhotonServer.RaiseEvent(p, byte.Parse(w[3]), Sync(w)); break;
            case "own": PhotonServer.TransferOwnership(p, View(w[3]), p); break;
            // Only messages after the count stored in `seen` are printed, then the count is
            // updated, so each message is shown once. Each message prints its args, or a Hashtable
            // content as key=value pairs, or nothing.
            case "received": foreach (PhotonMessage m in PhotonServer.Received(p).Skip(seen.ContainsKey(p) ? seen[p] : 0)) Console.WriteLine("  " + m + " " + m.viewID + " " + string.Join(" ", m.args ?? (m.content is ExitGames.Client.Photon.Hashtable ? ((ExitGames.Client.Photon.Hashtable)m.content).Select(kv => kv.Key + "=" + kv.Value).ToArray() : new object[0]))); seen[p] = PhotonServer.Received(p).Count; break;
            // It subscribes on every call before publishing the rest of the line as the message.
            case "chat": Chat(w[2]).Subscribe(new[] { w[3] }); Chat(w[2]).PublishMessage(w[3], Rest(line, 4)); break;
            case "tell": Chat(w[2]).SendPrivateMessage(w[3], Rest(line, 4)); break;
            case "status": Chat(w[2]).SetOnlineStatus(int.Parse(w[3])); break;
            default: Console.WriteLine("? player add|create|join|leave|open|close|instantiate|rpc|event|own|received|chat|tell|status NAME ..."); break;
        }
        // One frame runs so the game handles what the other player did.
        Engine.RunFrames(1);
    }

    // SycManager's event (0 human, 1 car): view ID and position, then (near) a human's look and move directions or a car's
    // rotation (Euler angles) and velocity.
    static ExitGames.Client.Photon.Hashtable Sync(string[] w)
    {
        ExitGames.Client.Photon.Hashtable h = new ExitGames.Client.Photon.Hashtable { { "viewID", View(w[4]) }, { "position", Arg(w[5]) } };
        // The direction fields are added only when both words are given; with position alone the
        // event has the far form, e.g. "player bob event 1 Car 0,0,5".
        if (w.Length > 7 && w[3] == "0") { h["lookDirection"] = Arg(w[6]); h["moveDirection"] = Arg(w[7]); }
        if (w.Length > 7 && w[3] == "1") { h["rotation"] = Quaternion.Euler((Vector3)Arg(w[6])); h["velocity"] = Arg(w[7]); }
        return h;
    }

    // A view ID, or the view of the scene's object of that type.
    static int View(string s)
    {
        int id;
        // A number is taken as the ID itself; otherwise the object of that type is found, inactive
        // ones included, and its PhotonView's ID is used.
        return int.TryParse(s, out id) ? id : ((Component)UnityEngine.Object.FindObjectOfType(game.GetType(s, true), true)).GetComponent<PhotonView>().viewID;
    }

    // A room's options from words max=N and Key=value (custom properties, listed in the lobby).
    static RoomOptions Options(IEnumerable<string> words)
    {
        // Defaults to 4 players; every other key is a custom property, and all of them are listed
        // in the lobby.
        RoomOptions o = new RoomOptions { maxPlayers = 4, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() };
        foreach (string[] kv in words.Select(x => x.Split('=')))
            if (kv[0] == "max") o.maxPlayers = byte.Parse(kv[1]); else o.CustomRoomProperties[kv[0]] = Arg(kv[1]);
        o.CustomRoomPropertiesForLobby = o.CustomRoomProperties.Keys.Select(k => (string)k).ToArray();
        return o;
    }

    // The web API stand-in: stop|start it, the highest ID it allows, the one game version it lists (with its room version).
    static void Web(string[] w)
    {
        switch (w[1])
        {
            case "stop": WebApiServer.Stop(); break;
            case "start": WebApiServer.Start(); break;
            case "limit": WebApiServer.IDLimit = int.Parse(w[2]); break;
            // Replaces the whole list with this one entry.
            case "version": WebApiServer.GameVersions = new Dictionary<string, string> { { w[2], w[3] } }; break;
            default: Console.WriteLine("? web stop|start|limit ID|version GAME ROOM"); break;
        }
    }

    static object Arg(string s)
    {
        int i; float f;
        // Quotes force a string, so "\"5\"" stays the text 5; a length over 1 keeps a lone quote
        // out of this case.
        if (s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"")) return s.Trim('"');
        string[] v = s.Split(',');
        // Three comma parts become a Vector3: "1,2.5,0" gives (1, 2.5, 0). An int is tried before
        // a float, so "3" is an int.
        if (v.Length == 3) return new Vector3(F(v[0]), F(v[1]), F(v[2]));
        if (int.TryParse(s, out i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        return s == "true" || s == "false" ? (object)(s == "true") : s;
    }

    // Another chat user, connected on first use.
    static ChatClient Chat(string user)
    {
        ChatClient c;
        if (!chats.TryGetValue(user, out c))
        {
            // Each user gets its own Listener, so printed messages name the receiving user.
            chats[user] = c = new ChatClient(new Listener { user = user });
            c.Connect("app", "1", new AuthenticationValues(user));
            // Serviced once right away, so the connection starts before the first send.
            c.Service();
        }
        return c;
    }

    /// <summary>
    /// Chat clients by user name, serviced after every command.
    /// </summary>
    static readonly Dictionary<string, ChatClient> chats = new Dictionary<string, ChatClient>();
    static readonly Dictionary<string, PhotonPlayer> players = new Dictionary<string, PhotonPlayer>();
    /// <summary>
    /// For each player, how many received messages `received` has already printed.
    /// </summary>
    static readonly Dictionary<PhotonPlayer, int> seen = new Dictionary<PhotonPlayer, int>();

    // Prints what the other user gets from the others.
    class Listener : IChatClientListener
    {
        public string user;
        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
        public void OnChatStateChange(ChatState state) { }
        public void OnConnected() { }
        public void OnDisconnected() { }
        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            // A user's own messages echoed back are skipped, so only the others' messages are
            // shown.
            for (int i = 0; i < senders.Length; i++) if (senders[i] != user) Console.WriteLine("> " + user + " got on " + channelName + " from " + senders[i] + ": " + messages[i]);
        }
        public void OnPrivateMessage(string sender, object message, string channelName) { if (sender != user) Console.WriteLine("> " + user + " got from " + sender + ": " + message); }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
    }
}
