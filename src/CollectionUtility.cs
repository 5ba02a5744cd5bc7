/*
 * Answers level questions about a player's collections by finding the collection by id and then
 * its per-level info, and combines them into the level-up check.
 */
using System.Collections.ObjectModel;
using System.Linq;

public static class CollectionUtility
{
    // 今のレベルがコレクションのMaxレベルか判定
    public static bool IsMaxLevelCollection(ReadOnlyCollection<Collection> collections, int collectionId, int currentLevel)
    {
        // First throws when no collection has the id, and Max throws when it has no level infos.
        var maxLevel = collections.First(it => (it.Id == collectionId)).LevelInfos.Max(it => it.Level);
        return currentLevel == maxLevel;
    }

    // 該当コレクションの情報取得
    public static LevelInfo GetCollectionLevelInfo(ReadOnlyCollection<Collection> collections, int collectionId, int level)
    {
        // Throws when the id or the exact level is absent.
        return collections.First(it => (it.Id == collectionId)).LevelInfos.First(it => it.Level == level);
    }

    // コレクションを次のレベルにアクティベートできるかどうか
    public static bool IsAbleToLevelUpCollecton(Player player, int collectionId)
    {
        var currentLevel = player.GetCollectionLevel(collectionId);
        if (IsMaxLevelCollection(player.Collections, collectionId, currentLevel)) {
            // MAXなら収集もレベル上げもできない
            return false;
        }

        // Reads the next level's requirements; the collected count and the money must both reach
        // them, and the count is checked first.
        var nextLevelInfo = GetCollectionLevelInfo(player.Collections, collectionId, currentLevel + 1);
        var isMettMoneyCondition = player.CurrentMoney >= nextLevelInfo.ReleaseCost;
        var isMettCollecedCountCondition = player.GetCollecedCount(collectionId) >= nextLevelInfo.ReleaseCollectCount;
        if (!isMettCollecedCountCondition) {
            return false;
        }

        return isMettMoneyCondition;
    }
}
