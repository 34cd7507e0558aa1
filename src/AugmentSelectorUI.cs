/*
 * Lets the player move owned augments between a selection panel and a row of slots, then saves the
 * arrangement. OnEnable builds one AugmentSelectionUI object per owned stack in the selection
 * panel, equipped stacks included, and registers this instance on GameManager. After a one-frame
 * delay, Update presses the select button twice on each equipped object, then keeps the close
 * label matched to whether the unequipped panel differs from AugmentInventory. Closing with
 * changes saves through PlayerDatabase, whose static callback reaches back through the GameManager
 * reference; closing without changes just unregisters, and both paths then destroy every selection
 * object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AugmentSelectorUI : SelectorUI {
	private const string SAVE_AND_CLOSE_BUTTON_TEXT_OBJECT = "CloseButtonText";

	public GameObject augment_selection_prefab;

	public GameObject augment_slot_panel;
	public GameObject augment_selection_panel;

	public GameObject save_and_close_button_text_object;

	/// <summary>
	/// Equipped objects made by instantiateAugmentStackObjects, kept so Update can act on them
	/// once; resetAugmentsUI replaces the list.
	/// </summary>
	protected List<GameObject> temp_equipped_augment_stack_game_objects = new List<GameObject>();

	/// <summary>
	/// Any real frame's deltaTime exceeds this, so the first Update only counts it down and the
	/// second runs the delayed step.
	/// </summary>
	protected ObscuredFloat hack_timer = 0.0000001f;
	/// <summary>
	/// Set once the delayed step has run, so it happens once per population until resetAugmentsUI
	/// clears it.
	/// </summary>
	protected ObscuredBool hack_flag = false;

	public override void Awake() {
		SuperLogger.Log("AugmentSelectorUI Awake");

		augment_selection_prefab = Resources.Load("AugmentSelectionUI") as GameObject;

		// The close button's label is looked up once here and rewritten every frame by
		// checkForChangesAndUpdateCloseButtonText.
		save_and_close_button_text_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, SAVE_AND_CLOSE_BUTTON_TEXT_OBJECT, true);
	}

	public override void Start() {
		SuperLogger.Log("AugmentSelectorUI Start");

		base.Start();

		// Runs after base setup, so slot components beyond the owned slot count get their locked
		// overlay before any augment is placed.
		lockSlots();

		SuperLogger.Log("End AugmentSelectorUI Start");
	}

	public void OnEnable() {
		// Objects are built before registering, and registration is what lets
		// saveAllAccountDataCallback find this UI.
		instantiateAugmentStackObjects();
		openUI();
	}

	public void Update() {
		if ((float)hack_timer > 0.0f) {
			hack_timer -= Time.deltaTime;
			return;
		} else if (hack_flag == false) {
			// Each equipped object gets objectSelect_Button called twice in a row.
			foreach (GameObject augment_stack_game_object in temp_equipped_augment_stack_game_objects) {
				augment_stack_game_object.GetComponent<AugmentSelectionUI>().objectSelect_Button();
				augment_stack_game_object.GetComponent<AugmentSelectionUI>().objectSelect_Button();
			}
			hack_flag = true;
		}

		checkForChangesAndUpdateCloseButtonText();
	}

	/////////////////////////////////////////////////
	///////////////////* Move *//////////////////////
	/////////////////////////////////////////////////

	// Inherited from Parent.

	public override void moveObjectToSlot() {
		// selected_object comes from the base class; a disabled stack is refused without any
		// message.
		AugmentInventory.OwnedAugmentStack selected_augment_stack = selected_object.GetComponent<SelectionUI>().augment_stack;

		if (selected_augment_stack.is_disabled) {
			return;
		}

		SelectionUI[] selection_uiss = augment_slot_panel.GetComponentsInChildren<SelectionUI>();
		AugmentInventory.OwnedAugmentStack[] owned_augment_stacks = new AugmentInventory.OwnedAugmentStack[selection_uiss.Length];
		for (ObscuredInt i = 0; i < selection_uiss.Length; ++i) {
			owned_augment_stacks[i] = selection_uiss[i].augment_stack;
		}

		for (ObscuredInt i = 0; i < owned_augment_stacks.Length; ++i) {
			AugmentInventory.AugmentDefinition augment_definition = AugmentInventory.augment_definitions[owned_augment_stacks[i].name];

			// A stack whose clean_name is already slotted is refused silently, so the same augment
			// can't fill two slots.
			if (augment_definition.clean_name == selected_augment_stack.clean_name) {
				return;
			}

			if (augment_definition.augment_type_definition.conflicting_augment_types != null) {
				foreach (ObscuredString conflicting_augment_type in augment_definition.augment_type_definition.conflicting_augment_types) {
					// Each slotted augment's type lists the augment names it conflicts with, and
					// these are matched against the selected stack's name; a match shows the error
					// instead of slotting.
					if (conflicting_augment_type == selected_augment_stack.name) {
						enableCancelledAugmentsError(owned_augment_stacks[i].name, selected_augment_stack.name);
						return;
					}
				}
			}
		}

		base.moveObjectToSlot();
	}

	public override void removeObjectFromSlot(GameObject object_to_be_removed) {
		base.removeObjectFromSlot(object_to_be_removed);
	}

	// Custom.

	protected void enableCancelledAugmentsError(ObscuredString augment_already_equipped, ObscuredString the_selected_augment) {
		ui_manager.enableErrorMessageUIElement("Sorry \"" + the_selected_augment + "\" cannot be equipped with \"" + augment_already_equipped + "\" already equipped.");
	}

	protected void instantiateAugmentStackObjects() {
		// Expired time-based stacks are pruned first, so only the remaining stacks get objects.
		AugmentInventory.cleanUpTimeBasedOwnedAugmentStacks();

		foreach (AugmentInventory.OwnedAugmentStack owned_augment_stack in AugmentInventory.unequipped_owned_augment_stacks) {
			GameObject augment_stack_prefab = Instantiate(augment_selection_prefab) as GameObject;
			augment_stack_prefab.transform.SetParent(augment_selection_panel.transform, false);
			augment_stack_prefab.GetComponent<AugmentSelectionUI>().fillAugmentSelection(owned_augment_stack);
		}

		// Equipped stacks also start in the selection panel, not the slots, and are recorded for
		// Update's delayed step.
		foreach (AugmentInventory.OwnedAugmentStack owned_augment_stack in AugmentInventory.equipped_owned_augment_stacks) {
			GameObject augment_stack_prefab = Instantiate(augment_selection_prefab) as GameObject;
			augment_stack_prefab.transform.SetParent(augment_selection_panel.transform, false);
			augment_stack_prefab.GetComponent<AugmentSelectionUI>().fillAugmentSelection(owned_augment_stack);

			temp_equipped_augment_stack_game_objects.Add(augment_stack_prefab);
		}
	}

	public virtual void lockSlots() {
		SelectionSlotUI[] selection_slot_uiss = GetComponentsInChildren<SelectionSlotUI>();

		// Counts down over the slots in child order: with 2 owned slots and 4 slot components,
		// indices 0 and 1 stay open and 2 and 3 lock; with 0 every slot locks.
		ObscuredInt num_of_inactive_slots = AugmentInventory.number_of_augment_slots;

		for (ObscuredInt i = 0; i < selection_slot_uiss.Length; ++i) {
			if (num_of_inactive_slots < 1) {
				lockSlot(selection_slot_uiss[i]);
			}

			--num_of_inactive_slots;
		}
	}

	public virtual void lockSlot(SelectionSlotUI selection_slot) {
		selection_slot.slotted_object = Instantiate(locked_slot_prefab) as GameObject;
		GameObject locked_text = GameManager.findGameObjectInChildrenAndSelf(selection_slot.slotted_object, "LockedText", true);
		Text locked_text_script = locked_text.GetComponent<Text>();
		// Languages other than these two leave the prefab's own text.
		if (Localizer.current_language_name == "US English") {
			locked_text_script.text = "Locked";
		} else if (Localizer.current_language_name == "Russian") {
			locked_text_script.text = "Недоступно";
		}

		selection_slot.slotted_object.transform.SetParent(selection_slot.transform, false);

		// The flag marks the slot for other code; the overlay object sits in slotted_object.
		selection_slot.is_locked = true;
	}

	/////////////////////////////////////////////////
	//////////////////* Buttons *////////////////////
	/////////////////////////////////////////////////

	public override void close_Button() {
		// The save path closes the UI and hides the request UI in its callback, once
		// PlayerDatabase answers.
		if (areThereAnyChanges()) {
			PlayerDatabaseUtils.enableRequestUI("AugmentSelectionUI");
			saveAugmentStacks();
		} else {
			closeUI();
		}
		// Runs on both paths, so the selection objects are gone whether or not the save has
		// finished.
		resetAugmentsUI();
		base.close_Button();
	}

	public void reset_Button() {
		// Rebuilding from AugmentInventory, which only changes on save, drops any unsaved
		// arrangement.
		resetAugmentsUI();
		instantiateAugmentStackObjects();
	}

	/////////////////////////////////////////////////
	/////////////////* Interface *///////////////////
	/////////////////////////////////////////////////

	protected void saveAugmentStacks() {
		// Stacks are read in child order from each panel: the slot panel gives the equipped list
		// and the selection panel the unequipped one.
		SelectionUI[] equipped_selection_uiss = augment_slot_panel.GetComponentsInChildren<SelectionUI>();
		AugmentInventory.OwnedAugmentStack[] owned_equipped_augment_stacks = new AugmentInventory.OwnedAugmentStack[equipped_selection_uiss.Length];

		SelectionUI[] ineqipped_selection_uiss = augment_selection_panel.GetComponentsInChildren<SelectionUI>();
		AugmentInventory.OwnedAugmentStack[] owned_ineqipped_augment_stacks = new AugmentInventory.OwnedAugmentStack[ineqipped_selection_uiss.Length];

		for (ObscuredInt i = 0; i < ineqipped_selection_uiss.Length; ++i) {
			owned_ineqipped_augment_stacks[i] = ineqipped_selection_uiss[i].augment_stack;
		}

		for (ObscuredInt i = 0; i < equipped_selection_uiss.Length; ++i) {
			owned_equipped_augment_stacks[i] = equipped_selection_uiss[i].augment_stack;
		}

		AugmentInventory.setOwnedAugmentStacks(owned_ineqipped_augment_stacks, owned_equipped_augment_stacks);

		PlayerDatabase.saveAllAccountData(saveAllAccountDataCallback);
	}

	/// <summary>
	/// Static, so the UI is reached through GameManager.augment_selection_ui_script, which openUI
	/// set.
	/// </summary>
	public static void saveAllAccountDataCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions) {
		if (errors.Length != 0) {
			ObscuredString concatenated_errors = PlayerDatabaseUtils.getConcatenatedErrors(errors);
			GameManager.augment_selection_ui_script.ui_manager.enableErrorMessageUIElement(concatenated_errors);
		} else {
			ObscuredString concatenated_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);
		}

		GameManager.augment_selection_ui_script.closeUI();

		// Uses the same key that close_Button passed to enableRequestUI.
		PlayerDatabaseUtils.disableRequestUI("AugmentSelectionUI");
	}

	protected void resetAugmentsUI() {
		// Returns the delayed step to its starting state, so the next population of objects
		// repeats it.
		hack_timer = 0.0000001f;
		hack_flag = false;
		temp_equipped_augment_stack_game_objects = new List<GameObject>();

		SelectionUI[] equipped_selection_uiss = augment_slot_panel.GetComponentsInChildren<SelectionUI>();
		AugmentInventory.OwnedAugmentStack[] current_equipped_owned_augment_stacks = new AugmentInventory.OwnedAugmentStack[equipped_selection_uiss.Length];

		for (ObscuredInt i = 0; i < equipped_selection_uiss.Length; ++i) {
			current_equipped_owned_augment_stacks[i] = equipped_selection_uiss[i].augment_stack;
		}

		SelectionUI[] ineqipped_selection_uiss = augment_selection_panel.GetComponentsInChildren<SelectionUI>();
		AugmentInventory.OwnedAugmentStack[] current_unequipped_owned_augment_stacks = new AugmentInventory.OwnedAugmentStack[ineqipped_selection_uiss.Length];

		for (ObscuredInt i = 0; i < ineqipped_selection_uiss.Length; ++i) {
			current_unequipped_owned_augment_stacks[i] = ineqipped_selection_uiss[i].augment_stack;
		}

		// Every SelectionUI object in both panels is destroyed, not only those that moved.
		for (ObscuredInt i = 0; i < equipped_selection_uiss.Length; ++i) {
			Destroy(equipped_selection_uiss[i].gameObject);
		}

		for (ObscuredInt i = 0; i < ineqipped_selection_uiss.Length; ++i) {
			Destroy(ineqipped_selection_uiss[i].gameObject);
		}

		AugmentInventory.cleanUpTimeBasedOwnedAugmentStacks();
	}

	protected ObscuredBool areThereAnyChanges() {
		// Only the unequipped panel is compared; equipped changes show up as that panel's contents
		// differing.
		SelectionUI[] selection_uiss = augment_selection_panel.GetComponentsInChildren<SelectionUI>();
		AugmentInventory.OwnedAugmentStack[] current_owned_augment_stacks = new AugmentInventory.OwnedAugmentStack[selection_uiss.Length];
		AugmentInventory.OwnedAugmentStack[] original_owned_augment_stacks = AugmentInventory.unequipped_owned_augment_stacks.ToArray();

		ObscuredBool changes_have_been_made = false;
		if (current_owned_augment_stacks.Length != original_owned_augment_stacks.Length) {
			changes_have_been_made = true;
		} else {
			// Same length, so names are compared position by position: a saved list of [A, B]
			// against a panel of [B, A] differs at index 0, and order alone counts as a change.
			for (ObscuredInt i = 0; i < selection_uiss.Length; ++i) {
				current_owned_augment_stacks[i] = selection_uiss[i].augment_stack;
				if (current_owned_augment_stacks[i].name != original_owned_augment_stacks[i].name) {
					changes_have_been_made = true;
					break;
				}
			}
		}

		return changes_have_been_made;
	}

	protected void checkForChangesAndUpdateCloseButtonText() {
		// Called every frame after the delayed step, so the label follows each move; other
		// languages keep the current text.
		if (Localizer.current_language_name == "US English") {
			if (areThereAnyChanges()) {
				save_and_close_button_text_object.GetComponent<Text>().text = "Save and Close";
			} else {
				save_and_close_button_text_object.GetComponent<Text>().text = "Close";
			}
		} else if (Localizer.current_language_name == "Russian") {
			if (areThereAnyChanges()) {
				save_and_close_button_text_object.GetComponent<Text>().text = "Сохранить и закрыть";
			} else {
				save_and_close_button_text_object.GetComponent<Text>().text = "Закрыть";
			}
		}
	}

	protected void openUI() {
		GameManager.augment_selection_ui_script = this;
	}

	/// <summary>
	/// Public so the static save callback can unregister this UI after the save.
	/// </summary>
	public void closeUI() {
		GameManager.augment_selection_ui_script = null;
	}
}
