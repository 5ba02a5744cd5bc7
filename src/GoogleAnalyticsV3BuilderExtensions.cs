/*
 * Adds the same four player stats as custom dimensions to both event and app-view hit builders, so
 * AnalyticsWrapper can tag any hit with one call. Each stat is sent as its ToString text. A null
 * player returns the builder unchanged.
 */
using UnityEngine;

public static class GoogleAnalyticsV3BuilderExtensions
{
    /// <summary>
    /// Custom dimension indices 1 to 4, one per player stat. Both extension methods use the same
    /// mapping, so changing a number here moves that stat in event hits and screen hits alike.
    /// </summary>
    private const int EquipmentLevel = 1;

    private const int ReleasedCollectionCount = 2;

    private const int ReleasedEquipmentCollectionCoun = 3;

    private const int ReleasedTagCollectionCount = 4;

    public static EventHitBuilder SetCustomDimensionWithPlayer (this EventHitBuilder eventHitBuilder, Player player)
    {
        if (player == null) {
            return eventHitBuilder;
        }
        return eventHitBuilder
            .SetCustomDimension (EquipmentLevel, player.EquipmentLevel.ToString ())
            .SetCustomDimension (ReleasedCollectionCount, player.ReleasedCollectionTypeCount.ToString ())
            .SetCustomDimension (ReleasedEquipmentCollectionCoun, player.ReleasedEquipmenCollectionTypeCount.ToString ())
            .SetCustomDimension (ReleasedTagCollectionCount, player.ReleasedTagCollectionTypeCount.ToString ());
    }

    public static AppViewHitBuilder SetCustomDimensionWithPlayer (this AppViewHitBuilder appViewHitBuilder, Player player)
    {
        if (player == null) {
            return appViewHitBuilder;
        }
        return appViewHitBuilder
            .SetCustomDimension (EquipmentLevel, player.EquipmentLevel.ToString ())
            .SetCustomDimension (ReleasedCollectionCount, player.ReleasedCollectionTypeCount.ToString ())
            .SetCustomDimension (ReleasedEquipmentCollectionCoun, player.ReleasedEquipmenCollectionTypeCount.ToString ())
            .SetCustomDimension (ReleasedTagCollectionCount, player.ReleasedTagCollectionTypeCount.ToString ());
    }
}
