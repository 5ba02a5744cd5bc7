using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// A collection picked for the current app's tags; a rare one comes less often than the usual one
/// of the same tag.
/// </summary>
public class TagCollection : Collection
{
    [SerializeField]
    bool isRare;
    [SerializeField]
    List<TagEnum> tags;

    public bool IsRare { get { return isRare; } }

    /// <summary>
    /// The tags this collection answers to.
    /// </summary>
    public ReadOnlyCollection<TagEnum> Tags { get { return tags.ToReadOnlyCollection(); } }
}
