/*
 * Lists every collection the player has collected at least once as scroll rows, choosing one of
 * four row prefabs from each collection's level state. UpdateContent sizes the scroll content and
 * stacks the rows by anchors from top to bottom. Fixed or max-level collections get short rows and
 * the rest get tall ones. Clicking a valid row levels the collection up, then destroys and
 * rebuilds all rows while keeping the scroll position. The close and back buttons run the caller's
 * callback, destroy the rows and hide the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class CollectionLevelUpView : Window
{
	[SerializeField]
	private RectTransform prefabCellInvalidLevelUp;
	[SerializeField]
	private RectTransform prefabCellValidLevelUp;
	[SerializeField]
	private RectTransform prefabCellFixedLevel;
	[SerializeField]
	private RectTransform prefabCellMaxLevel;
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Button backButton;
	[SerializeField]
	private Text moneyText;

	/// <summary>
	/// Null while no rows exist; ClearCells destroys the rows and nulls the list, and UpdateContent
	/// creates it again.
	/// </summary>
	private List<RectTransform> cellList;
	private ReadOnlyCollection<Collection> collections;
	private Player player;

	private void Awake ()
	{
		// Loaded once; the max-level checks run against this list.
		collections = Collection.LoadAll ();
	}

	private void ClearCells ()
	{
		if (cellList == null) {
			return;
		}

		foreach (var cell in cellList) {
			Destroy (cell.gameObject);
		}
		cellList.Clear ();
		cellList = null;
	}

	public void AddCloseButtonClickListener (System.Action callback)
	{
		closeButton.onClick.RemoveAllListeners ();
		closeButton.onClick.AddListener (
			() => { 
				callback (); 
				ClearCells ();
				HideImpl (); 
			}
		);
	}

	public void AddBackButtonClickListener (System.Action callback)
	{
		backButton.onClick.RemoveAllListeners ();
		backButton.onClick.AddListener (
			() => { 
				callback (); 
				ClearCells ();
				HideImpl (); 
			}
		);
	}

	public void Show (Player player)
	{
		this.player = player;
		ShowImpl ();
		UpdateContent ();
	}

	private void OnClickedLevelUpButton (Collection collection)
	{
		FindObjectOfType<SeManager> ().PlayLevelUpSound ();
		player.LevelUpCollection (collection.Id);
		// Rebuilding the rows resets the layout, so the scroll position is saved before and
		// restored after.
		var scrollRectPositionY = scrollRect.verticalNormalizedPosition;
		ClearCells ();
		UpdateContent ();
		scrollRect.verticalNormalizedPosition = scrollRectPositionY;
	}

	private void UpdateContent ()
	{
		moneyText.text = player.CurrentMoney.ToString ();
		var ownedCollections = collections.Where (it => player.GetCollecedCount (it.Id) > 0).ToList ();
		// With no owned collections no rows are built and cellList stays null.
		if (ownedCollections.Count == 0) {
			return;
		}

		var shortCellsCount = ownedCollections.Count (it => IsShortCell (it));
		var heightCellsCount = ownedCollections.Count - shortCellsCount;
		// Content height is measured in viewport heights: 0.2 per short row, 0.275 per tall row,
		// plus 0.3 of top space; for example, 2 short and 1 tall give 0.4 + 0.275 + 0.3 = 0.975.
		var totalHeight = 0.2f * shortCellsCount + 0.275f * heightCellsCount + 0.3f;
		// Row height as a fraction of the content; in the example above a short row is 0.2 / 0.975
		// ≈ 0.205.
		var cellHeight = 1.0f * 0.2f * shortCellsCount / totalHeight / shortCellsCount;
		var cellLongHeight = 1.0f * 0.275f * heightCellsCount / totalHeight / heightCellsCount;
		scrollRect.content.anchorMax = new Vector2 (0.95f, 1f);
		// Placing the bottom anchor at 1 - totalHeight of the parent lets the content extend below
		// it when totalHeight exceeds 1.
		scrollRect.content.anchorMin = new Vector2 (0.05f, 1f - totalHeight);
		// The first row starts below the 0.3 top space, converted to a fraction of the content
		// height.
		var currentPositionY = 1f - 0.3f / totalHeight;
		
		cellList = new List<RectTransform> ();

		foreach (var collection in ownedCollections) {
			// Branch order matters: a single-level collection counts as fixed before the max-level
			// test, and the level-up test runs only for collections below max level.
			if (collection.LevelInfos.Count == 1) {
				// レベルアップ出来ないコレクション(固定レベル)
				RectTransform cell = InstantiateCell (prefabCellFixedLevel, currentPositionY);
				cell.GetComponent <CellFixLevel> ().Set (player, collection);
				currentPositionY -= cellHeight;
				cellList.Add (cell);
			} else if (CollectionUtility.IsMaxLevelCollection (collections, collection.Id, player.GetCollectionLevel (collection.Id))) {
				// レベル最高なコレクション
				RectTransform cell = InstantiateCell (prefabCellMaxLevel, currentPositionY);
				cell.GetComponent <CellMaxLevel> ().Set (player, collection);
				currentPositionY -= cellHeight;
				cellList.Add (cell);
			} else if (CollectionUtility.IsAbleToLevelUpCollecton (player, collection.Id)) {
				// レベルアップ可能なコレクション
				RectTransform cell = InstantiateCell (prefabCellValidLevelUp, currentPositionY);
				cell.GetComponent <CellValidLevelUp> ().Set (player, collection, () => {
					OnClickedLevelUpButton (collection);
				});
				currentPositionY -= cellLongHeight;
				cellList.Add (cell);
			} else {
				// レベルアップが出来ないコレクション
				RectTransform cell = InstantiateCell (prefabCellInvalidLevelUp, currentPositionY);
				cell.GetComponent <CellInvalidLevelUp> ().Set (player, collection);
				currentPositionY -= cellLongHeight;
				cellList.Add (cell);
			}
		}
	}

	private RectTransform InstantiateCell (RectTransform instantiateCellPrefab, float currentPositionY)
	{
		var cell = Instantiate (instantiateCellPrefab) as RectTransform;
		cell.SetParent (scrollRect.content);
		cell.localScale = Vector3.one;
		cell.offsetMax = Vector2.zero;
		cell.offsetMin = Vector2.zero;

		// Each row gets only a vertical anchor position; horizontally it spans the full content
		// width.
		cell.anchorMin = new Vector2 (0f, currentPositionY);
		cell.anchorMax = new Vector2 (1f, currentPositionY);
		return cell;
	}

	/// <summary>
	/// Must match the branch order in UpdateContent, or the computed total height will not match
	/// the rows placed.
	/// </summary>
	private bool IsShortCell (Collection collection)
	{
		var currentLevel = player.GetCollectionLevel (collection.Id);
		var isMaxLevleCollection = CollectionUtility.IsMaxLevelCollection (collections, collection.Id, currentLevel);
		var isShortCellByFixCollection = collection.LevelInfos.Count == 1;
		return isMaxLevleCollection || isShortCellByFixCollection;
	}
}
