using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Collection dictionary: every collection, the collected ones in colour with their names, the
/// others as shadows with their hints.
/// </summary>
public class CollectionDisplayView : Window
{
	[SerializeField]
	private RectTransform prefabCell;
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private Button closeButton;

	private List<RectTransform> cellList;

	private void Awake ()
	{
		closeButton.onClick.AddListener (
			() => {
				ClearCells ();
				HideImpl ();
			}
		);
	}

	private void ClearCells ()
	{
		if (cellList == null) {
			return;
		}

		foreach (var cell in cellList) {
			Destroy (cell.gameObject);
		}
		cellList = null;
	}

	public void Show (Player player)
	{
		ClearCells ();
		ShowImpl ();
		cellList = new List<RectTransform> ();
		foreach (var collection in Collection.LoadAll ()) {
			var cell = Instantiate (prefabCell) as RectTransform;
			cell.SetParent (scrollRect.content);
			cell.localScale = Vector3.one;
			var isCollected = player.GetCollecedCount (collection.Id) > 0;
			cell.GetComponentInChildren<Image> ().sprite = isCollected ? collection.ColorSprite : collection.ShadowSprite;
			cell.GetComponentInChildren<Text> ().text = isCollected ? collection.Name : collection.Hint;
			cellList.Add (cell);
		}
	}
}
