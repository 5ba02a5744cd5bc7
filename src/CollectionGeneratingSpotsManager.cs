/*
 * Passes commands on to every CollectionGeneratingSpot among its children, looked up anew on each
 * call, and converts spot state to and from dictionaries keyed by spot id. Saving splits spots
 * into those holding a collection and those still growing, while creation times are kept for all
 * spots.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class CollectionGeneratingSpotsManager : MonoBehaviour
{
    public void Initialize(Dictionary<int, int> collectionDictionary, Dictionary<int, float> growingDictionary, Dictionary<int, DateTime> createdAtDictionary)
    {
        var spots = GetComponentsInChildren<CollectionGeneratingSpot>();
        // Both passes need a createdAt entry for each key and a child spot with that id; otherwise
        // the indexer or First throws.
        foreach (var pair in collectionDictionary)
        {
            var spotId = pair.Key;
            var collectionId = pair.Value;
            var createdAt = createdAtDictionary[spotId];
            var spot = spots.First(it => it.Id == spotId);
            spot.InitializeWithCollection(collectionId, createdAt);
        }

        // Growing spots are restored after collection spots, so an id present in both dictionaries
        // is restored twice.
        foreach (var pair in growingDictionary)
        {
            var spotId = pair.Key;
            var growingRatio = pair.Value;
            var createdAt = createdAtDictionary[spotId];
            var spot = spots.First(it => it.Id == spotId);
            spot.InitializeWithGrowing(growingRatio, createdAt);
        }
    }

    public void Reset()
    {
        foreach (var spot in GetComponentsInChildren<CollectionGeneratingSpot>())
        {
            spot.Reset();
        }
    }

    public Dictionary<int, int> GetCollectionDict()
    {
        // ToDictionary throws if two child spots share an id.
        return GetComponentsInChildren<CollectionGeneratingSpot>()
            .Where(it => it.HasCollection)
            .ToDictionary(spot => spot.Id, spot => spot.CollectionId);
    }

    public Dictionary<int, DateTime> GetCreatedAtDict()
    {
        return GetComponentsInChildren<CollectionGeneratingSpot>()
            .ToDictionary(spot => spot.Id, spot => spot.CreatedCollectionAt);
    }

    public Dictionary<int, float> GetGrowingDict()
    {
        // Includes spots waiting out their regrowth delay, whose ratio has been set to 0.
        return GetComponentsInChildren<CollectionGeneratingSpot>()
            .Where(it => it.HasCollection == false)
            .ToDictionary(spot => spot.Id, spot => spot.GrowingRatio);
    }

    public void SetCollectionDecisionFunc(Func<int> func)
    {
        foreach (var spot in GetComponentsInChildren<CollectionGeneratingSpot>())
        {
            spot.SetCollectionDecisionFunc(func);
        }
    }

    public void StartFeverMode()
    {
        foreach (var spot in GetComponentsInChildren<CollectionGeneratingSpot>())
        {
            spot.StartFeverMode();
        }
    }

    public void StopFeverMode()
    {
        foreach (var spot in GetComponentsInChildren<CollectionGeneratingSpot>())
        {
            spot.StopFeverMode();
        }
    }

    /// <summary>
    /// Every child gets the same level, which its Update uses to pick a growth rate.
    /// </summary>
    public void SetLevel(int level)
    {
        foreach (var spot in GetComponentsInChildren<CollectionGeneratingSpot>())
        {
            spot.SetLevel(level);
        }
    }

}
