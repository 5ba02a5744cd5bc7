/*
 * Keeps one player's game state (money, equipment, per-collection levels and counts, fever-mode
 * count, cycle count and two daily timestamps) and saves it to and restores it from PlayerPrefs.
 * Money changes go into a single subject as signed deltas. Current money and total money are both
 * derived reactively from that stream. Collecting, levelling up, changing the fever count and
 * cycling each raise OnStateChangedObservable afterwards; the two Save...DateTime setters do not.
 * Load and Default both build their dictionaries from Collection.LoadAll(), so every loaded
 * collection id has a level and a count entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UniRx;
using LitJson;
using UnityEngine;

public class Player
{
    public string PlayerId { get; private set; }

    /// <summary>
    /// Signed money deltas: Collect pushes positive income, and the two level-up methods push
    /// negative costs.
    /// </summary>
    readonly Subject<int> moneySubject;
    /// <summary>
    /// Running sum of every delta plus the starting value, e.g. start 100, income +20, cost -50
    /// gives 70.
    /// </summary>
    readonly IReadOnlyReactiveProperty<long> currentMoney;
    public UniRx.IObservable<long> CurrentMoneyObservable { get { return currentMoney.AsObservable(); } }
    public long CurrentMoney { get { return currentMoney.Value; } }
    /// <summary>
    /// Sums only positive deltas onto its starting value, so in the same example it goes 100 → 120
    /// and ignores the -50.
    /// </summary>
    readonly IReadOnlyReactiveProperty<long> totalMoney;
    public long TotalMoney { get { return totalMoney.Value; } }

    readonly ReactiveProperty<Equipment> equipment;
    public IReadOnlyReactiveProperty<Equipment> EquipmentProperty { get { return equipment; } }
    public int EquipmentLevel { get { return equipment.Value.Level; } }
    /// <summary>
    /// Equipment definitions loaded once in the constructor; the two equipment level-up methods
    /// call Equipment.LoadAll again themselves.
    /// </summary>
    readonly ReadOnlyCollection<Equipment> equimpents;
    public ReadOnlyCollection<Equipment> Equipments { get { return equimpents; } }

    readonly ReadOnlyCollection<Collection> collections;
    /// <summary>
    /// Collection id → current level. The indexer in GetCollectionLevel throws KeyNotFoundException
    /// for an id with no entry.
    /// </summary>
    Dictionary<int, int> collectionLevelDictionary;

    /// <summary>
    /// Collection id → number of times collected; the Released...Count properties and Collect index
    /// it directly.
    /// </summary>
    Dictionary<int, int> collectCountDictonary;
    public ReadOnlyCollection<Collection> Collections { get { return collections; } }
    public int ReleasedCollectionTypeCount
    {
        // Counts collections collected at least once; each collection id must have an entry in the
        // count dictionary.
        get { return collections.Count(it => collectCountDictonary[it.Id] > 0); }
    }

    public int ReleasedEquipmenCollectionTypeCount
    {
        get { return collections.OfType<EquipmentCollection>().Count(it => collectCountDictonary[it.Id] > 0); }
    }

    public int ReleasedTagCollectionTypeCount
    {
        get { return collections.OfType<TagCollection>().Count(it => collectCountDictonary[it.Id] > 0); }
    }

    /// <summary>
    /// Seeded with the sum of all counts and then only incremented by Collect, never recomputed
    /// from the dictionary.
    /// </summary>
    readonly ReactiveProperty<int> totalCollectedCount;
    public IReadOnlyReactiveProperty<int> TotalCollectedCount { get { return totalCollectedCount; } }

    readonly ReactiveProperty<int> ferverModeCountPropety;
    public IReadOnlyReactiveProperty<int> FerverModeCountPropety { get { return ferverModeCountPropety; } }
    public int CycledCount { get; private set; }
    public DateTime LastFeverAdditionalDateTime { get; private set; }
    public DateTime LastFullRecoveryDateTime { get; private set; }
    /// <summary>
    /// One fever-mode count is granted each time CycledCount reaches a multiple of this value (see
    /// IncrementCycledCount).
    /// </summary>
    const int FeverModeCountIncrementingCycledCount = 300;
    const int InitailFeverModeCount = 3;

    readonly Subject<Unit> onStateChangeSubject = new Subject<Unit>();
    public UniRx.IObservable<Unit> OnStateChangedObservable { get { return onStateChangeSubject.AsObservable(); } }

    public Player(string playerId, long currentMoney, long totalMoney, int equipmentLevel,
                  Dictionary<int, int> collectionLevelDictionary, Dictionary<int, int> collectCountDictonary, 
                  int feverModeCount, int cycledCount, DateTime lastFeverAdditionalDateTime, DateTime lastFullRecoveryDateTime,
                  ReadOnlyCollection<Collection> collections)
    {
        PlayerId = playerId;

        moneySubject = new Subject<int>();
        // Scan is seeded with the same starting value that ToReadOnlyReactiveProperty shows before
        // the first delta, so the first delta adds onto the loaded amount.
        this.currentMoney = moneySubject.Scan(currentMoney, (acc, elem) => acc + elem).ToReadOnlyReactiveProperty(currentMoney);
        // The Where filter keeps costs out of the lifetime total.
        this.totalMoney = moneySubject.Where(m => m > 0).Scan(totalMoney, (acc, elem) => acc + elem).ToReadOnlyReactiveProperty(totalMoney);

        equimpents = Equipment.LoadAll();
        equipment = new ReactiveProperty<Equipment>(equimpents.First(it => it.Level == equipmentLevel));

        this.collectionLevelDictionary = collectionLevelDictionary;
        this.collectCountDictonary = collectCountDictonary;

        ferverModeCountPropety = new IntReactiveProperty(feverModeCount);
        CycledCount = cycledCount;

        this.collections = collections;

        totalCollectedCount = new ReactiveProperty<int>(collectCountDictonary.Select(it => it.Value).Sum());

        LastFeverAdditionalDateTime = lastFeverAdditionalDateTime;
        LastFullRecoveryDateTime = lastFullRecoveryDateTime;
    }

    public bool HasAllCollectionCollected()
    {
        // True only if every entry has a count above zero; an empty dictionary also yields true.
        return collectCountDictonary.All(entry => entry.Value > 0);
    }

    public int GetCollectionLevel(int id)
    {
        return collectionLevelDictionary[id];
    }

    public int GetCollecedCount(int id)
    {
        return collectCountDictonary[id];
    }

    public bool IsExistsLevelUpCollection()
    {
        return Collections.Any(collection => CollectionUtility.IsAbleToLevelUpCollecton(this, collection.Id));
    }

    /// <summary>
    /// Order: bump the count, credit income for the collection's current level, then notify.
    /// </summary>
    public void Collect(Collection collection)
    {
        collectCountDictonary[collection.Id] = collectCountDictonary[collection.Id] + 1;

        totalCollectedCount.Value += 1;

        var level = GetCollectionLevel(collection.Id);
        var levelInfo = CollectionUtility.GetCollectionLevelInfo(Collections, collection.Id, level);
        moneySubject.OnNext(levelInfo.Income);

        onStateChangeSubject.OnNext(Unit.Default);
    }

    public void LevelUpCollection(int id)
    {
        var current = GetCollectionLevel(id);
        var next = current + 1;
        // The stored level comes from the returned level info rather than from next directly. No
        // balance check is made here, so current money drops by ReleaseCost whatever it is, while
        // total money is unchanged.
        var nextLevelInfo = CollectionUtility.GetCollectionLevelInfo(Collections, id, next);
        collectionLevelDictionary[id] = nextLevelInfo.Level;

        moneySubject.OnNext(-nextLevelInfo.ReleaseCost);

        onStateChangeSubject.OnNext(Unit.Default);
    }

    bool HasDeoendencyCollectionCollected(int collectionId)
    {
        var collection = collections.First(it => it.Id == collectionId);
        // True when the collection has no dependency, or when the dependency has been collected at
        // least DependencyCollectionCount times, e.g. 2 collected against 3 required gives false.
        return !(collection.HasDependencyCollection() && !(collectCountDictonary[collection.DependencyCollection.Id] >= collection.DependencyCollectionCount));
    }

    public int GetCollectionIdRandomly()
    {
        // The current equipment maps a UnityEngine.Random.value draw in [0, 1] to a collection id.
        var id = equipment.Value.DecisionId(UnityEngine.Random.value);

        if (HasDeoendencyCollectionCollected(id))
        {
            return id;
        }
        else
        {
            // Draws again with a fresh random value until the chosen id's dependency is satisfied.
            return GetCollectionIdRandomly();
        }
    }

    public bool IsAbleToLevelUpEquipment()
    {
        // Sorted by level so that Last() is the highest level.
        var array = Equipment.LoadAll().OrderBy(it => it.Level).ToArray();
        if (array.Last().Level == equipment.Value.Level)
        {
            return false;
        }
        else
        {
            var nextEquipment = array.First(it => it.Level == equipment.Value.Level + 1);
            return currentMoney.Value >= nextEquipment.ReleaseCost;
        }
    }

    public void LevelUpEquipment()
    {
        var array = Equipment.LoadAll().OrderBy(it => it.Level).ToArray();
        var nextEquipment = array.First(it => it.Level == equipment.Value.Level + 1);

        // Throws before any state changes when money is short, so a failed call leaves the player
        // untouched.
        if (currentMoney.Value < nextEquipment.ReleaseCost)
        {
            throw new InvalidOperationException("Less Many");
        }

        // Money is debited before the equipment switches, so EquipmentProperty subscribers see the
        // new equipment with the cost already deducted.
        moneySubject.OnNext(-nextEquipment.ReleaseCost);
        equipment.Value = nextEquipment;

        onStateChangeSubject.OnNext(Unit.Default);
    }

    public void DecrementFeverModeCount()
    {
        // No lower bound is applied; the count can go below zero.
        ferverModeCountPropety.Value -= 1;

        onStateChangeSubject.OnNext(Unit.Default);
    }

    public void IncrementFeverModeCount()
    {
        ferverModeCountPropety.Value += 1;

        onStateChangeSubject.OnNext(Unit.Default);
    }

    public void AddFeverModeCount(int amount)
    {
        ferverModeCountPropety.Value += amount;

        onStateChangeSubject.OnNext(Unit.Default);
    }

    public int CountToNextFeverMode
    {
        // Cycles left until the next grant, e.g. CycledCount 450 gives 300 - 150 = 150, and an
        // exact multiple such as 600 gives 300, not 0.
        get { return FeverModeCountIncrementingCycledCount - CycledCount % FeverModeCountIncrementingCycledCount; }
    }

    public void SaveLastFeverAdditionalDateTime(DateTime dateTime)
    {
        LastFeverAdditionalDateTime = dateTime;
    }

    public void SaveLastFullRecoveryDateTime(DateTime dateTime)
    {
        LastFullRecoveryDateTime = dateTime;
    }

    public bool IsAbleAdditionalFeverMode(DateTime current)
    {
        // Compares calendar dates only: day D 23:59 against day D+1 00:01 is true, and any time on
        // the same day is false.
        return current.Date > LastFeverAdditionalDateTime.Date;
    }

    public bool IsAbleFullRecovery(DateTime current)
    {
        return current.Date > LastFullRecoveryDateTime.Date;
    }

    public void IncrementCycledCount()
    {
        CycledCount += 1;

        if (CycledCount % FeverModeCountIncrementingCycledCount == 0)
        {
            // AddFeverModeCount raises its own state change, so on a multiple of 300 subscribers
            // are notified twice.
            AddFeverModeCount(1);
        }

        onStateChangeSubject.OnNext(Unit.Default);
    }

    /// <summary>
    /// PlayerPrefs keys shared by SavePlayer, Load and HasSaveData.
    /// </summary>
    const string KeyPlayerId = "KeyPlayerId";
    const string KeyCurrentMoney = "KeyCurrentMoney";
    const string KeyTotalMoney = "KeyTotalMoney";
    const string KeyCurrentEquipmentLevel = "KeyCurrentEquipmentLevel";
    const string KeyCollectionLevelDict = "KeyCollectionLevelDict";
    const string KeyCollectionCountDict = "KeyCollectionCountDict";
    const string KeyFeverModeCount = "KeyFeverModeCount";
    const string KeyCycledCount = "KeyCycledCount";

    const string KeyLastFeverAdditionalDateTime = "KeyLastFeverAdditionalDateTime";
    const string KeyLastFullRecoveryDateTime = "KeyLastFullRecoveryDateTime";

    public static void SavePlayer(Player player)
    {
        PlayerPrefs.SetString(KeyPlayerId, player.PlayerId);

        PlayerPrefsEx.SaveLong(KeyCurrentMoney, player.CurrentMoney);
        PlayerPrefsEx.SaveLong(KeyTotalMoney, player.TotalMoney);

        PlayerPrefs.SetInt(KeyCurrentEquipmentLevel, player.EquipmentLevel);

        PlayerPrefs.SetInt(KeyFeverModeCount, player.FerverModeCountPropety.Value);
        PlayerPrefs.SetInt(KeyCycledCount, player.CycledCount);

        PlayerPrefsEx.SaveDateTime(KeyLastFeverAdditionalDateTime, player.LastFeverAdditionalDateTime);
        PlayerPrefsEx.SaveDateTime(KeyLastFullRecoveryDateTime, player.LastFullRecoveryDateTime);

        {
            // Integer keys are turned into strings so the dictionary serializes as a JSON object;
            // Load turns them back with int.Parse.
            var dict = player.collectionLevelDictionary.ToDictionary(it => it.Key.ToString(), it => it.Value);
            var json = JsonMapper.ToJson(dict);
            PlayerPrefs.SetString(KeyCollectionLevelDict, json);
        }

        {
            var dict = player.collectCountDictonary.ToDictionary(it => it.Key.ToString(), it => it.Value);
            var json = JsonMapper.ToJson(dict);
            PlayerPrefs.SetString(KeyCollectionCountDict, json);
        }
    }

    public static Player Load()
    {
        var collections = Collection.LoadAll();

        var savedLevelDict = JsonMapper.ToObject<Dictionary<string, int>>(PlayerPrefs.GetString(KeyCollectionLevelDict))
                                       .ToDictionary(it => int.Parse(it.Key), it => it.Value);
        // Any collection missing from the saved data starts at level 1, and saved ids that no
        // longer match a loaded collection are dropped.
        var levelDict = collections.ToDictionary(it => it.Id, it => savedLevelDict.ContainsKey(it.Id) ? savedLevelDict[it.Id] : 1);

        var savedCountDict = JsonMapper.ToObject<Dictionary<string, int>>(PlayerPrefs.GetString(KeyCollectionCountDict))
                                       .ToDictionary(it => int.Parse(it.Key), it => it.Value);
        // Missing collections start with a count of 0, just as in Default.
        var countDict = collections.ToDictionary(it => it.Id, it => savedCountDict.ContainsKey(it.Id) ? savedCountDict[it.Id] : 0);

        return new Player(
            PlayerPrefs.GetString(KeyPlayerId),
            PlayerPrefsEx.GetLong(KeyCurrentMoney), PlayerPrefsEx.GetLong(KeyTotalMoney),
            PlayerPrefs.GetInt(KeyCurrentEquipmentLevel),
            levelDict, countDict, PlayerPrefs.GetInt(KeyFeverModeCount), PlayerPrefs.GetInt(KeyCycledCount),
            PlayerPrefsEx.GetDateTime(KeyLastFeverAdditionalDateTime), PlayerPrefsEx.GetDateTime(KeyLastFullRecoveryDateTime),
            collections
        );
    }

    public static Player Default()
    {
        // A fresh random GUID becomes the new player's id.
        var playerId = Guid.NewGuid().ToString();

        var collections = Collection.LoadAll();

        // New player: no money, equipment level 1, every collection at level 1 with count 0, three
        // fever counts, and default DateTime values, so both daily checks pass on the first day.
        return new Player(
            playerId, 0, 0, 1, collections.ToDictionary(it => it.Id, _ => 1), collections.ToDictionary(it => it.Id, _ => 0), 
            InitailFeverModeCount, 0, new DateTime(), new DateTime(), collections
        );
    }

    public static bool HasSaveData()
    {
        // The player-id key alone marks save data as present.
        return PlayerPrefs.HasKey(KeyPlayerId);
    }
}
