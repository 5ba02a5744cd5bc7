/*
 * Caches one GooglePlayAppInfo per package name in PlayerPrefs as JSON, with a separate timestamp
 * key that PlayerPrefsEx writes on each put. HasValidGooglePlayAppInfo counts an entry as fresh
 * only if its data key exists and its timestamp falls on today's local date. GetGooglePlayAppInfo
 * ignores the timestamp, so callers check freshness first and can still read stale data when they
 * choose to.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// GooglePlayのアプリ情報を保存するためのクラス
/// </summary>
public static class GooglePlayAppInfoSaveData
{
    private const string KeyGooglePlayAppInfoDataFormat = "KeyGooglePlayAppInfoData_{0}";
    private const string KeyGooglePlayAppInfoSavedAtFormat = "KeyGooglePlayAppInfoSavedAt_{0}";

    public static bool HasValidGooglePlayAppInfo(string packageName)
    {
        bool hasKey = PlayerPrefs.HasKey(ToDataKey(packageName));
        if (!hasKey)
        {
            return false;
        }
        DateTime savedAt = GetSavedAt(packageName);
        return IsValidSavedAt(savedAt);
    }

    public static void PutGooglePlayAppInfo(string packageName, GooglePlayAppInfo googlePlayAppInfo)
    {
        string dataKey = ToDataKey(packageName);
        // nullだったら空文字にして、別のエラーが出ないようにしておく
        if (googlePlayAppInfo == null)
        {
            PlayerPrefs.SetString(dataKey, string.Empty);
        }
        else
        {
            string json = JsonMapper.ToJson(googlePlayAppInfo);
            PlayerPrefs.SetString(dataKey, json);
        }
        // The timestamp is refreshed even when null is stored, so a cached null also counts as
        // valid for the rest of that day.
        PutSavedAt(packageName, DateTime.Now);
    }

    public static GooglePlayAppInfo GetGooglePlayAppInfo(string packageName)
    {
        string dataKey = ToDataKey(packageName);
        string jsonString = PlayerPrefs.GetString(dataKey);
        // PlayerPrefs.GetString also returns an empty string for a missing key, so an absent entry
        // yields null just like a stored null.
        if (jsonString == string.Empty)
        {
            return null;
        }
        JsonData jsonData = JsonMapper.ToObject(jsonString);
        return GooglePlayAppInfo.FromJsonData(jsonData);
    }
    // dataは古くても残しておくために、保存キーは別になっている

    private static string ToDataKey(string packageName)
    {
        return string.Format(KeyGooglePlayAppInfoDataFormat, packageName);
    }

    private static string ToSavedAtKey(string packageName)
    {
        return string.Format(KeyGooglePlayAppInfoSavedAtFormat, packageName);
    }

    private static DateTime GetSavedAt(string packageName)
    {
        return PlayerPrefsEx.GetDateTime(ToSavedAtKey(packageName));
    }

    private static void PutSavedAt(string packageName, DateTime savedAt)
    {
        PlayerPrefsEx.SaveDateTime(ToSavedAtKey(packageName), savedAt);
    }

    private static bool IsValidSavedAt(DateTime savedAt)
    {
        // Only calendar dates are compared, not elapsed time. Data saved at 23:59 turns invalid
        // one minute later. Data saved at 00:01 stays valid for almost a full day.
        return DateTime.Now.Date == savedAt.Date;
    }
}
