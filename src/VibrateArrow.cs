using UnityEngine;
using System.Collections;

/// <summary>
/// An arrow that points at something by moving back and forth.
/// </summary>
public class VibrateArrow : MonoBehaviour
{
    [SerializeField]
    private Vector3 amplitude = new Vector3(0f, 0.1f, 0f);

    public Coroutine StartAnimation()
    {
        return StartCoroutine(VibrateAnimationCoroutine());
    }

    /// <summary>
    /// Loops forever, out by the amplitude in 0.3 s and back in 0.3 s, as AppIndicator loops its
    /// pulse.
    /// </summary>
    IEnumerator VibrateAnimationCoroutine()
    {
        var basePosition = transform.position;
        while (true)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", basePosition + amplitude, "time", 0.3f));
            yield return new WaitForSeconds(0.3f);
            iTween.MoveTo(gameObject, iTween.Hash("position", basePosition, "time", 0.3f));
            yield return new WaitForSeconds(0.3f);
        }
    }
}
