/*
 * Runs an automatic balance simulation of a player collecting items and shows the results as text.
 * Start loads every collection, creates a default player and binds three labels to the player's
 * equipment, money and total-count observables. Each frame that is not paused, Update calls
 * OnUpdate. OnUpdate performs one random collect, then any equipment and collection level-ups, and
 * adds a log line for each event. When a line is added, the log text is rebuilt with the newest
 * entry at the top. Pressing Space pauses or resumes the loop.
 */
using UnityEngine;
using UniRx;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System.Collections.ObjectModel;

public class LevelBaranceChecker : MonoBehaviour
{
    /// <summary>
    /// All collection definitions, loaded once in Start. OnUpdate looks entries up by Id in this
    /// list.
    /// </summary>
    ReadOnlyCollection<Collection> collections;
    Player player;

    [SerializeField]
    Text text;

    [SerializeField]
    Text equipmentLevelText;

    [SerializeField]
    Text moneyText;

    [SerializeField]
    Text collectionTotalCollectedCountText;

    [SerializeField]
    Text collectionInfoText;

    /// <summary>
    /// Log lines in the order they were added. The list is never trimmed, and it is shown reversed.
    /// </summary>
    List<string> messageList = new List<string>();

    /// <summary>
    /// Starts as true in Start, so the simulation runs at once. Each release of Space flips it.
    /// </summary>
    bool isAbleToContinue;

    void Start()
    {
        this.isAbleToContinue = true;
        this.collections = Collection.LoadAll();
        this.player = Player.Default();

        this.player.EquipmentProperty
            .Select(it => string.Format("Equipment Lv.{0}", it.Level))
            .SubscribeToText(this.equipmentLevelText)
            ;

        this.player.CurrentMoneyObservable
            .Select(it => string.Format("OP : {0}", it))
            .SubscribeToText(this.moneyText)
            ;

        this.player.TotalCollectedCount
            .Select(it => string.Format("Total : {0}", it))
            .SubscribeToText(this.collectionTotalCollectedCountText)
            ;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            this.isAbleToContinue = !this.isAbleToContinue;
        }

        // While paused, OnUpdate is skipped entirely, so the collection info text is not refreshed
        // either.
        if (!this.isAbleToContinue)
        {
            return;
        }

        var isTextUpdated = this.OnUpdate();
        if (isTextUpdated)
        {
            // Builds the text in reverse order, so the newest message is on the first line.
            this.text.text = string.Join("\n", this.messageList.AsEnumerable().Reverse().ToArray());
        }
    }

    /// <summary>
    /// Lists only the collections this player has collected at least once, one per line. For
    /// example, id 7 at level 2 with 5 collected formats as "0007 Lv.2 * 005 : " followed by the
    /// name.
    /// </summary>
    string ToCollectionInfoString(Player player)
    {
        var allCollections = player.Collections
                .Where(it => player.GetCollecedCount(it.Id) > 0)
                .Select(it => string.Format("{0:0000} Lv.{1} * {2:000} : {3}",
                    it.Id,
                    player.GetCollectionLevel(it.Id),
                    player.GetCollecedCount(it.Id),
                    it.Name
                    ))
                .ToArray();
        return string.Join("\n", allCollections);
    }

    bool OnUpdate()
    {
        var isTextUpdated = false;

        // First throws if the random id has no matching collection definition.
        var id = this.player.GetCollectionIdRandomly();
        var collection = this.collections.First(it => it.Id == id);

        // This check runs before Collect, so a count of zero marks the first time this collection
        // is collected. For example, a total of 12 and money of 340 log as "00012, 00000340, ...".
        if (this.player.GetCollecedCount(id) == 0)
        {
            this.messageList.Add(string.Format("{0:00000}, {1:00000000},     \"New collection {2:0000}  {3}\"",
                this.player.TotalCollectedCount.Value,
                this.player.CurrentMoney,
                collection.Id,
                collection.Name
            ));
            isTextUpdated = true;
        }
        player.Collect(collection);


        if (player.IsAbleToLevelUpEquipment())
        {
            //add log text
            this.player.LevelUpEquipment();
            this.messageList.Add(string.Format("{0:00000}, {1:00000000}, \"Equipment LeveUp Lv.{2}\"",
                this.player.TotalCollectedCount.Value,
                this.player.CurrentMoney,
                this.player.EquipmentLevel
            ));
            isTextUpdated = true;
        }

        // Each pass levels up the first collection in list order that can level up. The loop
        // repeats until the player reports that none is left, so one collect can log several
        // level-ups.
        while(player.IsExistsLevelUpCollection())
        {
            var targetCollection = this.collections.First(it => CollectionUtility.IsAbleToLevelUpCollecton(player, it.Id));
            this.player.LevelUpCollection(targetCollection.Id);
            this.messageList.Add(string.Format("{0:00000}, {1:00000000},   \"Level Up Collection Lv.{2} {3}\"",
                this.player.TotalCollectedCount.Value,
                this.player.CurrentMoney,
                this.player.GetCollectionLevel(targetCollection.Id),
                targetCollection.Name
                ));
            isTextUpdated = true;
        }

        collectionInfoText.text = ToCollectionInfoString(this.player);

        // Tells Update whether the log text needs rebuilding. The info text above is set on every
        // run.
        return isTextUpdated;
    }
}
