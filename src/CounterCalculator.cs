/*
 * Derives a recovering counter's current value and the time until its next unit from the count
 * saved earlier and the elapsed time. Recovery is linear, from zero to MaxCount over
 * TimeFullRecoveryMinute.
 */
using UnityEngine;
using System;

public static class CounterCalculator {

    public static int CalculateCurrentCount(int prevCount, DateTime saved, DateTime current)
    {
        // New units are truncated to whole ones: if 2.7 units have accrued since saving, 2 are
        // added and the remainder waits.
        var timeDuration = (current - saved).TotalMinutes;
        // ここは切り捨て
        var newCount = (int)(GeneratorConstant.MaxCount * timeDuration / GeneratorConstant.TimeFullRecoveryMinute);
        if (prevCount + newCount >= GeneratorConstant.MaxCount) {
            return GeneratorConstant.MaxCount;
        }
        return prevCount + newCount;
    }

    public static double CalculateNextRecoveryMinutes(int prevCount, DateTime saved, DateTime current)
    {
        var timeDuration = (current - saved).TotalMinutes;
        var generatedMinutes = GeneratorConstant.MaxCount * timeDuration / GeneratorConstant.TimeFullRecoveryMinute;
        var generatedCount = (int)generatedMinutes;
        // A full counter, as CalculateCurrentCount reads it, has no next recovery.
        if (prevCount + generatedCount >= GeneratorConstant.MaxCount) {
            return 0;
        }

        var decimalPoint = generatedMinutes - generatedCount;

        const double MaxTime = 0.6; // 0.6分で1つ回復する

        // Returns the unfinished part of the current unit in minutes: with 0.25 of a unit accrued,
        // (1 - 0.25) * 0.6 gives 0.45.
        return (1 - decimalPoint) * MaxTime;
    }
}
