// Stand-in for the game's web API server (the page GameNetwork posts to): an HTTP server on 127.0.0.1 answering its methods from what it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class WebApiServer
{
    // the hash GameNetwork sends with every request
    private const string Hash = "hashcode";
    // rows in a rank list (the game's "best 100")
    private const int RankSize = 100;

    // Settings, for the host and the tests (Reset() puts them back).
    // Game version → room version, listed by GetServerVersion(AndLimitID); "1" is the game's own version (GameNetworkInitialized).
    public static Dictionary<string, string> GameVersions = DefaultGameVersions();
    // First ID GetNewID hands out.
    public static int FirstID = 10000;
    // Highest ID allowed to play (GetServerVersionAndLimitID).
    public static int IDLimit = 99999999;
    // The server's clock (GetTime, and the day/week of the today/week ranks).
    public static Func<DateTime> Clock = () => DateTime.Now;

    private class Entry
    {
        public string id;
        public string name;
        public int score;
    }

    private static readonly object sync = new object();
    private static HttpListener listener;
    private static string url;
    private static string lastUrl;
    private static int issuedIDs;
    private static readonly Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
    private static readonly List<Dictionary<string, string>> received = new List<Dictionary<string, string>>();

    // The address to use as the third part of PlayerInformation.ServerIPs, or null when not running.
    public static string Url
    {
        get { lock (sync) return url; }
    }

    // Every request's form fields (hash, method, ...) in the order they came.
    public static List<Dictionary<string, string>> Received
    {
        get
        {
            lock (sync)
                return received.Select(r => new Dictionary<string, string>(r)).ToList();
        }
    }

    // Listens on http://127.0.0.1:<free port>/ and returns that address (the running one if already started;
    // after a Stop, the same one again when it is still free).
    public static string Start()
    {
        lock (sync)
        {
            if (listener != null)
                return url;
            for (int attempt = 0; ; attempt++)
            {
                string address = attempt == 0 && lastUrl != null ? lastUrl : "http://127.0.0.1:" + FreePort() + "/";
                HttpListener l = new HttpListener();
                l.Prefixes.Add(address);
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (attempt >= 10)
                        throw;
                    continue;
                }
                listener = l;
                url = lastUrl = address;
                Task.Run(() => Serve(l));
                return url;
            }
        }
    }

    public static void Stop()
    {
        lock (sync)
        {
            if (listener == null)
                return;
            listener.Close();
            listener = null;
            url = null;
        }
    }

    // Forgets the IDs handed out, the scores and the requests received, and puts the settings back.
    public static void Reset()
    {
        lock (sync)
        {
            GameVersions = DefaultGameVersions();
            FirstID = 10000;
            IDLimit = 99999999;
            Clock = () => DateTime.Now;
            issuedIDs = 0;
            boards.Clear();
            received.Clear();
        }
    }

    private static Dictionary<string, string> DefaultGameVersions()
    {
        return new Dictionary<string, string> { { "1", "1" } };
    }

    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private static async Task Serve(HttpListener l)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await l.GetContextAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Respond(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("WebApiServer: " + e);
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }
    }

    private static void Respond(HttpListenerContext context)
    {
        int status = 200;
        string body;
        Dictionary<string, string> fields = ReadForm(context.Request);
        lock (sync)
        {
            received.Add(fields);
            body = Answer(fields, ref status);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private static string Answer(Dictionary<string, string> fields, ref int status)
    {
        if (Field(fields, "hash") != Hash)
        {
            status = 403;
            return "error: wrong hash";
        }
        DateTime now = Clock();
        string method = Field(fields, "method");
        switch (method)
        {
            case "GetTime":
                // read back with Convert.ToDateTime (FreeGiftTimer)
                return now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            case "GetNewID":
                // FirstID, FirstID + 1, ...
                return (FirstID + issuedIDs++).ToString(CultureInfo.InvariantCulture);
            case "GetServerVersion":
                return VersionList();
            case "GetServerVersionAndLimitID":
                // "<first ID>|<ID limit>-<game version>|<room version>/..." (GameNetworkInitialized.GetServerVersion)
                return FirstID + "|" + IDLimit + "-" + VersionList();
            case "UpdateKilledEnemyRank":
                return UpdateRank(fields, "KilledEnemy", "killedEnemy", ref status);
            case "UpdateSurvivedTimesRank":
                return UpdateRank(fields, "SurvivedTimes", "survivedTimes", ref status);
            case "UpdateWeekSurvivedTimesRank":
                DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
                return UpdateRank(fields, "WeekSurvivedTimes/" + monday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "weekSurvivedTimes", ref status);
            case "GetTodayBestRank":
                return TodayBestRank(fields, "TodayBest/" + now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ref status);
            default:
                status = 400;
                return "error: unknown method";
        }
    }

    private static string VersionList()
    {
        return string.Join("/", GameVersions.Select(v => v.Key + "|" + v.Value));
    }

    // Keeps the sent score for the id, answers "<rank>|<id>|<score>/" per row, best first (Leaderboard).
    private static string UpdateRank(Dictionary<string, string> fields, string boardName, string scoreField, ref int status)
    {
        string id = Field(fields, "id");
        int score;
        if (!ValidId(id) || !int.TryParse(Field(fields, scoreField), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
        {
            status = 400;
            return "error: bad fields";
        }
        Keep(boardName, id, null, score);
        StringBuilder answer = new StringBuilder();
        int rank = 1;
        foreach (Entry e in Ranked(boardName))
            answer.Append(rank++).Append('|').Append(e.id).Append('|').Append(e.score).Append('/');
        return answer.ToString();
    }

    // Keeps today's best for the id with its name, answers "<id>|<name>|<score>/" per row, best first (GameLeaderboardMenu).
    private static string TodayBestRank(Dictionary<string, string> fields, string boardName, ref int status)
    {
        string id = Field(fields, "id");
        int score;
        if (!ValidId(id) || !int.TryParse(Field(fields, "chiji"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
        {
            status = 400;
            return "error: bad fields";
        }
        // '|' and '/' would break the list
        string name = (Field(fields, "name") ?? string.Empty).Replace("|", string.Empty).Replace("/", string.Empty);
        Keep(boardName, id, name, score);
        StringBuilder answer = new StringBuilder();
        foreach (Entry e in Ranked(boardName))
            answer.Append(e.id).Append('|').Append(e.name).Append('|').Append(e.score).Append('/');
        return answer.ToString();
    }

    private static bool ValidId(string id)
    {
        return !string.IsNullOrEmpty(id) && id.All(char.IsDigit);
    }

    private static void Keep(string boardName, string id, string name, int score)
    {
        List<Entry> board;
        if (!boards.TryGetValue(boardName, out board))
            boards[boardName] = board = new List<Entry>();
        Entry entry = board.FirstOrDefault(e => e.id == id);
        if (entry == null)
            board.Add(entry = new Entry { id = id });
        entry.name = name;
        entry.score = score;
    }

    // Highest score first; equal scores in the order they were first sent.
    private static IEnumerable<Entry> Ranked(string boardName)
    {
        return boards[boardName].OrderByDescending(e => e.score).Take(RankSize);
    }

    private static string Field(Dictionary<string, string> fields, string name)
    {
        string value;
        return fields.TryGetValue(name, out value) ? value : null;
    }

    // Form fields of an application/x-www-form-urlencoded body (what WWWForm posts).
    private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        string body;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            body = reader.ReadToEnd();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            fields[name] = value;
        }
        return fields;
    }
}
