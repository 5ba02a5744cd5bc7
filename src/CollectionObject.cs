/*
 * Runs a collectible's object in the scene. Instantiate spawns a prefab showing the collection's
 * color sprite. While enabled, the object listens to global tap and swipe gestures. When a tap, or
 * the end point of a swipe, hits its own collider and nothing blocks it, the object marks itself
 * tapped. It then rises, arcs toward the CollectionCollector while shrinking, drops, and finally
 * hands itself to the collector's Collect. HasTapped limits this sequence to one run per object.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer), typeof(Collider2D))]
public class CollectionObject : MonoBehaviour
{
	public System.Action CollectedCallback { get; private set; }

	public int Id { get; private set; }
	public Collection Collection { get; private set; }
	public System.DateTime CraetedAt { get; private set; }
	public bool HasTapped { get; private set; }

	void OnEnable()
	{
		// Handlers are added on enable and removed on disable, so a disabled or destroyed object
		// stops reacting to gestures.
		IT_Gesture.onShortTapE += CollectIfOnPosition;
		IT_Gesture.onSwipingE += OnSwiping;
	}

	bool IsDragging()
	{
		// Searches the scene on every call; if there is no wheel control, dragging counts as
		// false.
		var cycle = FindObjectOfType<CycleDragPistion>();
		if (cycle == null) return false;
		return cycle.IsDragging;
	}
	
	void OnDisable()
	{
		IT_Gesture.onShortTapE -= CollectIfOnPosition;
		IT_Gesture.onSwipingE -= OnSwiping;
	}

	void CollectIfOnPosition(Vector2 screenPosition)
	{
		// Ignores input once tapped, while the wheel is being dragged, or while any Window reports
		// IsShown. This keeps a tap aimed at UI from collecting.
		if (HasTapped || IsDragging() || FindObjectsOfType<Window>().Any(w => w.IsShown)) return;
		var worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
		// Compares every collider at the point against this object's own. Each subscribed object
		// tests the same tap on its own, so overlapping objects can all start collecting from one
		// tap.
		var any = Physics2D.OverlapPointAll(worldPosition).Any(it => it == this.collider2D);
		if (any)
		{
			HasTapped = true;
			StartCoroutine(CollectAnimation());
		}
	}
	
	void OnSwiping(SwipeInfo swipeInfo)
	{
		// A swipe counts only at its end point, as if it were a tap there.
		CollectIfOnPosition(swipeInfo.endPoint);
	}

	IEnumerator CollectAnimation()
	{
		var seManager = FindObjectOfType<SeManager>();
		var collector = FindObjectOfType<CollectionCollector>();
		seManager.PlayCollectSound0();
		var durationUp = 0.8f;
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"position", this.transform.position + new Vector3(0f, 0.2f, 0f),
				"time", durationUp,
				"easetype", iTween.EaseType.easeOutSine
			)
		);
		yield return new WaitForSeconds(durationUp);
		
		var durationThrow = 0.5f;
		// The throw starts halfway in x between the object and the collector, and 0.2 units above
		// the collector.
		var throwStart = new Vector3(
			(this.transform.position.x + collector.transform.position.x) / 2,
			collector.transform.position.y + 0.2f,
			0
		);
		var throwGoal =
			collector.transform.position +
			new Vector3(0f, 0.2f, 0f) +
			UnityEngine.Random.Range(0f, 0.3f) * Vector3.right;
		// The goal has a random rightward offset of 0 to 0.3. If that puts it right of the start,
		// its x falls back to the collector's x. Example: start x 1.0, collector x 0.9 and offset
		// 0.2 give 1.1 > 1.0, so the goal x becomes 0.9.
		if (throwGoal.x > throwStart.x)
		{
			throwGoal = new Vector3(collector.transform.position.x, throwGoal.y, throwGoal.z);
		}
		Vector3[] path = {
			throwStart, throwGoal
		};
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"path", path,
				"time", durationThrow,
				"easetype", iTween.EaseType.easeOutSine
			)
		);
		iTween.ScaleTo(
			this.gameObject,
			iTween.Hash(
				"time", durationThrow,
				"scale", 0.2f * new Vector3 (1, 1, 1),
				"easetype", iTween.EaseType.linear
			)
		);
		yield return new WaitForSeconds(durationThrow);
		seManager.PlayCollectSound1();
		
		var durationDown = 0.2f;
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"position", collector.transform.position + UnityEngine.Random.Range(-0.04f, 0.16f) * Vector3.right,
				"time", durationDown,
				"easetype", iTween.EaseType.easeOutSine
			)
		);
		yield return new WaitForSeconds(durationDown);
		collector.Collect(this);
	}

	public static CollectionObject Instantiate(Collection collection, Vector3 position, System.Action<Collection> collectedCallback, System.DateTime createdAt)
	{
		var original = Resources.Load<CollectionObject>("Prefabs/CollectionObject");
		var instance = Instantiate(original, position, Quaternion.identity) as CollectionObject;
		instance.GetComponent<SpriteRenderer>().sprite = collection.ColorSprite;
		instance.Collection = collection;
		// Wraps the callback so CollectedCallback takes no argument and always passes the
		// collection given here.
		instance.CollectedCallback = () => {
			collectedCallback(collection);
		};
		instance.Id = collection.Id;
		instance.CraetedAt = createdAt;
		return instance;
	}
}
