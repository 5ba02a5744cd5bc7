/*
 * Slide-in panel that offers an ad. Show stores a callback and plays the slide-in animation. The
 * play button shows an ad with the default placement, and the ad's result hides the panel.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[RequireComponent (typeof(Animator))]
public class SlideDownAd : MonoBehaviour
{
    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Image charaterImage;

    private Action callback;

    private void Awake ()
    {
        playButton.onClick.AddListener (OnClickPlayButton);
        closeButton.onClick.AddListener (Hide);
    }

    private void OnClickPlayButton ()
    {
        var options = new ShowOptions {
            pause = true,
            resultCallback = AdCallback
        };

        // nullだとデフォルトプレースメントで広告が再生される
        Advertisement.Show (null, options);
    }

    public void Show (Action callback)
    {
        this.callback = callback;
        GetComponent<Animator> ().Play ("PlayForward");
    }

    private void Hide ()
    {
        GetComponent<Animator> ().Play ("PlayBackward");
    }

    private void AdCallback (ShowResult showResult)
    {
        Hide ();

        // Only a finished ad runs the callback; skipped or failed results just hide the panel. The
        // callback stays stored until the next Show.
        if (showResult == ShowResult.Finished && callback != null) {
            callback.Invoke ();
        }
    }
}
