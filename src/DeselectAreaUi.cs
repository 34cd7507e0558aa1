/*
 * Clears the selection held by the parent SelectorUI when this background area is pressed, unless
 * a slotted object is currently selected.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DeselectAreaUi : MonoBehaviour {

    protected SelectorUI selector_ui;

    public void Start()
    {
        selector_ui = GetComponentInParent<SelectorUI>();
    }

    public void areaClicked_OnPointerDown()
    {
        if (selector_ui.slotted_object_is_selected)
        {

        }
        else
        {
            selector_ui.deselectObject();
            selector_ui.deselectSlot();
        }
    }
}
