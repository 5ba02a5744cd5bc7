/*
 * Shows groups of sand images for levels 2 to 4, and plays the Animator state named "Play" after
 * an optional delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Sand : MonoBehaviour {

	[SerializeField]
	private List<Image> level2Images;
	[SerializeField]
	private List<Image> level3Images;
	[SerializeField]
	private List<Image> level4Images;

	public void PlayAnimation(float delay = 0)
	{
		StartCoroutine(PlayAnimationCoroutine(delay));
	}

	private IEnumerator PlayAnimationCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		this.GetComponent<Animator>().Play("Play");
	}

	public void SetLevel(int level)
	{
		var dictinary = new Dictionary<int,List<Image>>
		{
			{ 2, level2Images },
			{ 3, level3Images }, 
			{ 4, level4Images }
		};
		foreach (var pair in dictinary)
		{
			var i = pair.Key;
			var images = pair.Value;
			// Shows each group at or below the given level and hides the higher ones. Level 3
			// shows the level 2 and 3 images and hides level 4; level 1 hides them all.
			var enabled = i <= level;
			foreach (var image in images)
			{
				image.gameObject.SetActive(enabled);
			}
		}

	}
}
