/*
 * A selectable list cell. It looks up its Button, Image and child Text on each access, and it
 * swaps its sprite and text colour to show whether it is selected. It holds only one click
 * listener at a time.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AgeCell : MonoBehaviour
{
	[SerializeField] Sprite whiteSprite;
	[SerializeField] Sprite brownSprite;

	public RectTransform RectTransform
	{
		get
		{
			return GetComponent<RectTransform>();
		}
	}

	Button Button
	{
		get
		{
			return GetComponent<Button>();
		}
	}

	Text Text
	{
		get
		{
			return GetComponentInChildren<Text>();
		}
	}

	public void SetIsSelected(bool isSelected)
	{
		GetComponent<Image>().sprite = isSelected ? brownSprite : whiteSprite;
		Text.color = isSelected ? Color.white : (Color)new Color32(104, 60, 39, 255);
	}

	public void SetText(string text)
	{
		Text.text = text;
	}

	/// <summary>
	/// Clearing the listeners first means a cell keeps only the latest listener.
	/// </summary>
	public void PutClickListener(UnityEngine.Events.UnityAction listener)
	{
		Button.onClick.RemoveAllListeners();
		Button.onClick.AddListener(listener);
	}
}
