/*
 * A detail panel showing an app's icon, its name and a count; it hides by deactivating its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentAppDetailView : MonoBehaviour
{
	[SerializeField]
	private Image iconImage;
	[SerializeField]
	private Text appNameText;
	[SerializeField]
	private Text setCountText;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private TagViewGroup tagViewGroup;

	private void Awake ()
	{
		closeButton.onClick.AddListener (
			() => {
				Hide ();
			}
		);
	}

	public void Hide ()
	{
		gameObject.SetActive (false);
	}

	public void Show (AppData appData, GooglePlayAppInfo googlePlayAppInfo, int setCount)
	{
		gameObject.SetActive (true);
		iconImage.sprite = appData.Icon;
		appNameText.text = appData.ApplicationName;
		setCountText.text = string.Format ("{0}回", setCount);
		// Without Google Play info, the tag group is filled from the app data alone.
		if (googlePlayAppInfo == null) {
			tagViewGroup.Set (appData);
		} else {
			tagViewGroup.Set (appData, googlePlayAppInfo);
		}
	}
}
