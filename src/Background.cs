/*
 * Switches between two serialized background objects so that only one is active, starting on the
 * normal one.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    [SerializeField] private GameObject normalBackground;
    [SerializeField] private GameObject feverBackground;

    private void Awake()
    {
        // Without this call, both objects keep their scene state until one of the Show methods
        // runs.
        ShowNormalBackground();
    }

    public void ShowFeverBackground()
    {
        feverBackground.gameObject.SetActive(true);
        normalBackground.gameObject.SetActive(false);
    }

    public void ShowNormalBackground()
    {
        feverBackground.gameObject.SetActive(false);
        normalBackground.gameObject.SetActive(true);
    }
}
