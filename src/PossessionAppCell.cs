/*
 * Shows one app icon cell in one of two states. The loading state blanks the icon and hides the
 * used tag; the content state shows the icon, the used tag when asked and a single click listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PossessionAppCell : MonoBehaviour
{
	[SerializeField]
	private Image iconImage;

	[SerializeField]
	private Image usedTagImage;

	[SerializeField]
	private LoadingTextView loadingTextView;


    public void SetContent(AppData appData, bool isUsed, UnityAction clickListener)
	{
		usedTagImage.gameObject.SetActive(isUsed);

		if (loadingTextView.IsLoading)
		{
			loadingTextView.StopAndClear();
		}

		// The color is set back to white because Clear makes it transparent.
		iconImage.color=Color.white;
		iconImage.sprite = appData.Icon;
		var button = iconImage.GetComponent<Button>();
		// Old listeners are removed first, so a reused cell fires only the newest callback.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(clickListener);
	}

	public void SetLoading()
	{
		if (!loadingTextView.IsLoading)
		{
			Clear();
			loadingTextView.StartLoading();
		}
	}

	private void Clear()
	{
		iconImage.sprite = null;
		iconImage.color=Color.clear;
		usedTagImage.gameObject.SetActive(false);
	}
}
