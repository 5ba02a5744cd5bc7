/*
 * Forwards begin-drag, drag and end-drag events on this object to the CycleDragPistion's object
 * through ExecuteEvents, so dragging here drives the crank.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragTarget : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {

	[SerializeField]
	private CycleDragPistion target;

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		ExecuteEvents.EventFunction<IEndDragHandler> handler = delegate(IEndDragHandler eventHandler, BaseEventData data) {
			eventHandler.OnEndDrag(data as PointerEventData);
		};
		
		ExecuteEvents.Execute<IEndDragHandler>(target.gameObject, eventData, handler);
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		ExecuteEvents.EventFunction<IDragHandler> handler = delegate(IDragHandler eventHandler, BaseEventData data) {
			eventHandler.OnDrag(data as PointerEventData);
		};
		
		ExecuteEvents.Execute<IDragHandler>(target.gameObject, eventData, handler);
	}

    public void OnBeginDrag(PointerEventData eventData)
    {
		ExecuteEvents.EventFunction<IBeginDragHandler> handler = delegate(IBeginDragHandler beginDragHandler, BaseEventData data){
			beginDragHandler.OnBeginDrag(data as PointerEventData);
		};
		
		ExecuteEvents.Execute<IBeginDragHandler>(target.gameObject, eventData, handler);
		// Runs after the forwarded begin-drag handler, so dragging switches on and the handle
		// moves even if that handler's rect check failed.
		target.OnDragedTarget(eventData);
    }
}
