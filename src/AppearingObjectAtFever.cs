/*
 * Toggles its own game object's active state; both methods are overridable.
 */
using UnityEngine;

public class AppearingObjectAtFever : MonoBehaviour
{
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
}
