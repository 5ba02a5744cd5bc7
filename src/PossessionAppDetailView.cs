/*
 * Shows a detail panel for one app with its icon, name, set count and tags. Show stores a
 * callback, and the buttons wired in Awake use it: the decision button hides the panel and then
 * runs the callback from the latest Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PossessionAppDetailView:MonoBehaviour
{
    [SerializeField]
    private Image iconImage;

	[SerializeField]
	private Text appNameText;

	[SerializeField]
	private Text setCountText;

	[SerializeField]
	private Button decisionButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private TagViewGroup tagViewGroup;

	[SerializeField]
	private Text setLabel;

	private Action callback;

	void Awake()
	{
		closeButton.onClick.AddListener(() => 
		{
			Hide();
		});

		decisionButton.onClick.AddListener(() => 
		{
			Hide();
			// callback stays null until Show has run at least once.
			callback();
		});
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show(AppData appData,int setCount,GooglePlayAppInfo googlePlayAppInfo,Action callback)
	{
		gameObject.SetActive(true);
		this.callback=callback;

		iconImage.sprite = appData.Icon;
		appNameText.text = appData.ApplicationName;
		setCountText.text = setCount + "回";
		// Without Google Play info, the tags are built from the app data alone.
		if (googlePlayAppInfo == null)
		{
			tagViewGroup.Set(appData);
		}
		else
		{
			tagViewGroup.Set(appData, googlePlayAppInfo);
		}
	}


}
