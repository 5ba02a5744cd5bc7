/*
 * Shows the player's current and next equipment and a buy button that upgrades it when the player
 * can afford it. Show loads all equipment and hides the button at the highest level; otherwise it
 * shows the next item's cost. A purchase calls Show again so the view reflects the new level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class EquipmentLevelUpView : Window
{
	[SerializeField]
	private List<Sprite> equipmentSpriteList;
	[SerializeField]
	private List<Sprite> prevEquipmentSpriteList;
	[SerializeField]
	private List<Sprite> nextEquipmentSpriteList;
	[SerializeField]
	private Text currentMoneyText;
	[SerializeField]
	private Image currentEquipmentImage;
	[SerializeField]
	private Image nextEquipmentImage;
	[SerializeField]
	private Button buyButton;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Text moneyText;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Button backButton;

	public void AddCloseButtonClickListener (System.Action callback)
	{
		closeButton.onClick.RemoveAllListeners ();
		closeButton.onClick.AddListener (
			() => { 
				callback (); 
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
				HideImpl (); 
			}
		);
	}

	public void Show (Player player)
	{
		ShowImpl ();
		currentMoneyText.text = player.CurrentMoney.ToString ();
		var equipmentList = Equipment.LoadAll ();
		var currentEquipment = player.EquipmentProperty.Value;
		var isMaxLevel = currentEquipment.Level == equipmentList.Max (it => it.Level);
		// The sprite lists are indexed by equipment level minus one, so level 1 uses index 0 and
		// each list needs an entry for every level.
		currentEquipmentImage.sprite = prevEquipmentSpriteList [player.EquipmentLevel - 1];
		nextEquipmentImage.sprite = nextEquipmentSpriteList [player.EquipmentLevel - 1];

		if (isMaxLevel) {
			buyButton.gameObject.SetActive (false);
		} else {
			// Expects an Equipment entry one level above the current one whenever the current
			// level is not the maximum.
			var nextEquipment = equipmentList.First (it => it.Level == currentEquipment.Level + 1);
			var isAbleToLevelUp = player.IsAbleToLevelUpEquipment ();
			descriptionText.text = !player.IsAbleToLevelUpEquipment () ? "おじポイントが足りません" : "グレードアップ";
			moneyText.text = nextEquipment.ReleaseCost.ToString ();

			buyButton.gameObject.SetActive (true);
			buyButton.interactable = isAbleToLevelUp;
			// Dims the button to alpha 150 of 255 when the upgrade is not affordable.
			buyButton.GetComponent <Image> ().color = !isAbleToLevelUp ? 
				(Color)new Color32 (255, 255, 255, 150) : Color.white;

			if (isAbleToLevelUp) {
				// Clearing before adding keeps a single handler, because Show runs again after
				// each purchase.
				buyButton.onClick.RemoveAllListeners ();
				buyButton.onClick.AddListener (
					() => {
						player.LevelUpEquipment ();
						Show (player);
						AnalyticsWrapper.LogEvent ("Main", "LevelUpEquipment", player.EquipmentLevel.ToString (), player);
					}
				);
			}
		}
	}
}
