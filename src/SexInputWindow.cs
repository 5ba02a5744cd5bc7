/*
 * Offers male and female buttons and highlights the one matching the current value. A click closes
 * the window before passing the chosen value to the callback set by the latest Show.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class SexInputWindow : MonoBehaviour
{
	[SerializeField] Button maleButton;
	[SerializeField] Button femaleButton;

	[SerializeField] Sprite whiteSprite;
	[SerializeField] Sprite brownSprite;

	Action<Sex> callback;

	/// <summary>
	/// The listeners are added once here, and Show only swaps the callback field they call.
	/// </summary>
	void Awake()
	{
		maleButton.onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
			callback(Sex.Male);
		});

		femaleButton.onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
			callback(Sex.Female);
		});
	}

	public void Show(Sex? sex, Action<Sex> callback)
	{
		gameObject.SetActive(true);
		this.callback = callback;

		// A null value leaves both buttons in the unselected white style.
		bool isMaleSelected = (sex.HasValue && sex.Value == Sex.Male);
		var maleImage = maleButton.GetComponent<Image>();
		maleImage.sprite = (isMaleSelected) ? brownSprite : whiteSprite;
		maleButton.GetComponentInChildren<Text>().color = (isMaleSelected) ? Color.white : (Color)new Color32(104, 60, 39, 255);

		bool isFemaleSelected = (sex.HasValue && sex.Value == Sex.Female);
		var femaleImage = femaleButton.GetComponent<Image>();
		femaleImage.sprite = (isFemaleSelected) ? brownSprite : whiteSprite;
		femaleButton.GetComponentInChildren<Text>().color = (isFemaleSelected) ? Color.white : (Color)new Color32(104, 60, 39, 255);
	}
}
