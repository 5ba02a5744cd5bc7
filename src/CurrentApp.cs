/*
 * Keeps three things in PlayerPrefs: the package name of the app currently in use, its Google Play
 * info as JSON, and a per-package count of how many times each app was set. The package name is
 * the link between them: GetCurrentAppData and the main scene use it to look up app data, and the
 * count dictionary is keyed by it. Counts are read through a static cache that LoadCountDictionary
 * fills on the first read after the key exists. IncrementSetCount changes the returned dictionary
 * and writes the whole dictionary back as JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public static class CurrentApp
{
    // キー
    private const string KeyCurrentAppPackageName = "KeyCurrentAppPackageName";
    // マップ全域で共通の、アプリごとの値の保存用ディクショナリのキー
    private const string KeyCurrentAppCountDictionary = "KeyCurrentAppCountDictionary";
    // GooglePlayAppInfo保存用のキー
    private const string KeyCurrentAppGooglePlayInfo = "KeyCurrentAppGooglePlayInfo";

    // 読み込んであるカウントデータ
    private static Dictionary<string, int> countDictionary;

    /// <summary>
    /// 現在使われているアプリのデータがあるか
    /// </summary>
    /// <returns></returns>
    public static bool HasCurrentAppPackageName()
    {
        return PlayerPrefs.HasKey(KeyCurrentAppPackageName);
    }

    /// <summary>
    /// 現在使われているアプリのパッケージ名を取得する
    /// </summary>
    /// <returns>なきゃnull</returns>
    public static string GetCurrentAppPackageName()
    {
        return PlayerPrefs.HasKey(KeyCurrentAppPackageName) ? PlayerPrefs.GetString(KeyCurrentAppPackageName) : null;
    }

    /// <summary>
    /// 現在使われているアプリのパッケージ名を保存する
    /// </summary>
    /// <param name="packageName">現在使われているアプリの、パッケージ名</param>
    public static void PutCurrentAppPackageName(string packageName)
    {
        PlayerPrefs.SetString(KeyCurrentAppPackageName, packageName);
    }

    /// <summary>
    /// 現在使われているアプリのデータを取得する
    /// </summary>
    public static AppData GetCurrentAppData()
    {
        // GetCurrentAppPackageName yields null when nothing is stored, and that null is passed on
        // to LoadAppData as is.
        var packageName = GetCurrentAppPackageName();
        return AppDataUtility.LoadAppData(packageName);
    }

    public static GooglePlayAppInfo GetCurrentAppGooglePlayInfo()
    {
        if (PlayerPrefs.HasKey(KeyCurrentAppGooglePlayInfo))
        {
            var googlePlayInfoJson = PlayerPrefs.GetString(KeyCurrentAppGooglePlayInfo);

            if (string.IsNullOrEmpty(googlePlayInfoJson))
            {
                return null;
            }
            return GooglePlayAppInfo.FromJsonData(JsonMapper.ToObject(googlePlayInfoJson));
        }
        return null;
    }

    public static void PutCurrentAppGooglePlayInfo(GooglePlayAppInfo googlePlayAppInfo)
    {
        // A null info is stored as an empty string rather than deleting the key, and
        // GetCurrentAppGooglePlayInfo turns that empty string back into null, so null survives the
        // round trip.
        if (googlePlayAppInfo != null)
        {
            PlayerPrefs.SetString(KeyCurrentAppGooglePlayInfo, JsonMapper.ToJson(googlePlayAppInfo));
        }
        else
        {
            PlayerPrefs.SetString(KeyCurrentAppGooglePlayInfo, string.Empty);
        }
    }

    /// <summary>
    /// CurrentAppコレをいくつセットしてもらったか
    /// </summary>
    /// <param name="packageName">=appIdentifier</param>
    /// <returns></returns>
    public static int GetSetCount(string packageName)
    {
        var dictionary = LoadCountDictionary();

        // Returns 0 for a package that was never incremented; after two IncrementSetCount calls
        // for the same name it returns 2.
        if (dictionary.ContainsKey(packageName))
        {
            return dictionary[packageName];
        }
        return 0;
    }

    /// <summary>
    /// CurrentAppコレをいくつセットしてもらったか
    /// </summary>
    /// <param name="packageName"></param>
    /// <returns></returns>
    public static void IncrementSetCount(string packageName)
    {
        var dictionary = LoadCountDictionary();

        if (dictionary.ContainsKey(packageName))
        {
            dictionary[packageName] += 1;
        }
        else
        {
            dictionary[packageName] = 1;
        }
        SaveCountDictionary(dictionary);
    }

    private static Dictionary<string, int> LoadCountDictionary()
    {
        // Until a count has been saved, each call gets a fresh empty dictionary that is not
        // cached. The first SaveCountDictionary creates the key, and the next load parses the JSON
        // and caches the result.
        if (!PlayerPrefs.HasKey(KeyCurrentAppCountDictionary))
        {
            return new Dictionary<string, int>();
        }

        // Once cached, the same instance is handed out and changed in place by IncrementSetCount,
        // so later reads see increments without parsing the JSON again.
        if (countDictionary == null)
        {
            var json = PlayerPrefs.GetString(KeyCurrentAppCountDictionary);
            countDictionary = JsonMapper.ToObject<Dictionary<string, int>>(json);
            return countDictionary;
        }

        return countDictionary;
    }

    private static void SaveCountDictionary(Dictionary<string, int> dictionary)
    {
        var json = JsonMapper.ToJson(dictionary);
        PlayerPrefs.SetString(KeyCurrentAppCountDictionary, json);
    }
}
