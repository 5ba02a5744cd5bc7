using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// Equipment data asset: its level, the cost to reach it and its own table of collection ids with
/// their weights, from which each spawned item is picked.
/// </summary>
public class Equipment : ScriptableObject
{
    [SerializeField]
    int level;
    [SerializeField]
    int releaseCost;
    [SerializeField]
    List<int> collectionIds;
    [SerializeField]
    List<float> weights;

    public int Level { get { return level; } }

    public int ReleaseCost { get { return releaseCost; } }

    /// <summary>
    /// Picks an id for a value in [0, 1): each id takes a share of the range as large as its
    /// weight, in table order. E.g. weights 3 and 1 give the first id below 0.75.
    /// </summary>
    public int DecisionId(float value)
    {
        var threshold = value * weights.Sum();
        var sum = 0f;
        for (var i = 0; i < collectionIds.Count; i++)
        {
            sum += weights[i];
            if (threshold < sum)
            {
                return collectionIds[i];
            }
        }
        return collectionIds.Last();
    }

    /// <summary>
    /// Loads every Equipment under Resources/Equipment, sorted by level.
    /// </summary>
    public static ReadOnlyCollection<Equipment> LoadAll()
    {
        return Resources.LoadAll<Equipment>("Equipment").OrderBy(it => it.level).ToReadOnlyCollection();
    }
}
