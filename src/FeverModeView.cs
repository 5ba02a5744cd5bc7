/*
 * A window for starting fever mode, which spends one stored count, or for earning an extra count
 * by watching a Unity Ads video. SetView picks one of three states. It shows the ad button when no
 * counts remain and an ad is allowed and ready, and the remaining count when counts exist.
 * Otherwise it shows how many more spins earn the next count. A finished ad adds a count, records
 * the time and redraws the view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class FeverModeView : Window
{
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Button feverModeButton;
	[SerializeField]
	private Button unityAdsButton;
	[SerializeField]
	private Image feverModeButtonDisableCover;
	[SerializeField]
	private Text conutToRetriveText;
	[SerializeField]
	private Text remainingCountText;

	public UnityEvent OnClickFeverButton;

	private Player player;

	private void Awake ()
	{
		closeButton.onClick.AddListener (
			() => {
				HideImpl ();
			}
		);

		feverModeButton.onClick.AddListener (
			() => {
				// The count is spent before the window hides and before the OnClickFeverButton
				// listeners run.
				player.DecrementFeverModeCount ();
				HideImpl ();
				OnClickFeverButton.Invoke ();
			}
		);

		unityAdsButton.onClick.AddListener (
			() => {
				// Does nothing if no ad is ready at click time.
				if (!Advertisement.isReady ()) {
					return;
				}

				var options = new ShowOptions { 
					pause = true,
					resultCallback = AdCallback,
				};

				Advertisement.Show (null, options);
			}
		);
	}

	public void Show (Player player)
	{
		SetView (player);
		ShowImpl ();
	}

	private void SetView (Player player)
	{
		this.player = player;
		var isAbleToPlayFeverMode = player.FerverModeCountPropety.Value > 0;
		// Whether an ad is offered depends on the player's last ad reward time as well as on ad
		// support and readiness.
		var adsAvailable = player.IsAbleAdditionalFeverMode (System.DateTime.Now) && Advertisement.isSupported && Advertisement.isReady ();
		feverModeButton.interactable = isAbleToPlayFeverMode;
		feverModeButtonDisableCover.gameObject.SetActive (!isAbleToPlayFeverMode);

		var isDisplayingAd = isAbleToPlayFeverMode ? false : adsAvailable;
		if (isDisplayingAd) {
			unityAdsButton.gameObject.SetActive (true);
			conutToRetriveText.gameObject.SetActive (false);
			remainingCountText.transform.parent.gameObject.SetActive (false);
		} else if (player.FerverModeCountPropety.Value > 0) {
			unityAdsButton.gameObject.SetActive (false);
			conutToRetriveText.gameObject.SetActive (false);
			remainingCountText.transform.parent.gameObject.SetActive (true);
			remainingCountText.text = player.FerverModeCountPropety.Value.ToString ();
		} else {
			unityAdsButton.gameObject.SetActive (false);
			conutToRetriveText.gameObject.SetActive (true);
			remainingCountText.transform.parent.gameObject.SetActive (false);
			conutToRetriveText.text = string.Format ("あと{0}回転で\nフィーバーモードゲットできるよ！", player.CountToNextFeverMode);
		}
	}

	private void AdCallback (ShowResult showResult)
	{
		// Only a fully watched ad grants a count; other results change nothing.
		if (showResult == ShowResult.Finished) {
			player.IncrementFeverModeCount ();
			player.SaveLastFeverAdditionalDateTime (System.DateTime.Now);
			SetView (player);
			FindObjectOfType<SeManager> ().PlayLevelUpSound ();
			AnalyticsWrapper.LogEvent ("Main", "AddFeverFromAd", player);
		}
	}
}
