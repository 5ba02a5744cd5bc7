/*
 * Fills one row of the collection level-up list from a Player and a Collection, in four row
 * variants that are chosen elsewhere. Each Set reads the player's current level for the
 * collection, shows stars, name and sprite, and finds incomes by matching LevelInfos entries on
 * Level. Fixed and max-level rows share the base class and show only the current income. The other
 * two rows also show the next level's income and cost, and the valid row binds its Button to a
 * caller-supplied action.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;

/// <summary>
/// Base for rows that show only the current level; the subclasses add nothing, so only the prefab's
/// component type tells fixed rows from max-level rows.
/// </summary>
public abstract class CellConstantLevel : MonoBehaviour
{
	[SerializeField]
	private LevelStarImages levelStarImages;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text currentIncomeMoneyText;
	[SerializeField]
	private Image characterImage;

	public void Set (Player player, Collection collection)
	{
		var currentLevel = player.GetCollectionLevel (collection.Id);
		characterImage.sprite = collection.ColorSprite;
		levelStarImages.SetLevel (currentLevel);
		nameText.text = collection.Name;
		// First throws if no LevelInfos entry has the player's current level, so that level must
		// exist in the collection's table.
		currentIncomeMoneyText.text = collection.LevelInfos.First (it => it.Level == currentLevel).Income.ToString ();
	}
}

public class CellFixLevel : CellConstantLevel
{
}

public class CellInvalidLevelUp : MonoBehaviour
{
	[SerializeField]
	private LevelStarImages levelStarImages;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text currentIncomeMoneyText;
	[SerializeField]
	private Text nextIncomeMoneyText;
	[SerializeField]
	private Text needCostToLevelUpText;
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private Image characterImage;

	public void Set (Player player, Collection collection)
	{
		var currentLevel = player.GetCollectionLevel (collection.Id);
		// The First lookup below throws unless the collection defines this next level.
		var nextLevel = currentLevel + 1;
		characterImage.sprite = collection.ColorSprite;
		levelStarImages.SetLevel (currentLevel);
		nameText.text = collection.Name;
		currentIncomeMoneyText.text = collection.LevelInfos.First (it => it.Level == currentLevel).Income.ToString ();
		nextIncomeMoneyText.text = collection.LevelInfos.First (it => it.Level == nextLevel).Income.ToString ();

		var nowCollectionCount = player.GetCollecedCount (collection.Id);
		var nowMoney = player.CurrentMoney;
		// The next-level requirements come through CollectionUtility from the player's
		// collections, not from collection.LevelInfos.
		var nextLevelInfo = CollectionUtility.GetCollectionLevelInfo (player.Collections, collection.Id, nextLevel);

		var isLackingCollectionCount = nowCollectionCount < nextLevelInfo.ReleaseCollectCount;
		var isLackingMoney = nowMoney < nextLevelInfo.ReleaseCost;
		needCostToLevelUpText.text = nextLevelInfo.ReleaseCost.ToString ();
		// A missing collected count takes priority over missing money; for example, needing 5 with
		// 3 collected shows a count of 2.
		if (isLackingCollectionCount) {
			var requirementCount = nextLevelInfo.ReleaseCollectCount - nowCollectionCount;
			messageText.text = string.Format ("あと {0}体必要", requirementCount);
		} else if (!isLackingCollectionCount) {
			if (isLackingMoney) {
				messageText.text = "おじポイントがたりません";
			}
		}
	}
}

public class CellMaxLevel : CellConstantLevel
{
	
}

[RequireComponent (typeof(Button))]
public class CellValidLevelUp : MonoBehaviour
{
	[SerializeField]
	private LevelStarImages levelStarImages;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text currentIncomeMoneyText;
	[SerializeField]
	private Text nextIncomeMoneyText;
	[SerializeField]
	private Text needCostToLevelUpText;
	[SerializeField]
	private Image characterImage;

	public void Set (Player player, Collection collection, UnityAction callback)
	{
		var button = GetComponent <Button> ();
		// Clearing first keeps a single click handler even if Set runs more than once on the same
		// object.
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (callback);

		var currentLevel = player.GetCollectionLevel (collection.Id);
		var nextLevel = currentLevel + 1;
		characterImage.sprite = collection.ColorSprite;
		levelStarImages.SetLevel (currentLevel);
		nameText.text = collection.Name;
		currentIncomeMoneyText.text = collection.LevelInfos.First (it => it.Level == currentLevel).Income.ToString ();
		var nextLevelInfo = collection.LevelInfos.First (it => it.Level == nextLevel);
		nextIncomeMoneyText.text = nextLevelInfo.Income.ToString ();
		needCostToLevelUpText.text = nextLevelInfo.ReleaseCost.ToString ();
	}
}
