using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public static class EnumerableExtensions
{
    public static ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> source)
    {
        return new ReadOnlyCollection<T>(source.ToList());
    }

    /// <summary>
    /// Calls action with the items of both sequences paired in order, stopping at the shorter.
    /// </summary>
    public static void ZipForeach<T1, T2>(this IEnumerable<T1> source, IEnumerable<T2> other, Action<T1, T2> action)
    {
        foreach (var pair in source.Zip(other, (first, second) => new { first, second }))
        {
            action(pair.first, pair.second);
        }
    }
}
