/*
 * Takes the previous per-position collection ids and growth ratios and returns freshly built
 * dictionaries, leaving the inputs unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Advances collectible spots by one growth step and replaces any spot older than deadDuration with
/// the time-over collection.
/// </summary>
public static class CollectionCalculator {

    /// <summary>
    /// Both maps are keyed by position id; every key in either must be in createdAtDictionary, or
    /// the indexer throws KeyNotFoundException.
    /// </summary>
    public static UniRx.Tuple<Dictionary<int, int>, Dictionary<int, float>> CalculateGrownSpotState(float growingRatio, Dictionary<int, int> prevCollectionIdDictionary, Dictionary<int, float> prevGrowingRatioDictionary, Dictionary<int, DateTime> createdAtDictionary, DateTime current, TimeSpan deadDuration)
    {
        var collectionIdDictionary = new Dictionary<int, int>();
        var retGrowingRatioDictionary = new Dictionary<int, float>();

        foreach (var pair in prevCollectionIdDictionary)
        {
            var positionId = pair.Key;
            var collectionId = pair.Value;

            var createdAt = createdAtDictionary[positionId];
            // A spot is dead only when strictly older than deadDuration; an age exactly equal to
            // it stays alive.
            var isDead = (current - createdAt) > deadDuration;
            collectionIdDictionary[positionId] = isDead ? Collection.TimeOverCollectionId : collectionId;
        }

        foreach (var pair in prevGrowingRatioDictionary)
        {
            var positionId = pair.Key;
            var prevGrowingRatio = pair.Value;

            var createdAt = createdAtDictionary[positionId];
            var isDead = (current - createdAt) > deadDuration;
            // A dead growing spot is marked in the id map and dropped from the returned ratios: a
            // ratio of 0.4 with a step of 0.1 returns 0.5 while alive, but is absent once dead.
            if (isDead) {
                collectionIdDictionary[positionId] = Collection.TimeOverCollectionId;
            }
            else {
                retGrowingRatioDictionary[positionId] = prevGrowingRatio + growingRatio;
            }
        }

        return UniRx.Tuple.Create(collectionIdDictionary, retGrowingRatioDictionary);
    }
}
