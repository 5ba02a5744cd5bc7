/*
 * Drives the generator screen: each piston cycle spends one stored count to raise the level and
 * play feedback, level changes set the spots' growth rate and the sand, and the spots ask
 * DecisionCollectionId which collection to spawn. That choice draws from the player's own pool, an
 * optional day-of-week collection, or collections matched to the installed app's tags. The
 * decision function is handed to the spots only in InitializeImpl; LoadGeneratorDate restores
 * level info, spots and counter, and SaveGeneratorData snapshots the same state back.
 */
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections.ObjectModel;
using UnityEngine.UI;

public class CollectionGenerator : MonoBehaviour
{
    public const int MaxCount = 100;
    public const int TimeFullRecoveryMinute = 60;

    [SerializeField]
    CycleDragPistion cycleDragPistion;

    [SerializeField]
    List<Color> colorsForIndicator;

    [SerializeField]
    CollectionGeneratingSpotsManager collectionGeneratingSpotsManager;

    [SerializeField]
    CollectionCollector collectionCollector;

    [SerializeField]
    LevelCounter levelCounter;

    [SerializeField]
    Animator ballAnimator;

    [SerializeField]
    Animator billiBilliBall;

    [SerializeField]
    Sand sand;

    [SerializeField]
    EquipmentObject equipmentObject; 

    [SerializeField]

    Text countText;

    [SerializeField]
    AppIndicator appIndicator;

    Player player;

    AppData appData;

    ReadOnlyCollection<TagCollection> tagCollections;
    List<Tag> appTags;

    public UniRx.IObservable<Collection> OnShippedCollectionObservable
    {
        get
        {
            return collectionCollector.OnShippedCollectionObservable;
        }
    }

    public void Initialize(Player player, AppData appData,GooglePlayAppInfo googlePlayAppInfo)
    {
        this.appData = appData;
        this.tagCollections = Collection.LoadAll().OfType<TagCollection>().ToReadOnlyCollection();
        // Tags come from the app data alone when no store info is given.
        appTags = googlePlayAppInfo != null ? Tag.Create(appData, googlePlayAppInfo) : Tag.Create(appData);
        appIndicator.SetIcon(appData.Icon);
        InitializeImpl(player);
    }
    public void Initialize(Player player)
    {
        appTags = new List<Tag>();
        appIndicator.SetEmpty();
        InitializeImpl(player);
    }

    public void InitializeImpl(Player player)
    {
        this.player = player;
        var cycleCounter = GetComponent<CycleCounter>();
        // Each cycle while the count is positive spends one unit: the count drops, the level
        // rises, and animations, sound and the player's cycle tally follow; at zero only a miss
        // sound plays.
        cycleDragPistion.OnCycledObsrvable.Subscribe(_ =>
        {
            if (cycleCounter.CountProperty.Value > 0)
            {
                cycleCounter.Decrement();
                levelCounter.Increment();
                ballAnimator.Play("Vibrating");
                billiBilliBall.Play("Play");
                sand.PlayAnimation(0.45f);
                player.IncrementCycledCount();

                FindObjectOfType<SeManager>().PlayPistionSound();
            }
            else
            {
                FindObjectOfType<SeManager>().PlayPistionMissSound();
            }
        });
        // The count text follows every change of the counter's value.
        cycleCounter.CountProperty.SubscribeToText(countText);
        levelCounter.LevelObservable.Subscribe(collectionGeneratingSpotsManager.SetLevel);
        levelCounter.LevelObservable.Subscribe(sand.SetLevel);
        collectionGeneratingSpotsManager.SetCollectionDecisionFunc(DecisionCollectionId);
        player.EquipmentProperty.Subscribe(equipmentObject.SetLevel);
    }

    int DecisionCollectionId()
    {
        // Equipment level 2 or more gives a 2.5% draw for the first of today's day-of-week
        // collections; if that draw misses or today has none, the normal draw follows.
        if (player.EquipmentLevel >= 2)
        {
            // Level2の装備: 曜日コレクション用
            var isSpawnDayOfWeekCollection = UnityEngine.Random.value < 0.025f;
            if (isSpawnDayOfWeekCollection)
            {
                var now = DateTime.Now;
                var dayOfWeek = now.DayOfWeek;
                var collections = DayOfWeekCollection.LoadDayOfWeekCollections(dayOfWeek);
                if (collections.Any())
                {
                    var collection = DayOfWeekCollection.LoadDayOfWeekCollections(DateTime.Now.DayOfWeek).First();
                    return collection.Id;
                }
            }
        }

        // Normal draw: about 90% from the player's own pool and 10% from the app's tags.
        var isSpawnFromPlayer = UnityEngine.Random.value < 0.90f;
        if (isSpawnFromPlayer)
        {
            return player.GetCollectionIdRandomly();
        }
        else
        {
            if (appData == null)
            {
                // With no app installed, the default collection is returned.
                return Collection.DefaultId;
            }
            return DecisionCollectionIdFromApp(appTags);
        }
    }

    int DecisionCollectionIdFromApp(List<Tag> appTags)
    {
        //ユーザーのアプリリストに、ジャンルが無いようなアプリがもし入っていた場合は 
        //Null用の「?」アイテムを返すように
        if (appTags.Any())
        {
            return DecisionCollectionIdFromTags(appTags);
        }
        else
        {
            return Collection.DefaultAppCollectionId;
        }
    }



    int DecisionCollectionIdFromTags(List<Tag> tags)
    {
        // 2% of the time, and only if a non-category tag exists, a random one is picked and the
        // first non-rare tag collection listing it is returned; First throws if none does.
        if (UnityEngine.Random.value < 0.02f)
        {
            if (tags.Any(it => it.IsCategoryTag() == false))
            {
                var nonCategoryTags = tags.Where(it => it.IsCategoryTag() == false).ToList();
                var randomTag = nonCategoryTags[UnityEngine.Random.Range(0, nonCategoryTags.Count())];
                return tagCollections.Where(it => it.IsRare == false)
                    .First(it => it.Tags.Contains(randomTag.TagEnum)).Id;
            }
        }
        // No category tag means the default app collection, the same as for an app with no tags.
        if (tags.Any(it => it.IsCategoryTag()))
        {
            return DecisionCollectionIdFromCategoryTags(tags);
        }
        else
        {
            return Collection.DefaultAppCollectionId;
        }
    }

    int DecisionCollectionIdFromCategoryTags(List<Tag> tags)
    {
        // Only the first category tag counts; later ones are ignored.
        var tag = tags.First(it => it.IsCategoryTag());
        var collections = tagCollections.Where(it => it.Tags.Contains(tag.TagEnum)).ToList();
        // With several matches the tag needs both a non-rare and a rare collection, or First
        // throws; the rare one wins with 7.5% odds, so a value of 0.05 returns rareId.
        if (collections.Count() == 1)
        {
            return collections.First().Id;
        }

        var id = collections.First(it => it.IsRare == false).Id;
        var rareId = collections.First(it => it.IsRare).Id;
        if (UnityEngine.Random.value <= 0.075f)
        {
            return rareId;
        }
        else
        {
            return id;
        }
    }

    /// <summary>
    /// 画面開くとき呼ぶ。
    /// </summary>
    /// <param name="generatorData"></param>
    public void LoadGeneratorDate(GeneratorData generatorData)
    {
        levelCounter.SetGeneratorLevelInfo(generatorData.GeneratorLevelInfo);
        collectionGeneratingSpotsManager.Initialize(generatorData.CollectionDictionary, generatorData.GrowingDictionary, generatorData.CollectionCreatedAtDictionary);
        var cycleCounter = GetComponent<CycleCounter>();
        // Counting resumes from the saved number of stored cycles.
        cycleCounter.StartCounting(generatorData.PowerUpCount);
    }

    public void StartFeverMode()
    {
        collectionGeneratingSpotsManager.StartFeverMode();
    }

    public void StopFeverMode()
    {
        collectionGeneratingSpotsManager.StopFeverMode();
    }

    public void SaveGeneratorData()
    {
        // The counter's current value is saved as PowerUpCount, which LoadGeneratorDate passes
        // back to StartCounting.
        var powerUpCount = GetComponent<CycleCounter>().CountProperty.Value;
        var generatorData = new GeneratorData();
        generatorData.At = DateTime.Now;
        generatorData.PowerUpCount = powerUpCount;
        generatorData.GeneratorLevelInfo = levelCounter.CurrentLevelInfo;
        generatorData.CollectionDictionary = collectionGeneratingSpotsManager.GetCollectionDict();
        generatorData.GrowingDictionary = collectionGeneratingSpotsManager.GetGrowingDict();
        generatorData.CollectionCreatedAtDictionary = collectionGeneratingSpotsManager.GetCreatedAtDict();
        GeneratorData.Save(generatorData);
    }

    /// <summary>
    /// 画面開いた直後。
    /// </summary>
    public void Reset()
    {
        // Collector first, then spots: queued items are dropped without their callbacks, so the
        // spots are reset on their own.
        collectionCollector.Reset();
        collectionGeneratingSpotsManager.Reset();
    }

    public void FullRecoveryCount()
    {
        GetComponent<CycleCounter>().FullRecovery();
    }
}
