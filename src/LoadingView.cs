/*
 * Runs a spinner overlay. Show activates the object and starts a coroutine that, after each frame,
 * turns imageParent forward and image backward by the same angle. Hide deactivates the object and
 * stops the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
    [SerializeField]
    private RectTransform imageParent;

    [SerializeField]
    private Image image;

    private Coroutine coroutine;

    public void Show()
    {
        gameObject.SetActive(true);
        coroutine = StartCoroutine(RotationCoroutine());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        StopCoroutine(coroutine);
    }

    private IEnumerator RotationCoroutine()
    {
        var angle = 0f;
        var time = Time.time;

        while (true)
        {
            yield return new WaitForEndOfFrame();

            var currentTime = Time.time;
            var delta = currentTime - time;
            time = currentTime;

            // The angle is 360 degrees per elapsed second. Example: 0.25 seconds between frames
            // gives 90 degrees. A gap of more than one second is capped at one full turn.
            angle = Mathf.Clamp(0 + 360 * delta, 0, 360);

            imageParent.transform.Rotate(Vector3.forward * angle);
            image.transform.Rotate(- Vector3.forward * angle);
        }
    }
}
