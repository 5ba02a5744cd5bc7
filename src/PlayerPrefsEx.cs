using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// PlayerPrefs keeps only int, float and string, so longs and dates are stored as strings; a
/// missing key reads as 0 or default(DateTime).
/// </summary>
public static class PlayerPrefsEx
{
    public static void SaveLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static long GetLong(string key)
    {
        return PlayerPrefs.HasKey(key) ? long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture) : 0;
    }

    public static void SaveDateTime(string key, DateTime value)
    {
        SaveLong(key, value.ToBinary());
    }

    public static DateTime GetDateTime(string key)
    {
        return PlayerPrefs.HasKey(key) ? DateTime.FromBinary(GetLong(key)) : default(DateTime);
    }
}
