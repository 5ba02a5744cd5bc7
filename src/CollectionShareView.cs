/*
 * A share dialog that rebinds its Twitter, LINE and close buttons to the caller's actions on each
 * Show, with a screenshot preview and an optional message image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CollectionShareView : Window
{
	[SerializeField]
	private Button twitterButton;
	[SerializeField]
	private Button lineButton;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Image screenShotImage;
	[SerializeField]
	private Image shareMessageImage;

	public void Show (UnityAction twitterAction, UnityAction lineAction, UnityAction closeAction, Sprite screenShotSprite, bool isShownRecoveryMessage)
	{
		shareMessageImage.gameObject.SetActive (isShownRecoveryMessage);
		// Listeners are removed first so repeated Show calls never leave an earlier caller's
		// action attached.
		twitterButton.onClick.RemoveAllListeners ();
		twitterButton.onClick.AddListener (twitterAction);
		lineButton.onClick.RemoveAllListeners ();
		lineButton.onClick.AddListener (lineAction);
		closeButton.onClick.RemoveAllListeners ();
		closeButton.onClick.AddListener (closeAction);
		ShowImpl ();

		screenShotImage.sprite = screenShotSprite;
	}

	public void Hide ()
	{
		HideImpl ();
	}
}
