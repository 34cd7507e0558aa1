/*
 * Represents one augment entry in the list, which can be tapped or dragged into a SelectionSlotUI.
 * fillAugmentSelection must run first: it binds the parent SelectorUI, remembers the list parent
 * to return to, and fills the title, description and sprite from the augment definition. Taps are
 * routed by the selector's selection_state, as on the slot. Drags build on DragHandlerUI and start
 * only after an upward movement; a sideways swipe is handed off to the selector's THE_OBJECT. On
 * release the entry is either placed in the hovered slot or put back in the list and selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class SelectionUI : DragHandlerUI
{
	//**************************************************************************************//
	//*********************************** Global Variables *********************************//
	//**************************************************************************************//
	private const string TARGET_SCROLLBAR_NAME = "TargetScrollbarAugments";


	//**************************************************************************************//
	//************************************** References *************************************//
	//**************************************************************************************//
	protected GameObject target_scrollbar_augments_object;
	/// <summary>
	/// Found by name in Start; a dragged entry is reparented under it.
	/// </summary>
	protected GameObject augments_in_drag_canvas;
	/// <summary>
	/// The list container this entry sat under when fillAugmentSelection ran. returnToParent and a
	/// drop that misses every slot both reparent the entry back here.
	/// </summary>
	protected Transform selection_ui_parent;
	protected SelectorUI selector_ui;

	//**************************************************************************************//
	//************************************** MemberVariables ************************************//
	//**************************************************************************************//
	public Image augment_image;
	/// <summary>
	/// Its stack_amount decides whether a placement moves this entry itself (one) or splits a copy
	/// off (more than one).
	/// </summary>
	public AugmentInventory.OwnedAugmentStack augment_stack;
	public ObscuredString title;
	public ObscuredString description;


	//**************************************************************************************//
	//************************************ AllFunctions ************************************//
	//**************************************************************************************//

	/////////////////////////////////////////////////////
	//unity Functions
	public virtual void Awake ()
	{
		augment_image = GetComponent<Image>();
	}

	public virtual void Start ()
	{
		// GameObject.Find only finds active objects. Both lookups must succeed before a drag
		// begins, because OnBeginDrag and OnDrag dereference them.
		augments_in_drag_canvas = GameObject.Find("AugmentsInDragCanvas");
		target_scrollbar_augments_object = GameObject.Find(TARGET_SCROLLBAR_NAME);
	}

	public virtual void FixedUpdate ()
	{
	}

	public virtual void Update()
	{
		checkIfStuckOffOfUI();
	}

	public virtual void OnCollisionEnter2D (Collision2D collision_2d)
	{
	}

	public virtual void OnTriggerEnter2D (Collider2D collider_2d)
	{
	}

	public virtual void checkIfStuckOffOfUI()
	{
		if (item_being_dragged == null && transform.parent == null)
		{
		}
	}

	//////////////////////////////////////////////////////
	//good/important functions
	public virtual void objectSelect_Button()
	{
		// Uses the same three-way dispatch on selection_state as the slot's button; any other
		// value does nothing.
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
		selector_ui.selectObject(gameObject);
	}
	public virtual void objectSelectedButtonPress()
	{
		//if this is the selected object, deselect it or move to empty slot
		if (selector_ui.selected_object == gameObject)
		{
			// findOpenSlot sets selected_slot to the first free, unlocked slot. The move only
			// happens when such a slot exists, and the entry is deselected either way.
			ObscuredBool found_open_slot = selector_ui.findOpenSlot();
			if (found_open_slot)
			{
				selector_ui.moveObjectToSlot();
			}
			selector_ui.deselectObject();
		}

		//otherwise select this object
		else
		{
			selector_ui.selectObject(gameObject);
		}
	}
	public virtual void slotSelectedButtonPress()
	{
		//place selected object into selected slot
		selector_ui.selectObject(gameObject);
		// selectObject leaves the chosen slot in place, so the move goes into that slot; both
		// selections are then cleared.
		selector_ui.moveObjectToSlot();
		selector_ui.deselectObject();
		selector_ui.deselectSlot();
	}

	//move this object to a selected slot
	public virtual void objectToSlot()
	{
		//if there is no selected slot, locate one for the object
		if (selector_ui.selected_slot == null)
		{
			// findOpenSlot writes any slot it finds into selected_slot, which is checked again on
			// the next line.
			selector_ui.findOpenSlot();
			if (selector_ui.selected_slot == null)
			{
				// With no free slot, the entry goes back to the list and stays selected.
				returnToParent();
				selector_ui.selectObject(gameObject);
				return;
			}
		}

		// A stack of more than one stays in the list and one copy is split off into the slot, as a
		// tap does through the selector.
		if (augment_stack.stack_amount > 1)
		{
			returnToParent();
			slotSelectedButtonPress();
			return;
		}

		//if a object already exists in the slot, remove it
		var target_slot = selector_ui.selected_slot;
		// removeObjectFromSlot ends in deselectSlot, which nulls selected_slot, so the slot was
		// captured in target_slot above.
		if (selector_ui.selected_slot.GetComponent<SelectionSlotUI>().slotted_object != null)
		{
			selector_ui.removeObjectFromSlot(selector_ui.selected_slot.GetComponent<SelectionSlotUI>().slotted_object);
		}

		//place this object into the selected slot
		target_slot.GetComponent<SelectionSlotUI>().slotted_object = gameObject;
		// Passing false keeps local values, so the entry is laid out in the slot's space and then
		// centred at its origin.
		gameObject.transform.SetParent(target_slot.transform, false);
		gameObject.transform.localPosition = new Vector2(0, 0);
		gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;

		selector_ui.deselectObject();
		selector_ui.deselectSlot();
	}

	public virtual void returnToParent()
	{
		// selection_ui_parent is only set in fillAugmentSelection; until then it is null, and
		// SetParent(null) moves the entry to the scene root.
		transform.SetParent(selection_ui_parent, false);
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);

		selector_ui.deselectSlot();
		selector_ui.deselectObject();
		// Stores the list scrollbar's value in the base class's original_scrollbar_value.
		original_scrollbar_value = target_scrollbar_augments_object.GetComponent<Scrollbar>().value;
	}
	public override void OnDrag(PointerEventData eventData)
	{
		// The touch position is read on every call, before the drag_disabled check.
		ObscuredVector3 current_touch_position = MobileInput.getTouchPosition(0);

		if (drag_disabled)
		{
			return;
		}

		// drag_hack_boolean latches the first decision, so the thresholds are only tested until
		// one of them is crossed.
		if (!drag_hack_boolean)
		{
			//horizontal drag calculation
			if (Mathf.Abs(current_touch_position.x - initial_touch_position.x) > 100.0f)
			{
				drag_disabled = true;
				drag_hack_boolean = true;
				// This entry's drag is ended, the same pointer event is redirected to THE_OBJECT,
				// and that object then receives a begin-drag. drag_disabled keeps later drag and
				// end-drag calls on this entry inert.
				ExecuteEvents.Execute<IEndDragHandler>(gameObject, eventData, ExecuteEvents.endDragHandler);
				eventData.pointerDrag = selector_ui.THE_OBJECT;
				ExecuteEvents.Execute<IBeginDragHandler>(selector_ui.THE_OBJECT, eventData, ExecuteEvents.beginDragHandler);
				return;
			}
			//vertical drag calculation
			else if (current_touch_position.y - initial_touch_position.y > 150.0f)
			{
				// The vertical test is signed: only an upward move of more than 150 starts a drag,
				// while downward or smaller moves return and wait.
				has_begun_dragging = true;
				drag_hack_boolean = true;
			}
			else
			{
				return;
			}
		}

		if (has_begun_dragging == true)
		{
			// Once the drag has started, this runs on every drag call. It clears any selection,
			// makes this the selected entry and moves it into the drag canvas; passing true keeps
			// its world position so it does not jump.
			selector_ui.deselectSlot();
			selector_ui.deselectObject();
			selector_ui.selected_object = gameObject;

			selector_ui.object_is_being_dragged = true;
			transform.SetParent(augments_in_drag_canvas.transform, true);
			transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

			selector_ui.setTextFields(title, description);
		}

		base.OnDrag(eventData);
	}
	public override void OnEndDrag(PointerEventData eventData)
	{
		// After a handoff, only the base class is allowed to finish the drag.
		if (drag_disabled)
		{
			base.OnEndDrag(eventData);
			return;
		}

		base.OnEndDrag(eventData);

		GetComponent<CanvasGroup>().blocksRaycasts = true;
		item_being_dragged = null;
		// Once the selector no longer reports a drag, slots stop reacting to hover.
		selector_ui.object_is_being_dragged = false;


		// Set by SelectionSlotUI.OnPointerEnter, which also made that slot the selected_slot that
		// objectToSlot uses.
		if (selector_ui.object_hovering_slot == true)
		{
			objectToSlot();
			selector_ui.object_hovering_slot = false;
		}
		else
		{
			// A drop that missed every slot returns the entry to the list and leaves it selected.
			transform.SetParent(selection_ui_parent, false);
			selector_ui.selectObject(gameObject);
		}
	}

	public virtual void close_Button()
	{
	}

	public virtual void fillAugmentSelection(AugmentInventory.OwnedAugmentStack the_augment_stack)
	{
		// The selector and list parent are bound here rather than in Start, so this must be called
		// while the entry sits in the list under the selector.
		selector_ui = GetComponentInParent<SelectorUI>();
		selection_ui_parent = transform.parent;

		augment_stack = the_augment_stack;
		AugmentInventory.AugmentDefinition augment_definition = AugmentInventory.augment_definitions [augment_stack.name];
		ObscuredString augment_type_definition_name = augment_definition.augment_type_definition.name;

		// Only these two language names set title; for any other language, title keeps whatever
		// value it already had.
		if (Localizer.current_language_name == "US English")
		{
			title = Localizer.getLocalizedString("AugmentTypeNameText", augment_type_definition_name, augment_definition.name);
		}
		else if (Localizer.current_language_name == "Russian")
		{
			// In Russian, the title gets the expiration amount and type appended in parentheses.
			// The English type words Rounds, Runs and Time are swapped for Russian ones by plain
			// string replacement.
			ObscuredString expiration_info = " (" + augment_definition.expiration_amount_total + " " +  augment_definition.expiration_type_enum + ")";
			expiration_info = expiration_info.ToString().Replace("Rounds", "поединков");
			expiration_info = expiration_info.ToString().Replace("Runs", "сессий");
			expiration_info = expiration_info.ToString().Replace("Time", "секунд");
			title = Localizer.getLocalizedString("AugmentTypeNameText", augment_type_definition_name, augment_definition.name) + expiration_info;
		}

		description = Localizer.getLocalizedString("AugmentTypeDescriptionText", augment_type_definition_name, augment_definition.description);

		// Resources.Load returns null when no sprite exists at that path; the entry then shows the
		// WhiteImage sprite instead.
		Sprite sprite = Resources.Load<Sprite>(augment_definition.preview_image_file_name);
		if (sprite != null)
		{
			augment_image.sprite = sprite;
		}
		else
		{
			augment_image.sprite = Resources.Load<Sprite>("WhiteImage");
		}

	}
}
