/*
 * Opens a view whose close button runs only the latest given callback. Nothing here hides the view
 * when it is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialAppView : MonoBehaviour
{
	[SerializeField] Button closeButton;

	public void Show(UnityEngine.Events.UnityAction callback)
	{
		closeButton.onClick.RemoveAllListeners();
		closeButton.onClick.AddListener(callback);

		this.gameObject.SetActive(true);
	}
}
