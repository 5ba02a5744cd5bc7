/*
 * Shows an equipment's front and back sprites for its level, chosen from a serialized list with
 * one entry per level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentObject : MonoBehaviour 
{
	[SerializeField]
	private Image frontImage, backImage;
	[SerializeField]
	private List<EquipmentImages> equipmentImagesList;

	public void SetLevel(Equipment equipment)
	{
		// Levels count from 1, so level 1 uses index 0; a level of 0, or one past the end of the
		// list, throws.
		var images = equipmentImagesList[equipment.Level - 1];
		frontImage.sprite = images.frontImage;
		backImage.sprite = images.backImage;
	}
}

[Serializable]
public class EquipmentImages
{
	public Sprite frontImage, backImage;
}
