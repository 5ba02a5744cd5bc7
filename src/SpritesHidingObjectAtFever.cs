/*
 * Hides and shows by switching the SpriteRenderers on this object and its active children, keeping
 * the GameObject active so its scripts keep running.
 */
using UnityEngine;

public class SpritesHidingObjectAtFever : HidingObjectAtFever
{
    public override void Hide()
    {
        var sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (var sprite in sprites) {
			sprite.enabled = false;
		}
    }

	public override void Show()
    {
        var sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (var sprite in sprites) {
			sprite.enabled = true;
		}
    }
}
