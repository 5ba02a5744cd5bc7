/*
 * Paged story viewer that shows one sprite from openingSprites at a time, with next and previous
 * buttons, a page counter and horizontal swipes. Every page change runs the same steps: move
 * currentPageIndex, swap the sprite, update which buttons are visible, rewrite the counter and
 * play the turn sound. Show resets to the first page and subscribes to the swipe event.
 */
using UnityEngine;

using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class StoryDisplayView : Window {

    [SerializeField]
    private Image content;

    [SerializeField]
    private List<Sprite> openingSprites;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Button prevButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private AudioClip turnAudio;

    [SerializeField]
    private Text pageCountText;

    private int currentPageIndex;

    private void Awake ()
    {
        currentPageIndex = 0;
        // An empty openingSprites list makes ElementAt(0) throw here.
        SetSprite (currentPageIndex);
        UpdateButtons (currentPageIndex);
        UpdatePageIndexText (currentPageIndex);

        nextButton.onClick.AddListener (delegate {
            // There is no bounds check here; the index stays in range because UpdateButtons hides
            // next on the last page and previous on the first.
            currentPageIndex++;
            SetSprite (currentPageIndex);
            UpdateButtons (currentPageIndex);
            UpdatePageIndexText (currentPageIndex);

            // The sound plays through the AudioSource component on this GameObject.
            audio.PlayOneShot (turnAudio);
        });

        prevButton.onClick.AddListener (delegate {
            currentPageIndex--;
            SetSprite (currentPageIndex);
            UpdateButtons (currentPageIndex);
            UpdatePageIndexText (currentPageIndex);

            audio.PlayOneShot (turnAudio);
        });

        // The swipe handler is removed on close and on destroy.
        closeButton.onClick.AddListener (delegate {
            IT_Gesture.onSwipeEndE -= OnSwipeEnd;
            HideImpl ();
        });
    }

    public void Show ()
    {
        currentPageIndex = 0;
        SetSprite (currentPageIndex);
        UpdateButtons (currentPageIndex);
        UpdatePageIndexText (currentPageIndex);

        // Removed first, so calling Show twice without closing subscribes once.
        IT_Gesture.onSwipeEndE -= OnSwipeEnd;
        IT_Gesture.onSwipeEndE += OnSwipeEnd;

        ShowImpl ();
    }

    private void OnDestroy ()
    {
        IT_Gesture.onSwipeEndE -= OnSwipeEnd;
    }

    private void UpdateButtons (int pageIndex)
    {
        bool isFirstPage = pageIndex == 0;
        prevButton.gameObject.SetActive (!isFirstPage);

        // With a single page both checks are true, so both buttons are hidden.
        bool isLastPage = pageIndex == PageCount () - 1;
        nextButton.gameObject.SetActive (!isLastPage);
    }

    private void UpdatePageIndexText (int pageIndex)
    {
        pageCountText.gameObject.SetActive (true);
        // The count is one-based: index 2 of 5 sprites gives "3 / 5".
        pageCountText.text = string.Format ("{0} / {1}", pageIndex + 1, PageCount ());
    }

    private void SetSprite (int index)
    {
        content.sprite = openingSprites.ElementAt (index);
    }

    private int PageCount ()
    {
        return openingSprites.Count;
    }

    private void OnSwipeEnd (SwipeInfo swipeInfo)
    {
        bool isFirstPage = currentPageIndex == 0;
        bool isLastPage = currentPageIndex == PageCount () - 1;
        // The threshold is a sixth of the screen width, 180 px on a screen 1080 wide. A rightward
        // swipe past it goes back and a leftward one goes forward, each blocked at the matching
        // end. Both cannot hold at once.
        bool inversedBackSlide = !isFirstPage && swipeInfo.direction.x > Screen.width / 6f;
        bool inversedForwardSlide = !isLastPage && swipeInfo.direction.x < -Screen.width / 6f;

        if (inversedBackSlide) {
            currentPageIndex--;
            SetSprite (currentPageIndex);
            UpdateButtons (currentPageIndex);
            UpdatePageIndexText (currentPageIndex);
            audio.PlayOneShot (turnAudio);
            return;
        }
        if (inversedForwardSlide) {
            currentPageIndex++;
            SetSprite (currentPageIndex);
            UpdateButtons (currentPageIndex);
            UpdatePageIndexText (currentPageIndex);
            audio.PlayOneShot (turnAudio);
            return;
        }
    }

}
