/*
 * Relays pointer move, click and exit events from the object it sits on, the ring's hit area, to a
 * CircleSlots; events are dropped when no target is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEventForwarder: MonoBehaviour, IPointerMoveHandler, IPointerClickHandler, IPointerExitHandler
{
    public CircleSlots target;

    public void OnPointerMove(PointerEventData eventData)
    {
        target?.OnPointerMove(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        target?.OnPointerClick(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        target?.OnPointerExit(eventData);
    }
}
