/*
 * Handles taps and drag hovering on one slot of the selector screen, the place an augment entry is
 * put into. Button presses are routed by the parent SelectorUI's selection_state to one of three
 * handlers. These handlers drive the selector's shared selected_object and selected_slot through
 * its select, move and deselect calls. While an entry is being dragged, pointer enter and exit
 * mark this slot as the drop target that the entry reads when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class SelectionSlotUI : MonoBehaviour 
{
    //********************* References *******************//
    protected SelectorUI selector_ui;

    //**************************************************************************************//
    //************************************** MemberVariables ************************************//
    //**************************************************************************************//
    [SerializeField]
    protected ObscuredFloat selected_scale;
    /// <summary>
    /// The entry currently parented under this slot, or null when the slot is empty. SelectorUI and
    /// SelectionUI also write this field directly when they place or remove an entry.
    /// </summary>
    public GameObject slotted_object;
    /// <summary>
    /// A locked slot ignores taps, is never marked as a drag target, and is skipped by
    /// SelectorUI.findOpenSlot.
    /// </summary>
    public ObscuredBool is_locked;

    //**************************************************************************************//
    //************************************ AllFunctions ************************************//
    //**************************************************************************************//

    /////////////////////////////////////////////////////
    //unity Functions
    public virtual void Awake()
    {
    }

    public virtual void Start() 
    {
        // This is looked up in Start, and every handler dereferences it, so no handler may run
        // before Start has run.
        selector_ui = GetComponentInParent<SelectorUI>();
    }

    public virtual void Update()
    {
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void OnCollisionEnter2D(Collision2D collision_2d)
    {
    }

    public virtual void OnTriggerEnter2D(Collider2D collider_2d)
    {
    }

    //////////////////////////////////////////////////////
    //good/important functions
    public virtual void slotSelect_Button()
    {
        if (is_locked) {
            return;
        }
        // Each state has its own handler; any other value does nothing.
        switch (selector_ui.selection_state)
        {
            case SelectorUI.SelectionState.Empty:
                emptyStateButtonPress();
                break;
            case SelectorUI.SelectionState.ObjectSelected:
                objectSelectedButtonPress();
                break;
            case SelectorUI.SelectionState.SlotSelected:
                slotSelectedButtonPress();
                break;
            default:
                break;
        }
    }
    public virtual void emptyStateButtonPress()
    {
        selector_ui.selectSlot(gameObject);
    }
    /// <summary>
    /// An entry is already chosen, so this slot is selected alongside it and the selector moves the
    /// entry in. Both selections are then cleared, which leaves the selector Empty.
    /// </summary>
    public virtual void objectSelectedButtonPress()
    {
        selector_ui.selectSlot(gameObject);
        selector_ui.moveObjectToSlot();
        selector_ui.deselectObject();
        selector_ui.deselectSlot();
    }
    public virtual void slotSelectedButtonPress()
    {
        //slot is already selected
        if (selector_ui.selected_slot == gameObject)
        {
            //remove the object
            if (slotted_object != null)
            {
                // The selector's removeObjectFromSlot clears slotted_object through selected_slot,
                // which at this point is this slot.
                selector_ui.removeObjectFromSlot(slotted_object);
            }

            selector_ui.deselectSlot();
        }

        else
        {
            selector_ui.selectSlot(gameObject);
        }
    }

    public virtual void moveObjectToSlot()
    {
    }

    /// <summary>
    /// Places the selector's selected entry into this slot, first sending any current occupant back
    /// to its list.
    /// </summary>
    public virtual void objectToSlot()
    {
        //remove object from slot (if any is in it)
        if (slotted_object != null)
        {
            removeObjectFromSlot();
        }

        //move object in selection screen
        slotted_object = selector_ui.selected_object;
        selector_ui.selected_object.transform.SetParent(transform, false);
        selector_ui.selected_object.transform.localPosition = new Vector2(0, 0);
        // With raycasts off, the placed entry no longer catches taps, so presses land on the slot
        // instead.
        slotted_object.GetComponent<CanvasGroup>().blocksRaycasts = false;

        selector_ui.deselectObject();
        selector_ui.deselectSlot();
    }
    /// <summary>
    /// Writes the selector's fields directly rather than going through selectObject or selectSlot,
    /// so selection_state is not changed here.
    /// </summary>
    public virtual void selectSlottedObject()
    {
        if (selector_ui.selected_object == null)
        {
            if (selector_ui.selected_slot == null)
            {
                // With nothing selected, this slot and its entry become the selection. The slot is
                // enlarged to selected_scale and the entry's text is shown. This path requires
                // slotted_object to be non-null.
                selector_ui.slotted_object_is_selected = true;
                selector_ui.selected_object = slotted_object;
                selector_ui.selected_slot = gameObject;
                transform.localScale = new Vector3(selected_scale, selected_scale, selected_scale);

                selector_ui.setTextFields(slotted_object.GetComponent<SelectionUI>().title, slotted_object.GetComponent<SelectionUI>().description);
            }

                else
                {
                    // Another slot was selected, so it is shrunk back first. deselectSlot also
                    // resets the text to the defaults, and no new text is set on this path.
                    selector_ui.deselectSlot();
                    selector_ui.selected_slot = gameObject;
                    selector_ui.slotted_object_is_selected = true;
                    selector_ui.selected_object = slotted_object;
                    transform.localScale = new Vector3(selected_scale, selected_scale, selected_scale);
                }
        }

        //an object is selected
        else 
        {
            //swap the two object slots
            if (selector_ui.selected_slot == null) 
            {
                    // The occupant goes back to its list and slotted_object is cleared before
                    // objectToSlot runs, so objectToSlot skips its own removal step.
                    slotted_object.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    slotted_object.GetComponent<SelectionUI>().returnToParent();
                    slotted_object = null;

                    objectToSlot();
            }

            else  
            {
                // Both an entry and a slot were already selected, so this tap clears both.
                selector_ui.deselectObject();
                selector_ui.deselectSlot();
            }
        }

    }

    public void OnPointerEnter()
    {
        // Only while a drag is running does hovering change the selection.
        if (!is_locked && selector_ui.object_is_being_dragged)
        {
            selector_ui.object_hovering_slot = true;
            selector_ui.selected_slot = gameObject;
        }
    }

    public void OnPointerExit()
    {
        // Unlike enter, this does not check is_locked; it clears the drop target whenever a drag
        // is running.
        if (selector_ui.object_is_being_dragged)
        {
            selector_ui.object_hovering_slot = false;
            selector_ui.selected_slot = null;
        }
    }

    /// <summary>
    /// Requires slotted_object to be non-null. The entry is made tappable again and reparented to
    /// its list, and then both selections are cleared.
    /// </summary>
    public virtual void removeObjectFromSlot()
    {
        slotted_object.GetComponent<CanvasGroup>().blocksRaycasts = true;
        slotted_object.GetComponent<SelectionUI>().returnToParent();
        slotted_object = null;

        selector_ui.deselectSlot();
        selector_ui.deselectObject();
    }
}
