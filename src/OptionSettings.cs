/*
 * Creates a default player name once and loads the stored sound volume at startup.
 */
using UnityEngine;

// The options kept in PlayerPrefs
public static class OptionSettings
{
    public static void SetPlayerName()
    {
        if (!PlayerPrefs.HasKey("nameOption"))
        {
            // Random.Range with ints excludes the upper bound, so the number has four digits (1000
            // to 9999).
            PlayerPrefs.SetString("nameOption", "PLR" + Random.Range(1000, 10000));
        }
    }

    public static void AppStart()
    {
        Sfx.mSfxVolume = PlayerPrefs.GetFloat("sfxOption", 1);
    }
}
