/*
 * Hides or shows the whole GameObject by deactivating or activating it; subclasses can override
 * both methods.
 */
using UnityEngine;

public class HidingObjectAtFever : MonoBehaviour
{
	public virtual void Hide()
    {
		this.gameObject.SetActive(false);
    }

	public virtual void Show()
	{
		this.gameObject.SetActive(true);
	}
}
