/*
 * Moves a UI object with the first touch position while it is dragged. Begin-drag records the
 * starting touch and object positions. Each drag step moves the object, and end-drag clears the
 * shared dragged-item reference and the per-drag flags. Subclasses read the protected fields to
 * decide drops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class DragHandlerUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static GameObject item_being_dragged;
    protected ObscuredVector3 start_position;
    protected ObscuredVector3 initial_touch_position;
    protected Transform start_parent;

    protected ObscuredFloat original_scrollbar_value = 0f;
    protected ObscuredBool has_begun_dragging = false;
    protected ObscuredBool drag_hack_boolean = false;
    protected ObscuredBool drag_disabled = false;

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        initial_touch_position = MobileInput.getTouchPosition(0);
        start_position = transform.position;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector3 t_input_position = MobileInput.getTouchPosition(0);
        // Only when has_begun_dragging is set does the object publish itself as item_being_dragged
        // and stop blocking raycasts. The flag is then cleared, so this happens once per drag.
        if (has_begun_dragging)
        {
            item_being_dragged = gameObject;
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            has_begun_dragging = false;
        }
        // Keeping the object's own z means only x and y follow the touch.
        t_input_position.z = transform.position.z;
        transform.position = t_input_position;
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        item_being_dragged = null;
        has_begun_dragging = false;
        drag_hack_boolean = false;//Flip this back since it can get stuck on
        drag_disabled = false;
        original_scrollbar_value = 0f;
    }
}
