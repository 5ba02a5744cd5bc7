/*
 * Shows a dialog for a newly obtained collection and offers to share it to Twitter or LINE before
 * it closes. Show fills the dialog from Collection.LoadAll and captures a screenshot at the end of
 * the frame. Requests that arrive while the dialog is open wait in two parallel queues, and each
 * one is shown when the current dialog hides. When a CollectionShareView is assigned, closing goes
 * through it, and its buttons call the share handlers here. Each handler runs the pending share
 * callback once, posts the capture and hides the dialog after one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class CollectionGetView : Window
{
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Image characterImage;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text tipsText;
	[SerializeField]
	private CollectionShareView collectionShareView;

	/// <summary>
	/// Set in Awake from SocialPosts; when false, the share handlers open the service through
	/// ShareUtility instead of posting.
	/// </summary>
	private bool hasTwitter;
	private bool hasLine;
	private UnityAction shareAction;
	/// <summary>
	/// Kept in step with shareActionQueue: Show enqueues to both and Hide dequeues from both, so
	/// their heads belong to the same request.
	/// </summary>
	private Queue<int> waitingIdQueue = new Queue<int> ();
	private Queue<UnityAction> shareActionQueue = new Queue<UnityAction> ();
	private Sprite screenShotSprite;
	private Player player;

	private void Awake ()
	{
		closeButton.onClick.AddListener (OnClickCloseButton);
		hasTwitter = SocialPosts.HasTwitter ();
		hasLine = SocialPosts.HasLINE ();
	}

	private void OnClickCloseButton ()
	{
		if (collectionShareView == null) {
			Hide ();
		} else {
			collectionShareView.Show (OnClickShareWithTwitter, OnClickShareWithLINE, () => {
				collectionShareView.Hide ();
				Hide ();
			}, screenShotSprite, true);
		}
	}

	private void Hide ()
	{
		if (waitingIdQueue.Any ()) {
			var nextId = waitingIdQueue.Dequeue ();
			var nextShareAction = shareActionQueue.Dequeue ();
			HideImpl ();
			// The current dialog is hidden first so that IsShown is false and Show displays the
			// queued request instead of queuing it again.
			Show (nextId, player, nextShareAction);
		} else {
			HideImpl ();
		}
	}

	private IEnumerator HideCoroutine (float duration)
	{
		yield return new WaitForSeconds (duration);
		Hide ();
	}

	private void OnClickShareWithTwitter ()
	{
		if (hasTwitter) {
			collectionShareView.Hide ();
			// Disabling close blocks a second close path while the post and the delayed hide run.
			closeButton.interactable = false;
			if (shareAction != null) {
				// Nulling after the call keeps a double click from running the callback twice.
				shareAction ();
				shareAction = null;
			}

			SocialPosts.SendCaptureByTwitter ("おじさんを広めて世界を救うおじ！ (Android)　https://play.example/apps/details?id=com.example.game&referrer=utm_source%3Dtwittershare  (iPhone)　https://apps.example/app/id0000000000 #おじさん工場", 1f);
			StartCoroutine (HideCoroutine (1f));

			AnalyticsWrapper.LogEvent ("Main", "GetShareTwitter", player);
		} else {
			ShareUtility.OpenTwitter ();
		}
	}

	private void OnClickShareWithLINE ()
	{
		if (hasLine) {
			collectionShareView.Hide ();
			closeButton.interactable = false;
			if (shareAction != null) {
				shareAction ();
				shareAction = null;
			}

			SocialPosts.SendCaptureByLINE (1f);
			StartCoroutine (HideCoroutine (1f));

			AnalyticsWrapper.LogEvent ("Main", "GetShareLine", player);
		} else {
			ShareUtility.OpenLine ();
		}
	}

	/// <summary>
	/// Show the specified collectionId, player and shareAction.
	/// </summary>
	/// <param name="collectionId">Collection identifier.</param>
	/// <param name="player">Player.</param>
	/// <param name="shareAction">Callback method when user click on share LINE or share Twitter button.
	/// Set to null if user does not want share.
	/// Callback method will invoke once only when user clicks Share button, Double click will not invoke.</param>
	public void Show (int collectionId, Player player, UnityAction shareAction)
	{
		this.player = player;
		// The player is stored before this check, so Hide later shows queued requests with the
		// most recently passed player.
		if (IsShown) {
			waitingIdQueue.Enqueue (collectionId);
			shareActionQueue.Enqueue (shareAction);
			return;
		}

		this.shareAction = shareAction;
		FindObjectOfType<SeManager> ().PlayCollectionDialogOpenSound ();
		var collection = Collection.LoadAll ().First (it => it.Id == collectionId);
		nameText.text = collection.Name;
		tipsText.text = collection.Description;
		characterImage.sprite = collection.ColorSprite;
		closeButton.interactable = true;

		ShowImpl ();
		// The sprite arrives asynchronously, so a close before the frame ends passes the previous
		// screenShotSprite to the share view.
		StartCoroutine (CreateScreenShotSpriteCoroutine (screenShotSprite => {
			this.screenShotSprite = screenShotSprite;
		}));
	}

	private IEnumerator CreateScreenShotSpriteCoroutine (System.Action<Sprite> callback)
	{
		// Waiting for the end of the frame lets the dialog just shown render before the screen is
		// captured.
		yield return new WaitForEndOfFrame ();
		callback (ShareUtility.CreateScreenShotSprite ());
	}
}
