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
    static readonly Assembly game = typeof(GameMainMenu).Assembly;

    static void Main()
    {
        ObscuredPrefs.SetString("SIs", "127.0.0.1|5055|" + WebApiServer.Start());
        PlaceholderScenes.Install();
        SceneManager.LoadScene("MainMenu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            try { Run(w, line.Trim()); }
            catch (Exception e) { Console.WriteLine("! " + e.GetBaseException().Message); }
        }
        WebApiServer.Stop();
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string Rest(string line, int words)
    {
        string[] p = line.Split(new[] { ' ' }, words + 1, StringSplitOptions.RemoveEmptyEntries);
        return p.Length > words ? p[words] : null;
    }

    static void Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "wait": Engine.RunSeconds(F(w[1])); break;
            case "tap": Tap(w[1], Rest(line, 2)); break;
            case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]), w.Length < 3 || w[2] != "up"); Engine.RunFrames(1); break;
            case "touch": Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(F(w[1]), F(w[2])), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3]) }); Engine.RunFrames(1); break;
            case "show": Show(); break;
            case "player": Player(w, line); break;
            default: Console.WriteLine("? wait S | tap Type.Method [text] | key K [up] | touch X Y Phase | show | player ..."); break;
        }
    }

    // Calls a public method on the scene's object of that type, as its button (no argument) or input field (the text) would.
    static void Tap(string target, string text)
    {
        int dot = target.LastIndexOf('.');
        Type type = game.GetType(target.Substring(0, dot), true);
        UnityEngine.Object obj = UnityEngine.Object.FindObjectOfType(type, true);
        if (obj == null) { Console.WriteLine("! no " + type.Name); return; }
        MethodInfo m = type.GetMethods().First(x => x.Name == target.Substring(dot + 1) && (x.GetParameters().Length > 0) == (text != null && x.GetParameters().Length > 0));
        ParameterInfo[] ps = m.GetParameters();
        if (ps.Length == 0 && text != null)
        {
            FieldInfo input = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(f => f.FieldType == typeof(UIInput));
            ((UIInput)input.GetValue(obj)).value = text;
        }
        m.Invoke(obj, ps.Length == 0 ? null : new object[] { Convert.ChangeType(text, ps[0].ParameterType, CultureInfo.InvariantCulture) });
        Engine.RunFrames(1);
    }

    static void Show()
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                Console.WriteLine("  " + label.name + ": " + label.text);
    }

    // Acts as another player on the stand-in servers.
    static void Player(string[] w, string line)
    {
        PhotonPlayer p;
        if (!players.TryGetValue(w[2], out p) && w[1] != "chat" && w[1] != "tell") players[w[2]] = p = PhotonServer.AddPlayer(w[2]);
        switch (w[1])
        {
            case "add": break;
            case "create": PhotonServer.CreateRoom(p, w[3], new RoomOptions { maxPlayers = 4 }); break;
            case "join": PhotonServer.JoinRoom(p, w[3]); break;
            case "leave": PhotonServer.LeaveRoom(p); break;
            case "instantiate": Console.WriteLine("viewID " + PhotonServer.Instantiate(p, w[3], new Vector3(F(w[4]), F(w[5]), F(w[6])), Quaternion.identity)); break;
            case "rpc": PhotonServer.RPC(p, int.Parse(w[3]), w[4], w.Skip(5).Select(Arg).ToArray()); break;
            case "chat": Chat(w[2]).PublishMessage(w[3], Rest(line, 4)); break;
            case "tell": Chat(w[2]).SendPrivateMessage(w[3], Rest(line, 4)); break;
            default: Console.WriteLine("? player add|create|join|leave|instantiate|rpc|chat|tell NAME ..."); break;
        }
        Engine.RunFrames(1);
    }

    static object Arg(string s)
    {
        int i; float f;
        if (s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2);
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
            chats[user] = c = new ChatClient(new Listener());
            c.Connect("app", "1", new AuthenticationValues(user));
            c.Service();
        }
        return c;
    }

    static readonly Dictionary<string, ChatClient> chats = new Dictionary<string, ChatClient>();
    static readonly Dictionary<string, PhotonPlayer> players = new Dictionary<string, PhotonPlayer>();

    class Listener : IChatClientListener
    {
        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
        public void OnChatStateChange(ChatState state) { }
        public void OnConnected() { }
        public void OnDisconnected() { }
        public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
        public void OnPrivateMessage(string sender, object message, string channelName) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
    }
}
