/*
 * Models a generator that starts at level 4 and drops through levels 3 and 2 to 1 as time passes,
 * each level lasting a fixed number of seconds and growing at its own linear rate. A
 * GeneratorLevelInfo pairs the level with Ratio, the share of that level's duration still ahead,
 * so 1 means the level has just begun. FromLevelInfoToSeconds and FromSecondsToLevelInfo convert
 * between that pair and seconds since level 4 began. CalulateCurrentLevelInfo uses that conversion
 * to advance a saved state, while CalculateGrowingRatio sums growth across the level boundaries
 * crossed in a duration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class LevelCalculator
{
    // レベル別のステータス
    public const float GrowingVelocityLevel4 = 0.1f;
    public const float GrowingVelocityLevel3 = 0.00083333335f;
    public const float GrowingVelocityLevel2 = 6.1728395e-05f;
    public const float GrowingVelocityLevel1 = 2.3148148e-05f;

    // レベル別にかかる時間の長さ[秒]
    public const float LevelFrom4To3Duration = 5f;
    public const float LevelFrom3To2Duration = 10 * 60f;
    public const float LevelFrom2To1Duration = 3 * 60f * 60f;

    // レベル別に足した際の累計時間[秒]
    public const float TotalDurationToLevel4 = 0f;
    /// <summary>
    /// Cumulative start times: level 3 begins at 5 s, level 2 at 605 s and level 1 at 11405 s.
    /// </summary>
    public const float TotalDurationToLevel3 = TotalDurationToLevel4 + LevelFrom4To3Duration;
    public const float TotalDurationToLevel2 = TotalDurationToLevel3 + LevelFrom3To2Duration;
    public const float TotalDurationToLevel1 = TotalDurationToLevel2 + LevelFrom2To1Duration;


    // それぞれのレベルにおける成長は線形と仮定
    public static float CalculateGrowingRatio(GeneratorLevelInfo savedLevelInfo, float durationSecond)
    {
        var growingRatio = 0f;

        var effectInfo = new GeneratorLevelInfo {
            Level = savedLevelInfo.Level,
            Ratio = savedLevelInfo.Ratio,
        };

        if (effectInfo.Level == 4)
        {
            // Seconds left in level 4 at the saved ratio; a duration shorter than this stays
            // wholly in level 4.
            var level4Second = LevelFrom4To3Duration * effectInfo.Ratio;

            if (durationSecond < level4Second)
            {
                return growingRatio + durationSecond * GrowingVelocityLevel4;
            }

            // Example: level 4 with Ratio 1 and 20 s spends 5 s at level 4 for 0.5 growth, leaving
            // 15 s for level 3. That is under its 600 s, so the result is 0.5 + 15 *
            // GrowingVelocityLevel3 = 0.5125.
            durationSecond -= level4Second;
            growingRatio += level4Second * GrowingVelocityLevel4;
            effectInfo = new GeneratorLevelInfo
            {
                Level = 3,
                Ratio = 1f,
            };
        }

        // Also reached directly when the saved level is 3; each later block starts from Ratio 1
        // because that level is entered fresh.
        if (effectInfo.Level == 3)
        {
            var level3Second = LevelFrom3To2Duration * effectInfo.Ratio;
            if (durationSecond < level3Second)
            {
                return growingRatio + durationSecond * GrowingVelocityLevel3;
            }

            durationSecond -= level3Second;
            growingRatio += level3Second * GrowingVelocityLevel3;
            effectInfo = new GeneratorLevelInfo
            {
                Level = 2,
                Ratio = 1f,
            };
        }

        if (effectInfo.Level == 2)
        {
            var level2Second = LevelFrom2To1Duration * effectInfo.Ratio;
            if (durationSecond < level2Second)
            {
                return growingRatio + durationSecond * GrowingVelocityLevel2;
            }

            durationSecond -= level2Second;
            growingRatio += level2Second * GrowingVelocityLevel2;
            effectInfo = new GeneratorLevelInfo
            {
                Level = 1,
                Ratio = 1f,
            };
        }

        // Level 1 has no end, so all remaining seconds grow at its rate.
        growingRatio += durationSecond * GrowingVelocityLevel1;
        return growingRatio;
    }

    // 経過時間から次のレベル情報を推定する
    public static GeneratorLevelInfo CalulateCurrentLevelInfo(GeneratorLevelInfo savedLevelInfo, DateTime saved, DateTime current)
    {
        // Level 1 is final, so no elapsed time changes it.
        if (savedLevelInfo.Level == 1) {
            // 最大レベルは常に最大レベル
            return new GeneratorLevelInfo
            {
                Level = 1,
                Ratio = 1f,
            };
        }

        // Converts the saved state to seconds since level 4 began, adds the elapsed seconds and
        // maps back. For example, level 3 at Ratio 0.5 is 5 + 300 = 305 s, and 400 s later 705 s
        // lands in level 2 with Ratio 1 - 100 / 10800.
        var secondDuration = (float)(current - saved).TotalSeconds;
        var prevTimeCount = FromLevelInfoToSeconds(savedLevelInfo);
        return FromSecondsToLevelInfo(secondDuration + prevTimeCount);
    }

    // レベルから、そのレベルまで上げるのにかかる秒数
    public static float FromLevelInfoToSeconds(GeneratorLevelInfo levelInfo)
    {
        if (levelInfo.Level == 1) {
            return TotalDurationToLevel1;
        }

        var levelTotalDurationToDictionary = new Dictionary<int, float>
        {
            {4, TotalDurationToLevel4},
            {3, TotalDurationToLevel3},
            {2, TotalDurationToLevel2},
        };

        var levelDurationDictionary = new Dictionary<int, float>
        {
            {4, LevelFrom4To3Duration},
            {3, LevelFrom3To2Duration},
            {2, LevelFrom2To1Duration},
        };

        // Ratio is the share still ahead, so 1 - Ratio is the share already spent; a level missing
        // from these maps throws KeyNotFoundException.
        var secondFromPrevLevel = levelDurationDictionary[levelInfo.Level] * (1 - levelInfo.Ratio);
        return levelTotalDurationToDictionary[levelInfo.Level] + secondFromPrevLevel;
    }

    //　秒数からのレベル
    public static GeneratorLevelInfo FromSecondsToLevelInfo(float seconds)
    {
        // Comparisons are strict, so a value exactly on a boundary stays in the earlier level with
        // Ratio 0; for example, 605 s gives level 3 with Ratio 0.
        if (seconds > TotalDurationToLevel1) {
            return new GeneratorLevelInfo
            {
                Level = 1,
                Ratio = 1f,
            };
        }
        if (seconds > TotalDurationToLevel2) {
            return new GeneratorLevelInfo
            {
                Level = 2,
                Ratio = 1f - ((seconds - TotalDurationToLevel2) / LevelFrom2To1Duration),
            };
        }
        if (seconds > TotalDurationToLevel3) {
            return new GeneratorLevelInfo
            {
                Level = 3,
                Ratio = 1f - ((seconds - TotalDurationToLevel3) / LevelFrom3To2Duration),
            };
        }
        if (seconds > 0) {
            return new GeneratorLevelInfo
            {
                Level = 4,
                Ratio = 1f - (seconds / LevelFrom4To3Duration),
            };
        }
        // Zero or negative seconds mean the generator has just started.
        return new GeneratorLevelInfo
        {
            Level = 4,
            Ratio = 1f,
        };
    }

}

/// <summary>
/// Level counts down from 4 to 1; Ratio is the fraction of that level's duration still ahead, 1 at
/// entry and 0 at its end.
/// </summary>
public class GeneratorLevelInfo
{
    public int Level
    {
        get;
        set;
    }

    public float Ratio
    {
        get;
        set;
    }
}
