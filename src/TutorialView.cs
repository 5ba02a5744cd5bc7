/*
 * Two-page tutorial window. Page one is image1 to image3 with the next button; page two is image4
 * with the previous button; the finish button appears only on page two. Show opens page one at
 * once. ShowWithAnimation reveals page one's images one by one with a sound, then adds one-shot
 * listeners that play a level-up sound on the first next and finish clicks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialView : Window
{
    [SerializeField]
    private Image image1;

    [SerializeField]
    private Image image2;

    [SerializeField]
    private Image image3;

    [SerializeField]
    private Image image4;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Button prevButton;

    [SerializeField]
    private Button finishButton;

    /// <summary>
    /// Both pages start hidden, so nothing shows before Show or ShowWithAnimation chooses what to
    /// reveal.
    /// </summary>
    private void Awake () {
        ChangeFirstPageContentsVisibility (false);
        ChangeSecondPageContentsVisibility (false);

        finishButton.onClick.AddListener (delegate {
            ChangeFirstPageContentsVisibility (false);
            ChangeSecondPageContentsVisibility (false);
            HideImpl ();
        });

        prevButton.onClick.AddListener (delegate {
            ChangeSecondPageContentsVisibility (false);
            ChangeFirstPageContentsVisibility (true);
            finishButton.gameObject.SetActive (false);
        });

        nextButton.onClick.AddListener (delegate {
            ChangeSecondPageContentsVisibility (true);
            ChangeFirstPageContentsVisibility (false);
            finishButton.gameObject.SetActive (true);
        });
    }

    public void Show ()
    {
        ShowImpl ();
        finishButton.gameObject.SetActive (false);
        ChangeFirstPageContentsVisibility (true);
    }

    /// <summary>
    /// This does not hide the images first; it relies on Awake or the finish button having hidden
    /// them.
    /// </summary>
    public void ShowWithAnimation ()
    {
        ShowImpl ();
        StartCoroutine (ShowWithAnimationCoroutine ());
    }

    private void ChangeFirstPageContentsVisibility (bool isVisbile)
    {
        image1.gameObject.SetActive (isVisbile);
        image2.gameObject.SetActive (isVisbile);
        image3.gameObject.SetActive (isVisbile);
        nextButton.gameObject.SetActive (isVisbile);
    }

    private void ChangeSecondPageContentsVisibility (bool isVisbile)
    {
        image4.gameObject.SetActive (isVisbile);
        prevButton.gameObject.SetActive (isVisbile);
    }

    private IEnumerator ShowWithAnimationCoroutine (float initialDelaySeconds = 0.3f, float durationSeconds = 1f)
    {
        // Next stays hidden until all three images are out: with the defaults, 0.3 s + 3 × 1 s =
        // 3.3 s.
        finishButton.gameObject.SetActive (false);
        nextButton.gameObject.SetActive (false);

        yield return new WaitForSeconds (initialDelaySeconds);
        image1.gameObject.SetActive (true);
        FindObjectOfType<SeManager> ().PlayCollectSound0 ();
        yield return new WaitForSeconds (durationSeconds);

        image2.gameObject.SetActive (true);
        FindObjectOfType<SeManager> ().PlayCollectSound0 ();
        yield return new WaitForSeconds (durationSeconds);

        image3.gameObject.SetActive (true);
        FindObjectOfType<SeManager> ().PlayCollectSound0 ();
        yield return new WaitForSeconds (durationSeconds);

        nextButton.gameObject.SetActive (true);
        // The variable is set to null first so the delegate can refer to itself and remove its own
        // listener after one click. It is added after the Awake listener, so it runs after that
        // listener has switched pages. If ShowWithAnimation runs again before these fire, another
        // pair is added.
        UnityEngine.Events.UnityAction oneShotNextButtonAction = null;
        oneShotNextButtonAction = delegate {
            finishButton.gameObject.SetActive (true);
            FindObjectOfType<SeManager> ().PlayLevelUpSound ();
            nextButton.onClick.RemoveListener (oneShotNextButtonAction);
        };

        nextButton.onClick.AddListener (oneShotNextButtonAction);

        UnityEngine.Events.UnityAction oneShotCloseButtonAction = null;
        oneShotCloseButtonAction = delegate {
			FindObjectOfType<SeManager> ().PlayLevelUpSound ();
			finishButton.onClick.RemoveListener (oneShotCloseButtonAction);
        };

        finishButton.onClick.AddListener (oneShotCloseButtonAction);
    }
}
