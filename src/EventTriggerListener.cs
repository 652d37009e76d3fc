/*
 * Turns EventSystem click, press and drag callbacks into plain delegates that each receive the
 * owning GameObject, so handlers can be wired in code. Each callback does nothing while its
 * delegate is null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : EventTrigger {
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onDrag;

    /// <summary>
    /// Reuses an existing listener, so repeated calls share one component and assigning onClick
    /// replaces any handler set earlier.
    /// </summary>
    static public EventTriggerListener Get(GameObject go) {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData) {
        if (onClick!=null)
        {
            onClick(gameObject);
        }
    }

    public override void OnPointerDown(PointerEventData eventData) {
        if (onDown!=null)
        {
            onDown(gameObject);
        }
    }

    public override void OnDrag(PointerEventData eventData) {
        if (onDrag != null)
        {
            onDrag(gameObject);
        }
    }
}
