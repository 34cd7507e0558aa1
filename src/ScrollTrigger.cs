/*
 * Base class that turns a horizontal drag of a panel into a forward or backward event. Start
 * records the panel's local x. onEndDrag compares the panel's x at that moment with the recorded
 * value, and subclasses override the two empty trigger methods to act on the result.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScrollTrigger : MonoBehaviour
{
   public RectTransform scrolling_panel;

   /// <summary>
   /// Minimum horizontal travel, in the panel's local units, in either direction before any event
   /// fires.
   /// </summary>
   public ObscuredFloat drag_length_trigger = 80.0f;

   protected ObscuredFloat initial_position_x;
   protected ObscuredFloat end_position_x;

   //-------------------------------------------------
   // Start()
   //-------------------------------------------------
   public virtual void Start() 
   {
      // Captured only once, in Start, so every drag is measured from where the panel sat when this
      // component started.
      initial_position_x = scrolling_panel.localPosition.x;
   } // End of Start()

   //-------------------------------------------------
   // Update()
   //-------------------------------------------------
   public virtual void Update() 
   {
      
   } // End of Update()

   //-------------------------------------------------
   // onEndDrag
   //-------------------------------------------------
   public virtual void onEndDrag()
   {
      end_position_x = scrolling_panel.localPosition.x;

      // A positive length means the panel moved right. With the default trigger of 80, a move from
      // 0 to 100 fires backward, a move to -90 fires forward, and a move to 50 fires nothing.
      ObscuredFloat drag_length = (float)end_position_x - initial_position_x;

      if (drag_length > drag_length_trigger)
      {
         triggerEventBackward();
      }
      else if (drag_length < -drag_length_trigger)
      {
         triggerEventForward();
      }
   } // End of onEndDrag()
   
   //-------------------------------------------------
   // triggerEventBackward
   //-------------------------------------------------
   public virtual void triggerEventBackward()
   {
   } // End of triggerEventBackward()

   //-------------------------------------------------
   // triggerEventForward
   //-------------------------------------------------
   public virtual void triggerEventForward()
   {
   } // End of triggerEventForward()
} // End of ScrollTrigger
