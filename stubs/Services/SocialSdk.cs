// Stand-in for the phone's social sign-in SDK (Facebook-like). It signs in the local identity
// described in social.json in the save folder (Application.persistentDataPath; a sample is written
// there on first use): the player's id, name and picture address, their friends who play the game,
// and the app requests those friends sent. With "refuse": true every sign-in is refused. A
// sign-in is kept across starts (social-session.txt) until LogOut.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class SocialSdk
{
    public sealed class Person
    {
        public string id, name, picture;
    }

    static string SettingsFile { get { return Path.Combine(Application.persistentDataPath, "social.json"); } }
    static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "social-session.txt"); } }

    static JObject Settings()
    {
        if (!File.Exists(SettingsFile))
            File.WriteAllText(SettingsFile, new JObject {
                ["id"] = "1000001", ["name"] = "Ann", ["picture"] = "", ["refuse"] = false,
                ["friends"] = new JArray(new JObject { ["id"] = "1000002", ["name"] = "Bob", ["picture"] = "" }),
                ["requests"] = new JArray(new JObject { ["id"] = "req-1", ["from"] = "1000002", ["data"] = "Send:Key" }) }.ToString());
        return JObject.Parse(File.ReadAllText(SettingsFile));
    }

    static Person ToPerson(JToken t)
    {
        string picture = (string)t["picture"];
        return new Person { id = (string)t["id"], name = (string)t["name"], picture = string.IsNullOrEmpty(picture) ? null : picture };
    }

    public static bool HasSession { get { return File.Exists(SessionFile); } }

    /// <summary>Signs in; null with the reason when the settings say to refuse.</summary>
    public static Person LogIn(out string error)
    {
        JObject settings = Settings();
        if ((bool?)settings["refuse"] == true) { error = "sign-in refused"; return null; }
        File.WriteAllText(SessionFile, (string)settings["id"]);
        error = null;
        return ToPerson(settings);
    }

    public static void LogOut() { File.Delete(SessionFile); }

    public static List<Person> Friends() { return Settings()["friends"].Select(ToPerson).ToList(); }

    /// <summary>The app requests waiting for the player, as {"data":[{"id","data","from":{"id","name"}}]}.</summary>
    public static string Requests()
    {
        JObject settings = Settings();
        var requests = new JArray(settings["requests"].Select(r => new JObject { ["id"] = r["id"], ["data"] = r["data"],
            ["from"] = new JObject { ["id"] = r["from"], ["name"] = settings["friends"].Where(f => (string)f["id"] == (string)r["from"]).Select(f => f["name"]).FirstOrDefault() } }));
        return requests.Count == 0 ? "" : new JObject { ["data"] = requests }.ToString();
    }

    /// <summary>What the player shared, in order.</summary>
    public static readonly List<string> Posts = new List<string>();

    public static void Post(string message) { Posts.Add(message); }

    /// <summary>The app requests the player sent, as "friendId:data".</summary>
    public static readonly List<string> Sent = new List<string>();

    /// <summary>Sends friends an app request; false without a session.</summary>
    public static bool SendRequest(IEnumerable<string> friendIds, string data)
    {
        if (!HasSession) return false;
        foreach (string id in friendIds) Sent.Add(id + ":" + data);
        return true;
    }

    /// <summary>Deletes the requests; answers the data of those it found.</summary>
    public static List<string> DeleteRequests(IEnumerable<string> ids)
    {
        JObject settings = Settings();
        var found = settings["requests"].Where(r => ids.Contains((string)r["id"])).ToList();
        foreach (JToken request in found) request.Remove();
        File.WriteAllText(SettingsFile, settings.ToString());
        return found.Select(r => (string)r["data"]).ToList();
    }
}
