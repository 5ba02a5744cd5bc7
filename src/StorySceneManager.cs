/*
 * Shows a story as a sequence of sprite pages, turned by next and previous buttons or by
 * horizontal swipes, with a turn sound on each page change. Start begins loading the
 * "term_agreement" scene in the background with activation held back. Finish or skip triggers
 * activation one second later. currentPageIndex is shared by the button handlers, the swipe
 * handler and UpdateContent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;

[RequireComponent (typeof (AudioSource))]
public class StorySceneManager : MonoBehaviour
{
    [SerializeField]
    Image image;

    [SerializeField]
    List<Sprite> sprites;

    [SerializeField]
    Text pageIndexText;

    [SerializeField]
    Button nextButton;

    [SerializeField]
    Button prevButton;

    [SerializeField]
    Button finishButton;

    [SerializeField]
    Button skipButton;

    [SerializeField]
    AudioClip turnAudio;

    [SerializeField]
    AudioClip levelUpAudio;

    bool hasClickedStartButton;
    void Start()
    {
        AnalyticsWrapper.Screen("Story", null);

        var bgmManager = FindObjectOfType<BgmManager>();
        if (bgmManager != null)
        {
            bgmManager.PlayMainAudio();
        }

        var asyncOperation = Application.LoadLevelAsync("term_agreement");
        // Loading proceeds but the scene won't switch until LoadCoroutine sets
        // allowSceneActivation.
        asyncOperation.allowSceneActivation = false;

        currentPageIndex = 0;
        UpdateContent(currentPageIndex);

        nextButton.onClick.AddListener(() =>
        {
            currentPageIndex++;
            UpdateContent(currentPageIndex);

            audio.PlayOneShot(turnAudio);
        });

        prevButton.onClick.AddListener(() =>
        {
            currentPageIndex--;
            UpdateContent(currentPageIndex);

            audio.PlayOneShot(turnAudio);
        });

        // Finish and skip take the same path and differ only in the analytics action they log.
        finishButton.OnClickAsObservable().Subscribe(_ => OnClickButtonToLoad(asyncOperation, "Finish"));
        skipButton.OnClickAsObservable().Subscribe(_ => OnClickButtonToLoad(asyncOperation, "Skip"));

        AnalyticsWrapper.LogEvent("Story", "Begin", null);
    }

    void OnClickButtonToLoad(AsyncOperation asyncOperation, string analyticsAction)
    {
        // Only the first finish or skip click counts; later clicks return here.
        if (hasClickedStartButton)
        {
            return;
        }
        hasClickedStartButton = true;

        audio.PlayOneShot(levelUpAudio);

        // All buttons are disabled so no page can change while the scene switch is pending.
        finishButton.interactable = false;
        prevButton.interactable = false;
        nextButton.interactable = false;
        skipButton.interactable = false;

        StartCoroutine(LoadCoroutine(asyncOperation));

        AnalyticsWrapper.LogEvent("Story", analyticsAction, null);
    }

    int currentPageIndex;

    void OnEnable()
    {
        // The swipe handler is attached only while this component is enabled.
        IT_Gesture.onSwipeEndE += OnSwipeEnd;
    }

    void OnDisable()
    {
        IT_Gesture.onSwipeEndE -= OnSwipeEnd;
    }

    /// <summary>
    /// Expects pageIndex within the sprite list. Hiding prev on the first page and next on the last
    /// keeps the button handlers in range.
    /// </summary>
    void UpdateContent(int pageIndex)
    {
        var isFirst = pageIndex == 0;
        prevButton.gameObject.SetActive(!isFirst);

        // On the last page next is hidden and finish is shown in its place.
        var isFinished = pageIndex == sprites.Count - 1;
        nextButton.gameObject.SetActive(!isFinished);

        finishButton.gameObject.SetActive(isFinished);

        image.sprite = sprites[pageIndex];
        // One-based display, e.g. index 0 of 5 sprites shows "1/5".
        pageIndexText.text = string.Format("{0}/{1}", pageIndex + 1, sprites.Count);
    }

    IEnumerator LoadCoroutine(AsyncOperation operation)
    {
        // Activation waits one second after the click; loading has been running since Start.
        yield return new WaitForSeconds(1f);

        operation.allowSceneActivation = true;
    }

    void OnSwipeEnd(SwipeInfo swipeInfo)
    {
        var isFirst = currentPageIndex == 0;
        var isFinished = currentPageIndex == sprites.Count - 1;
        // A right swipe wider than one sixth of the screen (180 pixels on a 1080-wide screen) goes
        // back, and a left swipe of the same size goes forward, with the same first and last page
        // limits as the buttons.
        if (!isFirst && swipeInfo.direction.x > Screen.width / 6f)
        {
            currentPageIndex--;
            UpdateContent(currentPageIndex);

            audio.PlayOneShot(turnAudio);
        }
        else if (!isFinished && swipeInfo.direction.x < -Screen.width / 6f)
        {
            currentPageIndex++;
            UpdateContent(currentPageIndex);

            audio.PlayOneShot(turnAudio);
        }
    }
}
