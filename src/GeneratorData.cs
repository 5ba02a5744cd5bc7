/*
 * Holds a generator's state: a power-up counter, a level and ratio, and per-spot dictionaries of
 * collection, growth and creation time. The state is persisted through PlayerPrefs, with the
 * dictionaries stored as JSON strings. Default builds the starting state for a list of spots. Save
 * and Load write and read the same set of keys, and HasSaveData tells whether a save exists.
 * CalculateCurrentData takes a loaded state and a current time, advances it by the time elapsed,
 * and returns a new instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using UnityEngine;
using UniRx;

// ジェネレーター系データ
// プレイヤーのペースト回数
// レベル
// 現在の成長割合
// 各スポットの収穫率情報
public class GeneratorData
{
    /// <summary>
    /// These strings are the PlayerPrefs entry names, so changing any of them makes existing saves
    /// unreadable by Load.
    /// </summary>
    const string KeyUpdatedAt = "KeyUpdatedAt";
    const string KeyLevel = "KeyLevel";
    const string KeyRatio = "KeyRatio";
    const string KeyPowerUpCount = "KeyPowerUpCount";
    const string KeyCollectionDictonary = "KeyCollectionDictonary";
    const string KeyGrowingDictionary = "KeyGrowingDictionary";
    const string KeyCollectionCreatedAtDictionary = "KeyCollectionCreatedAtDictionary";
    /// <summary>
    /// Passed to CollectionCalculator as an eight-hour TimeSpan when the spot state is advanced.
    /// </summary>
    const int DeadDurationHour = 8;

    /// <summary>
    /// The moment the state describes: current time in Default and CalculateCurrentData, the save
    /// timestamp in Load.
    /// </summary>
    public DateTime At { get; set; }
    public int PowerUpCount { get; set; }
    public GeneratorLevelInfo GeneratorLevelInfo { get; set; }
    public Dictionary<int, int> CollectionDictionary { get; set; }
    public Dictionary<int, float> GrowingDictionary { get; set; }
    public Dictionary<int, DateTime> CollectionCreatedAtDictionary { get; set; }

    /// <summary>
    /// Tests only the timestamp key. Save writes it together with every other key, so Load should
    /// run only when this returns true.
    /// </summary>
    public static bool HasSaveData()
    {
        return PlayerPrefs.HasKey(KeyUpdatedAt);
    }

    /// <summary>
    /// Every spot starts with growth 1 and a creation time of current, and the collection
    /// dictionary starts empty. ToDictionary throws if spotIds holds a duplicate id.
    /// </summary>
    public static GeneratorData Default(DateTime current, List<int> spotIds)
    {
        return new GeneratorData
        {
            At = current,
            PowerUpCount = 30,
            GeneratorLevelInfo = new GeneratorLevelInfo{ Level = 1 , Ratio = 1f },
            CollectionDictionary = new Dictionary<int, int>(),
            GrowingDictionary = spotIds.ToDictionary(id => id, _ => 1f),
            CollectionCreatedAtDictionary = spotIds.ToDictionary(id => id, _ => current),
        };
    }

    public static GeneratorData Load()
    {
        // Keys come back as strings from the JSON object and are turned back into ints with
        // int.Parse, the reverse of Save.
        var collectionDictionary = JsonMapper.ToObject<Dictionary<string, int>>(PlayerPrefs.GetString(KeyCollectionDictonary)).ToDictionary(it => int.Parse(it.Key), it => it.Value);
        // Growth values are stored as strings and parsed back with float.Parse, in the invariant
        // culture on both sides, so a change of the device language does not break the save.
        var growingDictionary = JsonMapper.ToObject<Dictionary<string, string>>(PlayerPrefs.GetString(KeyGrowingDictionary)).ToDictionary(it => int.Parse(it.Key), it => float.Parse(it.Value, CultureInfo.InvariantCulture));
        var collectionCreatedAtDictionary = JsonMapper.ToObject<Dictionary<string, DateTime>>(PlayerPrefs.GetString(KeyCollectionCreatedAtDictionary)).ToDictionary(it => int.Parse(it.Key), it => it.Value);
        return new GeneratorData
        {
            At = PlayerPrefsEx.GetDateTime(KeyUpdatedAt),
            PowerUpCount = PlayerPrefs.GetInt(KeyPowerUpCount),
            GeneratorLevelInfo = new GeneratorLevelInfo() { Level = PlayerPrefs.GetInt(KeyLevel), Ratio = PlayerPrefs.GetFloat(KeyRatio) },
            CollectionDictionary = collectionDictionary,
            GrowingDictionary = growingDictionary,
            CollectionCreatedAtDictionary = collectionCreatedAtDictionary
        };
    }

    public static void Save(GeneratorData generatorData)
    {
        // Stores the time of saving rather than generatorData.At, so a later CalculateCurrentData
        // measures elapsed time from this call.
        PlayerPrefsEx.SaveDateTime(KeyUpdatedAt, DateTime.Now);
        PlayerPrefs.SetInt(KeyPowerUpCount, generatorData.PowerUpCount);
        PlayerPrefs.SetInt(KeyLevel, generatorData.GeneratorLevelInfo.Level);
        PlayerPrefs.SetFloat(KeyRatio, generatorData.GeneratorLevelInfo.Ratio);

        // JSON object keys are strings, so the int spot keys are converted here; the same is done
        // for the other two dictionaries.
        var jsonCollection = generatorData.CollectionDictionary.ToDictionary(it => it.Key.ToString(), it => it.Value);
        var collectionDictionaryString = JsonMapper.ToJson(jsonCollection);
        PlayerPrefs.SetString(KeyCollectionDictonary, collectionDictionaryString);

        var jsonGrowing = generatorData.GrowingDictionary.ToDictionary(it => it.Key.ToString(), it => it.Value.ToString(CultureInfo.InvariantCulture));
        var growingDictionaryString = JsonMapper.ToJson(jsonGrowing);
        PlayerPrefs.SetString(KeyGrowingDictionary, growingDictionaryString);

        var jsonCreatedAt = generatorData.CollectionCreatedAtDictionary.ToDictionary(it => it.Key.ToString(), it => it.Value);
        var collectionCreatedAtDictionaryString = JsonMapper.ToJson(jsonCreatedAt);
        PlayerPrefs.SetString(KeyCollectionCreatedAtDictionary, collectionCreatedAtDictionaryString);
    }

    public static GeneratorData CalculateCurrentData(GeneratorData savedGeneratorData, DateTime current)
    {
        // Clamps a saved time that lies in the future to current. For example, saved 10:00 and
        // current 9:30 give savedAt 9:30 and zero elapsed time, never a negative span.
        var savedAt = current < savedGeneratorData.At ? current : savedGeneratorData.At;

        // 時間経過を計算
        var diff = current - savedAt;
        // For example, two hours elapsed give 7200f.
        var deltaTime = (float)diff.TotalSeconds;

        // 成長割合を計算
        var growingRatio = LevelCalculator.CalculateGrowingRatio(savedGeneratorData.GeneratorLevelInfo, deltaTime);
        var spotState = CollectionCalculator.CalculateGrownSpotState(
            growingRatio,
            savedGeneratorData.CollectionDictionary,
            savedGeneratorData.GrowingDictionary,
            savedGeneratorData.CollectionCreatedAtDictionary,
            current,
            TimeSpan.FromHours(DeadDurationHour));
        var currentGrowingDictionary = spotState.Item2;
        // Item1 holds each spot's collection id and Item2 its growth value, in the order of the
        // arguments.
        var currentCollectionDictionary = spotState.Item1;

        // レベル確認
        var generatorLevelInfo = LevelCalculator.CalulateCurrentLevelInfo(savedGeneratorData.GeneratorLevelInfo, savedAt, current);

        // powerUpを付けた回数を経過時間から計算
        var powerUpCount = CounterCalculator.CalculateCurrentCount(savedGeneratorData.PowerUpCount, savedAt, current);

        // CollectionCreatedAtDictionary is the same dictionary instance as in the saved data, so
        // changing it through either object affects both.
        return new GeneratorData
        {
            At = current,
            PowerUpCount = powerUpCount,
            GeneratorLevelInfo = generatorLevelInfo,
            CollectionDictionary = currentCollectionDictionary,
            GrowingDictionary = currentGrowingDictionary,
            CollectionCreatedAtDictionary = savedGeneratorData.CollectionCreatedAtDictionary
        };
    }
}
