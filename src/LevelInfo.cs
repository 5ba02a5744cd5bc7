/*
 * Holds one level's data: its income and the collect count and cost tied to its release. The
 * private fields are serialized so Unity can store and edit them, and other code reads them
 * through getter-only properties.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelInfo
{
    [SerializeField] private int level;
    [SerializeField] private int income;
    [SerializeField] private int releaseCollectCount;
    [SerializeField] private int releaseCost;

    public LevelInfo(int level, int income, int releaseCollectCount, int releaseCost)
    {
        this.level = level;
        this.income = income;
        this.releaseCollectCount = releaseCollectCount;
        this.releaseCost = releaseCost;
    }

    public int Level { get { return level; } }
    public int Income { get { return income; } }
    public int ReleaseCollectCount { get { return releaseCollectCount; } }
    public int ReleaseCost { get { return releaseCost; } }
}
