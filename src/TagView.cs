/*
 * Shows one tag's name in a text label. Set activates the view and Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TagView : MonoBehaviour
{
	[SerializeField] Text text;

	public void Set(Tag tag)
	{
		gameObject.SetActive(true);
		this.text.text = tag.Name;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
