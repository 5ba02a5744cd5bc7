/*
 * Turns dragging a handle around a center point into a crank. The handle is held on a circle of
 * fixed radius, and the arm image rotates to the handle's angle. A forward turn fires
 * OnCycledObsrvable when the angle ratio wraps from above 0.8 to below 0.2. A wrap in the other
 * direction marks the crank as reversing, which freezes the mouth motion and cancels the next
 * forward wrap. IsDragging also scales the handle, and collectible objects read it to ignore taps.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class CycleDragPistion : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
	[SerializeField]
	private DragTarget target;
	
	[SerializeField]
	private RectTransform center;

	[SerializeField]
	private Image arm,
	   mouth;
	
	private bool isDragging = false;

	private RectTransform targetRectTransform;
	private Vector3 originalScale;
	private float prevCircleRatio = 0;
	private bool isReversing = false;
	private float radious;
	private Quaternion rotate;

	private Subject<Unit> subject = new Subject<Unit>();

	
	void Start()
	{
		targetRectTransform = target.GetComponent<RectTransform>();
		// The radius and reference rotation come from the handle's starting offset, so ratio 0 is
		// the handle's starting direction.
		var distance = targetRectTransform.position - center.transform.position;
		radious = distance.magnitude;
		originalScale = transform.localScale;
		rotate = Quaternion.FromToRotation(distance.normalized, Vector3.right);
		// Runs after originalScale is read, because the setter scales the handle from that value.
		this.IsDragging = false;
	}

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		var position = Camera.main.ScreenToWorldPoint(eventData.position);
		// A drag begins only if the pointer falls inside the handle's rect.
		if (targetRectTransform.rect.Contains(targetRectTransform.InverseTransformPoint(position)))
		{
			this.IsDragging = true;
			target.transform.position = position;
		}
	}

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{		
		this.IsDragging = false;
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		if (!IsDragging)
		{
			return;
		}

		targetRectTransform.position = CalculatePositionOnCircle(eventData.position);
		var circleRatio = CalculateCicleRatio(targetRectTransform.position);
		arm.transform.localRotation = Quaternion.Euler(0, 0, -360.0f * circleRatio);

		bool isObsrverd = false;
	 	if (prevCircleRatio < 0.2f&& circleRatio > 0.8f)
		{
			isReversing = true;
		}
		else if (prevCircleRatio > 0.8f && circleRatio < 0.2f)
		{
			// A forward wrap that ends a reverse only clears the reverse state and does not fire.
			// Turning back past the start and then forward again therefore produces no cycle.
			if (isReversing)
			{
				isObsrverd = true;
			}
			isReversing = false;
		}

		if (!isReversing)
		{	
			mouth.transform.localPosition = 0.1f * circleRatio * Vector3.down;
			if (!isObsrverd && prevCircleRatio > 0.8f && circleRatio < 0.2f)
			{
				subject.OnNext(Unit.Default);
			}
		}
		prevCircleRatio = circleRatio;
	}
	
	public bool IsDragging
	{
		get
		{
			return this.isDragging;
		}
		set
		{
			this.isDragging = value;
			// The handle's scale comes from this object's own scale read in Start: 1.3× that scale
			// while dragging, 1× otherwise.
			target.transform.localScale = (isDragging ? 1.3f : 1.0f) * originalScale;
		}
	}

	public IObservable<Unit> OnCycledObsrvable
	{
		get
		{
			return subject.AsObservable();
		}
	}

    /// <summary>
    /// DragTarget calls this after forwarding the begin-drag event. It starts dragging without the
    /// rect check.
    /// </summary>
    public void OnDragedTarget(PointerEventData eventData)
    {
		this.IsDragging = true;
		target.transform.position = Camera.main.ScreenToWorldPoint(eventData.position);
    }

	private float CalculateCicleRatio(Vector3 position)
	{
		var worldVector = (Vector2)(rotate * (position - center.position));
		var deg = Mathf.Atan2(worldVector.y, worldVector.x) / Mathf.PI;
		// The ratio grows clockwise from the starting direction, within 0 to 1. A quarter turn
		// clockwise gives deg -0.5, so 1 - (1 - 0.25) = 0.25. A quarter turn counterclockwise
		// gives deg 0.5, so 1 - 0.25 = 0.75.
		return 1.0f - (deg > 0.0f ? deg / 2 : 1.0f + (deg / 2));
	}

	private Vector2 CalculatePositionOnCircle(Vector2 position)
	{
		position = Camera.main.ScreenToWorldPoint(position);
		var centerPosition = (Vector2)center.position;
		// Projects the pointer onto the circle; a pointer exactly at the center normalizes to zero
		// and puts the handle on the center.
		return radious * (position - centerPosition).normalized + centerPosition;
	}
}
