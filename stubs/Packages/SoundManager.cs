// Stand-in for the sound manager package: nothing is heard; it keeps the music and effect mute
// states and records the effects that were played.
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
    static bool musicMuted, sfxMuted;
    /// <summary>The names of the effects played, newest last.</summary>
    public static readonly List<string> Played = new List<string>();
    public static AudioClip LoadFromGroup(string group) { return new AudioClip { name = group }; }
    public static void PlaySFX(AudioClip clip) { if (!sfxMuted && clip != null) Played.Add(clip.name); }
    public static bool MuteMusic() { return musicMuted = !musicMuted; }
    public static bool MuteSFX() { return sfxMuted = !sfxMuted; }
    public static bool IsMusicMuted() { return musicMuted; }
    public static bool IsSFXMuted() { return sfxMuted; }
}
