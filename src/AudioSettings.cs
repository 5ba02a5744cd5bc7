/*
 * Stores the background music and sound effect volumes in PlayerPrefs under two fixed keys. The
 * getters return 1 for a key that was never written, and the setters store the given value as is,
 * with no range check.
 */
using UnityEngine;

public class AudioSettings
{
    private const string KeyBgmVolume = "KeyBgmVolume";
    private const string KeySeVolume = "KeySeVolume";

    public static float GetBgmVolume()
    {
        return PlayerPrefs.HasKey(KeyBgmVolume) ? PlayerPrefs.GetFloat(KeyBgmVolume) : 1f;
    }

    public static float GetSeVolume()
    {
        return PlayerPrefs.HasKey(KeySeVolume) ? PlayerPrefs.GetFloat(KeySeVolume) : 1f;
    }

    public static void SetBgmVolume(float volume)
    {
        PlayerPrefs.SetFloat(KeyBgmVolume, volume);
    }

    public static void SetSeVolume(float volume)
    {
        PlayerPrefs.SetFloat(KeySeVolume, volume);
    }
}
