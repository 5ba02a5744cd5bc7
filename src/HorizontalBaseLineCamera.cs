/*
 * Resizes an orthographic camera at Awake so the visible width matches the reference aspect, and
 * raises the camera so its bottom edge stays in place.
 */
using UnityEngine;

public class HorizontalBaseLineCamera : MonoBehaviour
{
    [SerializeField]
    private float originalAspectRatio = 1.6f;

    private void Awake ()
    {
        float originalOrthographicSize = camera.orthographicSize;
        Vector3 originalPosition = transform.position;

        // The aspect is height over width: 1920x1080 gives 1.78, so the scale is 1.78 / 1.6 = 1.11
        // and a size of 5 becomes 5.56.
        float actualAspectRatio = (float)Screen.height / Screen.width;
        float magnification = (actualAspectRatio / originalAspectRatio);
        float newOrthographicSize = magnification * originalOrthographicSize;
        camera.orthographicSize = newOrthographicSize;
        camera.transform.position = originalPosition + (newOrthographicSize - originalOrthographicSize) * Vector3.up;
    }
}
