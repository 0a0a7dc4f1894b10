// Starts the game in process on the stand-in player, as the host does, with its own save folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class GameRun
{
    public static string NewSaveFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    /// <summary>A new save folder whose settings log in to the game server at port, with the
    /// social SDK on or off.</summary>
    public static string OnlineSave(int port, bool social = false)
    {
        string save = NewSaveFolder();
        Directory.CreateDirectory(save);
        File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"),
            "{\"ServerUrl\":\"http://127.0.0.1:" + port + "\",\"ConnectServer\":1,\"FacebookOnPhone\":" + (social ? 1 : 0) + "}");
        return save;
    }

    /// <summary>The lines of the screen under the panel's heading.</summary>
    public static string Panel(string name)
    {
        string screen = PlayerInput.Show();
        int start = screen.IndexOf("[" + name + "]");
        if (start < 0) return "";
        int end = screen.IndexOf("\n[", start + 1);
        return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
    }

    static Dictionary<FieldInfo, object> firstValues;

    /// <summary>A fresh start of the game, as a new process would make it: the game's static
    /// fields are set back to the values they had before the first start (collections emptied),
    /// then the first scene is booted.</summary>
    public static void Start(string saveFolder)
    {
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(SceneBootstrap).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = f.GetValue(null);
            }
        }
        foreach (var pair in firstValues)
        {
            if (pair.Value is IDictionary dictionary) dictionary.Clear();
            else if (pair.Value is IList list && !list.IsFixedSize) list.Clear();
            pair.Key.SetValue(null, pair.Value);
        }
        Application.persistentDataPath = saveFolder;
        Player.Boot(SceneBootstrap.Build, SceneBootstrap.FirstScene);
        Player.Step();
    }
}
