/*
 * Shared default volume levels and the PlayerPrefs key names that volume settings are saved under.
 */
using UnityEngine;

public static class Constants
{
    public static int DEFAULT_MUSIC_VOL = 100;
    public static int DEFAULT_EFFECTS_VOL = 100;

    //playerpref keys
    public static string MUSIC_VOL_KEY = "MusicVolume";
    public static string EFFECTS_VOL_KEY = "EffectsVolume";
}
