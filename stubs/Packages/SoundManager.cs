// Stand-in for the sound manager package: nothing is heard; it keeps the music and effect mute
// states.
using UnityEngine;

public static class SoundManager
{
    static bool musicMuted, sfxMuted;
    public static AudioClip LoadFromGroup(string group) { return new AudioClip { name = group }; }
    public static void PlaySFX(AudioClip clip) { }
    public static bool MuteMusic() { return musicMuted = !musicMuted; }
    public static bool MuteSFX() { return sfxMuted = !sfxMuted; }
    public static bool IsMusicMuted() { return musicMuted; }
    public static bool IsSFXMuted() { return sfxMuted; }
}
