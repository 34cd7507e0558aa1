/*
 * Holds the central state of the augment selection screen: which list entry and which slot are
 * chosen, and the title and description shown for them. SelectionUI entries and SelectionSlotUI
 * slots read selection_state to pick a handler, then call the select, move and deselect methods
 * here. Selecting enlarges the chosen transform to selected_scale, deselecting resets it to 1, and
 * each deselect restores the default text. When a stack holds more than one, a new single entry is
 * instantiated for the slot and the list entry's count drops by one.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SelectorUI :  MonoBehaviour 
{
    /// <summary>
    /// Only these three states are set; any other value falls to the handlers' empty default cases.
    /// </summary>
    public enum SelectionState { Empty = 0, ObjectSelected=200, SlotSelected=400};
    protected NonStaticUIManager ui_manager;

    //**************************************************************************************//
    //************************************** MemberVariables ************************************//
    //**************************************************************************************//
    [HideInInspector]
    public SelectionState selection_state;
    /// <summary>
    /// Filled in Start from the child slots; findOpenSlot queries the children again rather than
    /// reading this array.
    /// </summary>
    public SelectionSlotUI[] selection_slots;
    [SerializeField]
    protected ObscuredString default_title;
    [SerializeField]
    protected ObscuredString default_description;
    [SerializeField]
    protected Text object_title_text;
    [SerializeField]
    protected Text object_description_text;
    public ObscuredFloat selected_scale = 1.2f;
    public Color current_object_color;
    public Color selected_color;
    public GameObject locked_slot_prefab;
    [HideInInspector]
    public GameObject selected_object;
    [HideInInspector]
    public GameObject selected_slot;
    /// <summary>
    /// Receives the pointer drag when an entry is swiped sideways in SelectionUI.OnDrag.
    /// </summary>
    public GameObject THE_OBJECT;
    /// <summary>
    /// Set while a dragged entry is over an unlocked slot; read and cleared in
    /// SelectionUI.OnEndDrag.
    /// </summary>
    public ObscuredBool object_hovering_slot;
    public ObscuredBool object_is_being_dragged;
    /// <summary>
    /// True when the selection came from tapping a filled slot, so the next click on the return
    /// area sends that entry back to the list.
    /// </summary>
    public ObscuredBool slotted_object_is_selected = false;


    //**************************************************************************************//
    //************************************ AllFunctions ************************************//
    //**************************************************************************************//

    /////////////////////////////////////////////////////
    //unity Functions
    public virtual void Awake()
    {
        selection_state = SelectionState.Empty;
    }

    public virtual void Start() 
    {
        ui_manager = GetComponentInParent<NonStaticUIManager>();
        selection_slots = GetComponentsInChildren<SelectionSlotUI>();
        if (Localizer.current_language_name == "Russian") {
            default_title = "Выберите примочку снизу и перетащите в верхний слот";
        }
        setTextFields(default_title, default_description);
        slotted_object_is_selected = false;
    }

    ///////////////////////////////////////////////////////
    //good/important functions
    public virtual void selectObject(GameObject the_selection_object)
    {
        // Any previous entry is shrunk first. selected_slot is left as it is, so a slot chosen
        // earlier is still the target of the next move.
        deselectObject();
        selection_state = SelectionState.ObjectSelected;
        selected_object = the_selection_object;

        selected_object.transform.localScale = new Vector3(selected_scale, selected_scale, selected_scale);

        SelectionUI this_selection_ui = selected_object.GetComponent<SelectionUI>();
        setTextFields(this_selection_ui.title, this_selection_ui.description);
    }
    public virtual void deselectObject()
    {
        // Clearing an entry sets the state to Empty even if a slot is still selected. With nothing
        // selected the state is left alone, and the text is reset in both cases.
        if (selected_object != null)
        {
           selected_object.transform.localScale = new Vector3(1, 1, 1);

            selected_object = null;
            selection_state = SelectionState.Empty;
        }
        setTextFields(default_title, default_description);
    }

    public virtual void selectSlot(GameObject the_selection_slot)
    {
        deselectSlot();

        selection_state = SelectionState.SlotSelected;
        selected_slot = the_selection_slot;
        selected_slot.transform.localScale = new Vector3(selected_scale, selected_scale, selected_scale);

        // An empty slot keeps the default text that deselectSlot just restored.
        if(selected_slot.GetComponent<SelectionSlotUI>().slotted_object != null)
        {
            SelectionUI this_selection_ui = selected_slot.GetComponent<SelectionSlotUI>().slotted_object.GetComponent<SelectionUI>();
            setTextFields(this_selection_ui.title, this_selection_ui.description);
        }
    }
    public virtual void deselectSlot()
    {
        if(selected_slot != null)
        {
            selected_slot.transform.localScale = new Vector3(1, 1, 1);

            selected_slot = null;
            selection_state = SelectionState.Empty;
        }
        setTextFields(default_title, default_description);
    }
    public virtual void moveObjectToSlot()
    {
        // selected_object is read here, before the null check below, so callers must have an entry
        // selected. With more than one in the stack, breakDownStackAndMoveObjectToSlot makes and
        // places a new single entry before the steps below run.
        if (selected_object.GetComponent<SelectionUI>().augment_stack.stack_amount > 1)
        {
            breakDownStackAndMoveObjectToSlot();
        }

        if (selected_object == null) 
        {
            Debug.LogError("Trying function moveObjectToSlot() without an object selected");
            return; 
        }
        if (selected_slot == null)
        {
            Debug.LogError("Trying function moveObjectToSlot() without a slot selected");
            return;
        }

        // removeObjectFromSlot ends in deselectSlot, which nulls selected_slot, so both references
        // are saved and restored around it.
        GameObject temp_object = selected_object;
        GameObject temp_slot = selected_slot;

        //if slot already contains an object, remove it first
        if(selected_slot.GetComponent<SelectionSlotUI>().slotted_object != null)
            removeObjectFromSlot(selected_slot.GetComponent<SelectionSlotUI>().slotted_object);

        selected_object = temp_object;
        selected_slot = temp_slot;

        //move object in selection screen
        selected_slot.GetComponent<SelectionSlotUI>().slotted_object = selected_object;
        // The entry is centred in the slot and stops blocking raycasts, so taps reach the slot
        // instead.
        selected_object.transform.SetParent(selected_slot.transform, false);
        selected_object.transform.localPosition = new Vector2(0, 0);
        selected_object.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public virtual void breakDownStackAndMoveObjectToSlot()
    {
        if (selected_object == null) {
            Debug.LogError("Trying function moveObjectToSlot() without an object selected");
            return; 
        }
        if (selected_slot == null) {
            Debug.LogError("Trying function moveObjectToSlot() without a slot selected");
            return;
        }

        // Requires an AugmentSelectorUI on this same GameObject for the prefab and the list panel.
        AugmentSelectorUI augmentSelectorUI = this.GetComponent<AugmentSelectorUI>();
        GameObject augment_selection = Instantiate(augmentSelectorUI.augment_selection_prefab);
        augment_selection.transform.SetParent(augmentSelectorUI.augment_selection_panel.transform, false);

        // The copy gets a fresh stack built from the same augment name and is filled like any list
        // entry.
        AugmentInventory.OwnedAugmentStack stack = new AugmentInventory.OwnedAugmentStack(selected_object.GetComponent<SelectionUI>().augment_stack.name);
        augment_selection.GetComponent<AugmentSelectionUI>().fillAugmentSelection(stack);
        // Example: a stack of 3 in the list drops to 2, and the new instance is the one placed in
        // the slot.
        selected_object.GetComponent<SelectionUI>().augment_stack.stack_amount--;
        selected_object.transform.localScale = new Vector3(1, 1, 1);

        // From here on, the new instance is the selected entry and follows the same placement
        // steps as moveObjectToSlot.
        selected_object = augment_selection;
        GameObject temp_object = selected_object;
        GameObject temp_slot = selected_slot;

        //if slot already contains an object, remove it first
        if(selected_slot.GetComponent<SelectionSlotUI>().slotted_object != null)
            removeObjectFromSlot(selected_slot.GetComponent<SelectionSlotUI>().slotted_object);

        selected_object = temp_object;
        selected_slot = temp_slot;

        //move object in selection screen
        selected_slot.GetComponent<SelectionSlotUI>().slotted_object = selected_object;
        selected_object.transform.SetParent(selected_slot.transform, false);
        selected_object.transform.localPosition = new Vector2(0, 0);
        selected_object.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public virtual void removeObjectFromSlot(GameObject object_to_be_removed)
    {
        object_to_be_removed.GetComponent<CanvasGroup>().blocksRaycasts = true;
        object_to_be_removed.GetComponent<SelectionUI>().returnToParent();

        // This clears the occupant of selected_slot, not of whichever slot holds
        // object_to_be_removed, so selected_slot must be that slot when this is called.
        selected_slot.GetComponent<SelectionSlotUI>().slotted_object = null;

        deselectSlot();
    }

    public virtual ObscuredBool findOpenSlot()
    {
        // Scans child slots in hierarchy order and picks the first one that is empty and unlocked.
        // selected_slot is set without scaling or changing selection_state; when no slot is free,
        // it is left unchanged and false is returned.
        SelectionSlotUI[] slots = GetComponentsInChildren<SelectionSlotUI>();
        for (ObscuredInt i = 0; i < slots.Length; i++)
        {
            if (slots[i].slotted_object == null && slots[i].is_locked == false)
            {
                selected_slot = slots[i].gameObject;
                return true;
            }
        }
        return false;
    }

    public void saveOriginalColorOfObject(Color color)
    {
        current_object_color = color;
    }

    public virtual void setTextFields(ObscuredString new_object_title, ObscuredString new_object_description)
    {
        // Either Text may be left unassigned; that field is then skipped.
        if (object_title_text != null)
        {
            object_title_text.text = new_object_title;
        }

        if (object_description_text != null)
        {
            object_description_text.text = new_object_description;
        }
    }

    public void deselectAreaClicked_OnPointerDown()
    {
        slotted_object_is_selected = false;
        deselectObject();
        deselectSlot();
    }

    public void returnSlottedObject_OnPointerClick()
    {
        // Without a slotted selection, this acts like the deselect area; otherwise the selected
        // slot's own removeObjectFromSlot sends its entry back to the list.
        if (!slotted_object_is_selected)
        {
            deselectAreaClicked_OnPointerDown();
        }
        else
        {
            slotted_object_is_selected = false;
            selected_slot.GetComponent<SelectionSlotUI>().removeObjectFromSlot();
        }
    }

    public virtual void close_Button()
    {
        deselectObject();
        deselectSlot();
        ui_manager.disableUIElement(gameObject);
    }
}
