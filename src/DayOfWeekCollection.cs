using System;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// A collection that appears only on its day of the week.
/// </summary>
public class DayOfWeekCollection : Collection
{
    [SerializeField]
    DayOfWeek dayOfWeek;

    public static ReadOnlyCollection<DayOfWeekCollection> LoadDayOfWeekCollections(DayOfWeek dayOfWeek)
    {
        return LoadAll().OfType<DayOfWeekCollection>().Where(it => it.dayOfWeek == dayOfWeek).ToReadOnlyCollection();
    }
}
