// Stand-in for the game's own HTTP server (the /index.php/api/* calls of ConnectionCenter and
// ConnectionManager). It listens on 127.0.0.1 on the port it is given, keeps each player's record
// as a JSON file under <folder>/players, and answers every request from those records and a small
// data file (<folder>/data.json, else GameServerData.json built in): the seven-day gift calendar
// by date, the level gifts, the coin packs, and the remote game config (the game's local one
// unless the data file gives one). Replies are JSON objects: "code" 0 with the data, else 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

public sealed class GameServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string folder;
    readonly JObject data;
    readonly object gate = new object();
    public int Port { get; private set; }

    GameServer(int port, string folder)
    {
        Port = port;
        this.folder = folder;
        Directory.CreateDirectory(Path.Combine(folder, "players"));
        string dataFile = Path.Combine(folder, "data.json");
        if (File.Exists(dataFile)) data = JObject.Parse(File.ReadAllText(dataFile));
        else using (var reader = new StreamReader(typeof(GameServer).Assembly.GetManifestResourceStream("GameServerData.json")))
            data = JObject.Parse(reader.ReadToEnd());
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    /// <summary>Starts serving on 127.0.0.1:port, keeping the players' records in folder.</summary>
    public static GameServer Start(int port, string folder)
    {
        var server = new GameServer(port, folder);
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
        return server;
    }

    /// <summary>A port no one listens on now.</summary>
    public static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Stop() { listener.Close(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); } catch { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            string answer;
            lock (gate)
            {
                try { answer = Answer(context.Request.Url.AbsolutePath, form); }
                catch (Exception e) { answer = Fail(e.Message); }
            }
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Fail(string message) { return new JObject { ["code"] = 1, ["msg"] = message }.ToString(); }

    string Answer(string path, Dictionary<string, string> form)
    {
        string api = path.Substring(path.LastIndexOf('/') + 1);
        if (api.StartsWith("config")) return Config();
        JObject player = api == "login" ? Login(form) : Load(Get(form, "uid"));
        if (player == null) return Fail("no such player");
        var reply = new JObject { ["code"] = 0 };
        switch (api)
        {
            case "login": return Profile(player, reply).ToString();
            case "bind":
                foreach (string key in new[] { "coin", "area_lock", "areakey", "levels" })
                    player[key] = JToken.Parse(Get(form, key));
                Save(player);
                return Profile(player, reply).ToString();
            case "areakey": player["areakey"] = int.Parse(Get(form, "areakey")); break;
            case "arealock": player["area_lock"] = Get(form, "area_lock"); break;
            case "addcoins": player["coin"] = (int)player["coin"] + int.Parse(Get(form, "coin")); break;
            case "buyitem":
                player["coin"] = (int)player["coin"] + int.Parse(Get(form, "coin"));
                Grant(player, new JArray(new JObject { ["giftID"] = Get(form, "item"), ["giftCount"] = int.Parse(Get(form, "count")) }));
                break;
            case "deleteadv": player["rmads"] = int.Parse(Get(form, "rmads")); break;
            case "levelinfo":
                string level = Get(form, "level").TrimStart('0');
                if (level != "" && Get(form, "star") != "0")
                {
                    JObject old = player["levels"][level] as JObject;
                    int star = int.Parse(Get(form, "star")), score = int.Parse("0" + Get(form, "score"));
                    if (old != null) { star = Math.Max(star, (int)old["star"]); score = Math.Max(score, (int)old["score"]); }
                    player["levels"][level] = new JObject { ["star"] = star, ["score"] = score };
                }
                // The items used ("<id>_<count>", comma-separated) leave the player's, never below none.
                foreach (string[] tool in Get(form, "tools").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(t => t.Split('_')))
                {
                    JObject items = (JObject)player["items"];
                    items[tool[0]] = Math.Max(0, (items[tool[0]] == null ? 0 : (int)items[tool[0]]) - int.Parse(tool[1]));
                }
                break;
            case "recharge":
                JToken coins = data["shop"][Get(form, "shop_id")];
                if (coins == null) return Fail("no such pack");
                player["coin"] = (int)player["coin"] + (int)coins;
                reply["coin"] = (int)coins;
                break;
            case "levelpackage":
                string gift = Get(form, "level");
                JToken gifts = data["levelGifts"][gift];
                var claimed = (JArray)player["levelpackage"];
                if (gifts == null || claimed.Any(t => (string)t == gift)) return Fail("no gift for level " + gift);
                claimed.Add(gift);
                Grant(player, gifts);
                reply["gifts"] = gifts;
                break;
            case "dayreward":
                int today = Today();
                var days = (JArray)player["daily"];
                if (days.Any(t => (string)t == Date(today))) return Fail("already claimed today");
                JToken dayGift = data["calendar"]["gifts"][Claimed(player)];
                days.Add(Date(today));
                Grant(player, new JArray(dayGift));
                reply["gift"] = dayGift;
                break;
            case "leaderboard":
                string board = Get(form, "level").TrimStart('0');
                var rows = Friends(player, form).Where(p => p["levels"][board] != null)
                    .OrderByDescending(p => (int)p["levels"][board]["score"]).ToList();
                reply["list"] = new JArray(rows.Select((p, i) => new JObject { ["rank"] = i + 1, ["openid"] = p["openid"],
                    ["nickname"] = p["nickname"], ["score"] = p["levels"][board]["score"] }));
                break;
            case "friendprogress":
                reply["list"] = new JArray(Friends(player, form).Where(p => p != player && ((JObject)p["levels"]).Count > 0)
                    .Select(p => new JObject { ["openid"] = p["openid"],
                        ["lastLevel"] = ((JObject)p["levels"]).Properties().Max(l => int.Parse(l.Name)).ToString("000") }));
                break;
            default: return Fail("no such api " + api);
        }
        Save(player);
        return reply.ToString();
    }

    static string Get(Dictionary<string, string> form, string key)
    {
        string value;
        return form.TryGetValue(key, out value) ? value : "";
    }

    string Config()
    {
        JToken config = data["config"];
        if (config != null && config.Type != JTokenType.Null) return config.ToString();
        return File.ReadAllText(Path.Combine(UnityEngine.Application.dataPath, "Resources", "GameConfig", "Default.txt"));
    }

    // A social player is known by their openid, a guest by their device id.
    JObject Login(Dictionary<string, string> form)
    {
        string openid = Get(form, "openid");
        string uid = openid != "" ? "fb-" + openid : "dev-" + Get(form, "uuid");
        JObject player = Load(uid);
        bool isNew = player == null;
        if (isNew)
            player = new JObject { ["uid"] = uid, ["openid"] = openid, ["coin"] = 0, ["items"] = new JObject(),
                ["area_lock"] = "", ["areakey"] = 0, ["rmads"] = 0, ["levels"] = new JObject(),
                ["daily"] = new JArray(), ["levelpackage"] = new JArray() };
        player["nickname"] = Get(form, "nickname");
        player["isnew"] = isNew ? 1 : 0;
        Save(player);
        return player;
    }

    JObject Profile(JObject player, JObject reply)
    {
        foreach (var p in player.Properties().Where(p => p.Name != "daily")) reply[p.Name] = p.Value;
        int today = Today(), claimed = Claimed(player);
        var calendar = new JArray();
        var gifts = (JArray)data["calendar"]["gifts"];
        for (int day = 1; day <= gifts.Count; day++)
            calendar.Add(new JObject { ["day"] = day, ["login"] = HasClaimed(player, today - today % 7 + day - 1) ? 1 : 0,
                ["status"] = day <= claimed ? 1 : 0, ["giftID"] = gifts[day - 1]["giftID"], ["giftCount"] = gifts[day - 1]["giftCount"] });
        reply["gift"] = new JObject { ["today_n"] = today % 7 + 1, ["reward_n"] = claimed + 1, ["list"] = calendar };
        reply["levelgift"] = data["levelGifts"];
        return reply;
    }

    // Days are counted from the calendar's start date in the data file; a week of seven days is one round.
    int Today() { return (int)(DateTime.UtcNow.Date - DateTime.Parse((string)data["calendar"]["start"])).TotalDays; }
    string Date(int day) { return DateTime.Parse((string)data["calendar"]["start"]).AddDays(day).ToString("yyyy-MM-dd"); }
    bool HasClaimed(JObject player, int day) { return ((JArray)player["daily"]).Any(t => (string)t == Date(day)); }
    int Claimed(JObject player)
    {
        int today = Today(), first = today - today % 7, count = 0;
        for (int day = first; day <= today; day++) if (HasClaimed(player, day)) count++;
        return count;
    }

    static void Grant(JObject player, JToken gifts)
    {
        foreach (JToken gift in gifts)
        {
            string id = (string)gift["giftID"];
            JObject items = (JObject)player["items"];
            items[id] = (items[id] == null ? 0 : (int)items[id]) + (int)gift["giftCount"];
        }
    }

    IEnumerable<JObject> Friends(JObject player, Dictionary<string, string> form)
    {
        var ids = Get(form, "f_openids").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => "fb-" + id);
        return new[] { player }.Concat(ids.Select(Load).Where(p => p != null));
    }

    string FileOf(string uid) { return Path.Combine(folder, "players", string.Concat(uid.Select(c => char.IsLetterOrDigit(c) || c == '-' ? c : '_')) + ".json"); }
    JObject Load(string uid) { return uid != "" && File.Exists(FileOf(uid)) ? JObject.Parse(File.ReadAllText(FileOf(uid))) : null; }
    void Save(JObject player) { File.WriteAllText(FileOf((string)player["uid"]), player.ToString()); }
}
