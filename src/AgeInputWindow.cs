/*
 * Builds a scrolling list of age cells when the window is shown and destroys them when one is
 * picked. Show creates the cells and stores the caller's callback. Each cell's click runs Hide
 * before it passes its age on, so the window is already closed and emptied when the caller reacts.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class AgeInputWindow : MonoBehaviour
{
	[SerializeField] ScrollRect scrollRect;
	[SerializeField] AgeCell ageCellPrefab;

	List<AgeCell> ageCellList;
	Action<int> callback;

	public void Show(int? currentAge, Action<int> callback)
	{
		gameObject.SetActive(true);
		this.callback = callback;
		// This makes 120 cells starting at 6, so the ages run from 6 through 125.
		ageCellList = GenerateAgeCellList(6, 120, currentAge);
	}

	List<AgeCell> GenerateAgeCellList(int fromAge, int count, int? currentAge)
	{
		var ageCellList = new List<AgeCell>();

		var itemHeight = 0.1f;

		var amount = (1f / count);
		// With 120 cells at 0.1 each, the content is 12 viewport heights tall, so anchorMin.y
		// becomes 1 - 12 = -11 while the top stays at 1.
		var contentHeight = itemHeight * count;

		scrollRect.content.anchorMax = new Vector2(1, 1);
		scrollRect.content.anchorMin = new Vector2(0, 1 - contentHeight); // 他の縦幅はサイズ固定させ、この縦幅のみ調整

		var anchorPosY = 1f;
		for (int i = 0; i < count; ++i)
		{
			var ageCell = Instantiate(ageCellPrefab) as AgeCell;
			var age = i + fromAge;

			ageCell.SetIsSelected((currentAge != null && age == currentAge));
			ageCell.SetText(string.Format("{0}歳", age));
			ageCell.PutClickListener(() =>
			{
				Hide();
				callback(age);
			});
			//SetAnchor でもやってることは同じだが anchorMax と min の配列チェックが鬱陶しいので手動で Set する
			ageCell.RectTransform.SetParent(scrollRect.content.transform);
			// Cell i covers the band from 1 - i/120 down to 1 - (i+1)/120 of the content, and the
			// zero offsets make it fill that band exactly.
			ageCell.RectTransform.anchorMin = new Vector2(0, anchorPosY - amount);
			ageCell.RectTransform.anchorMax = new Vector2(1, anchorPosY);
			ageCell.RectTransform.offsetMax = Vector2.zero;
			ageCell.RectTransform.offsetMin = Vector2.zero;
			ageCell.transform.localScale = Vector3.one;
			anchorPosY -= amount;

			ageCellList.Add(ageCell);
		}
		// Scrolls to the top, where the youngest age sits.
		scrollRect.verticalNormalizedPosition = 1;

		return ageCellList;
	}

	void Hide()
	{
		foreach (var ageCell in ageCellList)
		{
			Destroy(ageCell.gameObject);
		}
		ageCellList.Clear();
		ageCellList = null;

		gameObject.SetActive(false);
	}
}
