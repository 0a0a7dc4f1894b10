// Stand-in for the ad networks' SDKs (Chartboost, AdMob, TapJoy, Vungle and the rest): an ad is
// ready once it was loaded, showing one is recorded and printed, and every video is watched to
// the end.
using System;
using System.Collections.Generic;

public static class AdNetworks
{
    static readonly HashSet<string> loaded = new HashSet<string>();

    /// <summary>What was shown, as "network kind", oldest first.</summary>
    public static readonly List<string> Shown = new List<string>();

    public static void Load(string network, string kind) { loaded.Add(network + " " + kind); }

    public static bool IsReady(string network, string kind) { return loaded.Contains(network + " " + kind); }

    /// <summary>Shows the ad (it must have been loaded for a video or a wall); a video reports
    /// the seconds watched and its length, 30 of 30.</summary>
    public static void Show(string network, string kind, Action<double, double> watched = null)
    {
        Shown.Add(network + " " + kind);
        Console.WriteLine("ad shown: " + network + " " + kind);
        loaded.Remove(network + " " + kind);
        watched?.Invoke(30.0, 30.0);
    }
}
