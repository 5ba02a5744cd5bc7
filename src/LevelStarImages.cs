/*
 * Shows a level as stars: the first level images get the valid sprite and the rest the invalid
 * one, so level 2 of 5 lights two stars.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelStarImages : MonoBehaviour
{
	[SerializeField]
	private List<Image> starImageList;
	[SerializeField]  
	private Sprite validSprite;
	[SerializeField]
	private Sprite invalidSprite;

	public void SetLevel (int level)
	{
		int currentIndex = 1;
		foreach (var starImage in starImageList) {
			if (currentIndex <= level) {
				starImage.sprite = validSprite;
			} else {
				starImage.sprite = invalidSprite;
			}
			currentIndex++;
		}
	}
}
