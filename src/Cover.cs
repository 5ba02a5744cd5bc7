/*
 * Tints the attached SpriteRenderer and remembers its color at Awake so it can be restored
 * directly or after a timed delay.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(SpriteRenderer))]
public class Cover : MonoBehaviour
{
	private Color originalColor;

	private void Awake ()
	{
		originalColor = GetComponent <SpriteRenderer> ().color;
	}

	public void SetOriginalColor ()
	{
		GetComponent <SpriteRenderer> ().color = originalColor;
	}

	public void SetColor (Color color)
	{
		GetComponent <SpriteRenderer> ().color = color;
	}

	public void SetColorImmediately (Color color, float duration)
	{
		StartCoroutine (SetColorCoroutine (color, duration));
	}

	/// <summary>
	/// The color applies at once and returns to the Awake color after duration seconds; overlapping
	/// calls each revert when their own wait ends.
	/// </summary>
	private IEnumerator SetColorCoroutine (Color color, float duration)
	{
		var spriteRenderer = GetComponent <SpriteRenderer> ();
		spriteRenderer.color = color;
		yield return new WaitForSeconds (duration);
		spriteRenderer.color = originalColor;
	}
}
