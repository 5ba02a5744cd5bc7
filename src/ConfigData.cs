/*
 * Writes the accepted terms version and the data structure version to PlayerPrefs as integers, and
 * reads the data structure version back.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 設定系のデータが入っている
/// </summary>
public static class ConfigData
{
    // 保存先
    // 規約のバージョン
    private const string KeyTermVersion = "KeyTermVersion";
    // データ構造のバージョン
    private const string KeyDataStructureVersion = "KeyDataStructureVersion";

    // 規約のバージョン
    public static void PutTermVersion(int termVersion)
    {
        PlayerPrefs.SetInt(KeyTermVersion, termVersion);
    }

    // データ構造のバージョン
    public static void PutDataStructureVersion(int dataStructureVersion)
    {
        PlayerPrefs.SetInt(KeyDataStructureVersion, dataStructureVersion);
    }

    // データ構造のバージョン
    public static bool HasDataStructureVersion()
    {
        return PlayerPrefs.HasKey(KeyDataStructureVersion);
    }

    public static int GetDataStructureVersion()
    {
        // PlayerPrefs.GetInt falls back to 0 when the key is absent, so call
        // HasDataStructureVersion first to tell a stored 0 from no value.
        return PlayerPrefs.GetInt(KeyDataStructureVersion);
    }
}
