/*
 * Pop-up that shows a message with a "Show" animation. It can swap to a new message by playing
 * "Hide", waiting, then showing again. Callers attach their own handlers to the finish and
 * non-finish buttons.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;


public class TutorialPopUp : MonoBehaviour
{
    [SerializeField]
    private Animator contentsAnimator;

    [SerializeField]
    private Button finishButton;

    [SerializeField]
    private Button nonFinishButton;

    [SerializeField]
    private Text messageText;

    public void AddFinishButtonClickListener (UnityEngine.Events.UnityAction clickListener)
    {
        finishButton.onClick.AddListener (clickListener);
    }

    public void AddNonFinishButtonClickListener (UnityEngine.Events.UnityAction clickListener)
    {
        nonFinishButton.onClick.AddListener (clickListener);
    }

    public void Show (string message)
    {
        gameObject.SetActive (true);
        messageText.text = message;
        contentsAnimator.Play ("Show");
    }

    /// <summary>
    /// This runs as a coroutine on this object, so the object must be active. The old text stays
    /// during the 0.8 s hide and is replaced once "Show" starts.
    /// </summary>
    public void HideAndReShow (string message)
    {
        StartCoroutine (HideAndReShowCoroutine (message));
    }

    private IEnumerator HideAndReShowCoroutine (string message)
    {
        contentsAnimator.Play ("Hide");
        yield return new WaitForSeconds (0.8f);
        contentsAnimator.Play ("Show");
        messageText.text = message;
    }
}
