/*
 * Shows message-of-the-day entries one at a time, with previous and next paging, and records which
 * entries the player has seen. Entries are copied from MessageOfTheDayInformation into static
 * lists that every instance shares, along with the static getNumberOfNewMessages, which counts
 * definitions whose id is not in the saved viewed-id list. Awake finds the child widgets by name
 * and wires the buttons. OnEnable reloads the entries and jumps to the last one; if the language
 * changed since the last showing, it first reloads the message data asynchronously. Each displayed
 * entry joins a list that close_Button saves before it returns to the main menu and hides this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.ObscuredTypes;

public class NewMessageOfTheDayUI : MonoBehaviour
{
   /// <summary>
   /// Names of child GameObjects that grabUIElements looks up; renaming those objects in the scene
   /// requires changing these constants.
   /// </summary>
   private const string                                           TITLE_TEXT_NAME                     = ("TitleText");
   private const string                                           MESSAGE_TEXT_NAME                   = ("MessageText");
   private const string                                           DATETIME_TEXT_NAME                  = ("DatetimeText");
   private const string                                           CLOSE_BUTTON_NAME                   = ("MessageOfTheDayCloseButton");
   private const string                                           PREVIOUS_MESSAGE_BUTTON_NAME        = ("PreviousMessageButton");
   private const string                                           NEXT_MESSAGE_BUTTON_NAME            = ("NextMessageButton");
   
   /// <summary>
   /// Static, so it is shared by all instances and replaced by every loadMessageOfTheDays call.
   /// </summary>
   protected static List <MessageOfTheDayInformation.MessageOfTheDayDefinition> message_of_the_days            = new List <MessageOfTheDayInformation.MessageOfTheDayDefinition>();
   /// <summary>
   /// Collects each definition shown, once apiece, and is passed whole to PlayerDatabase when the
   /// window closes.
   /// </summary>
   protected static List <MessageOfTheDayInformation.MessageOfTheDayDefinition> viewed_message_of_the_days    = new List <MessageOfTheDayInformation.MessageOfTheDayDefinition>();
   
   /// <summary>
   /// Replaced from PlayerDatabase on every load; getNumberOfNewMessages compares definition ids
   /// against it.
   /// </summary>
   protected static List <int> viewed_message_of_the_day_ids   = new List <int>();

   protected Text title_text;
   protected Text message_text;
   protected Text datetime_text;

   protected Text previous_button_text;
   protected Text next_button_text;

   protected Button previous_message_button;
   protected Button next_message_button;
   protected Button close_button;

   /// <summary>
   /// Starts as the language at the time this component is created, so OnEnable takes the async
   /// reload path only after the language changes.
   /// </summary>
   protected ObscuredString previous_langauge = Localizer.current_language_name;

   /// <summary>
   /// The active colour is copied from the previous button's text as designed in the scene, and the
   /// inactive colour is plain black.
   /// </summary>
   protected Color active_button_color;
   protected Color inactive_button_color;

   /// <summary>
   /// Index into message_of_the_days: 0 is the first definition and Count - 1 the last, where
   /// OnEnable starts.
   /// </summary>
   protected ObscuredInt current_message_index;

   //-------------------------------------------------
   // Awake()
   //-------------------------------------------------
   void Awake()
   {
      grabUIElements();
      addListeners();
   } // End of Awake()

   //-------------------------------------------------
   // OnEnable()
   //-------------------------------------------------
   void OnEnable()
   {
      loadMessageOfTheDays();
      // Starts on the last entry, the newest one. With an empty list this is -1, and
      // setMessageOfTheDay shows nothing until definitions exist.
      current_message_index = message_of_the_days.Count - 1;

      // On a language change the data is reloaded in a coroutine, and setMessageOfTheDay is passed
      // as the callback so the texts are filled only once the new data is in.
      if (previous_langauge != Localizer.current_language_name)
      {
         previous_langauge = Localizer.current_language_name;
         StartCoroutine(MessageOfTheDayInformation.loadMessageOfTheDayData.callAsync(new MessageOfTheDayInformation.LoadMessagesOfTheDayCallback(setMessageOfTheDay)));
      }
      else
      {
         // With the language unchanged, the already loaded definitions are shown at once.
         setMessageOfTheDay();
      }
   } // End of OnEnable()
   
   //-------------------------------------------------
   // Update()
   //-------------------------------------------------
   void Update()
   {
      // Recomputed every frame, so the button colours keep up with index changes and with a list
      // filled later by the async reload.
      updateButtonTextColor();
   } // End of Update()
   
   //-------------------------------------------------
   // updateButtonTextColor()
   //-------------------------------------------------
   void updateButtonTextColor()
   {
      // With 5 messages, index 4 greys out next and index 0 greys out previous; this only sets
      // colours, and the click handlers do their own bounds checks.
      if (current_message_index == message_of_the_days.Count - 1)
      {
         next_button_text.color = inactive_button_color;
      }
      else
      {
         next_button_text.color = active_button_color;
      }
      
      if (current_message_index == 0)
      {
         previous_button_text.color = inactive_button_color;
      }
      else
      {
         previous_button_text.color = active_button_color;
      }
   } // End of updateButtonTextColor()
   
   //-------------------------------------------------
   // setMessageOfTheDay()
   //-------------------------------------------------
   void setMessageOfTheDay()
   {
      // Reloads first so that, when this runs as the async callback, it reads the freshly loaded
      // definitions.
      loadMessageOfTheDays();
      if (message_of_the_days.Count == 0)
      {
         return;
      }
      // The index can be -1 if OnEnable ran while the list was empty and a later load filled it;
      // in that case display jumps to the last entry.
      if (current_message_index < 0)
      {
         current_message_index = message_of_the_days.Count - 1;
      }
      MessageOfTheDayInformation.MessageOfTheDayDefinition message_of_the_day_to_be_viewed = message_of_the_days[current_message_index];
      
      title_text.text       = message_of_the_days[current_message_index].name;
      message_text.text     = message_of_the_days[current_message_index].description;
      datetime_text.text    = message_of_the_days[current_message_index].datetime_string;

      // The Contains check keeps each definition in the list once, so repeat paging does not add
      // duplicates.
      if (viewed_message_of_the_days.Contains(message_of_the_day_to_be_viewed) == false)
      {
         viewed_message_of_the_days.Add(message_of_the_day_to_be_viewed);
         // Saved down in close_Button below
      }
   } // End of setMessageOfTheDay()

   //-------------------------------------------------
   // loadMessageOfTheDays()
   //-------------------------------------------------
   static void loadMessageOfTheDays()
   {
      // A new list is built on every call so it mirrors the current definitions; an entry removed
      // from the source also drops out here.
      message_of_the_days = new List <MessageOfTheDayInformation.MessageOfTheDayDefinition>();
      foreach (MessageOfTheDayInformation.MessageOfTheDayDefinition mtod in MessageOfTheDayInformation.message_of_the_day_definitions)
      {
         message_of_the_days.Add(mtod);
      }

      // Also refreshes the saved viewed ids, which getNumberOfNewMessages reads right after this
      // call.
      viewed_message_of_the_day_ids = PlayerDatabase.getViewedMessageOfTheDayIds();
   } // End of loadMessageOfTheDays()
   
   //-------------------------------------------------
   // grabUIElements()
   //-------------------------------------------------
   void grabUIElements()
   {  
      // Each lookup finds a named object in this object or its children, and
      // GetComponentInChildren then takes the first matching component on that object or below it.
      previous_message_button    = GameManager.findGameObjectInChildrenAndSelf(gameObject, PREVIOUS_MESSAGE_BUTTON_NAME,   true).GetComponentInChildren <Button>();
      next_message_button        = GameManager.findGameObjectInChildrenAndSelf(gameObject, NEXT_MESSAGE_BUTTON_NAME,       true).GetComponentInChildren <Button>();
      close_button               = GameManager.findGameObjectInChildrenAndSelf(gameObject, CLOSE_BUTTON_NAME,              true).GetComponentInChildren <Button>();
      title_text                 = GameManager.findGameObjectInChildrenAndSelf(gameObject, TITLE_TEXT_NAME,                true).GetComponentInChildren <Text>();
      message_text               = GameManager.findGameObjectInChildrenAndSelf(gameObject, MESSAGE_TEXT_NAME,              true).GetComponentInChildren <Text>();
      datetime_text              = GameManager.findGameObjectInChildrenAndSelf(gameObject, DATETIME_TEXT_NAME,             true).GetComponentInChildren <Text>();
      previous_button_text       = previous_message_button.GetComponentInChildren <Text>();
      next_button_text           = next_message_button.GetComponentInChildren <Text>();

      // Must run after the button texts above are found, because the active colour is read from
      // one of them.
      active_button_color      = previous_button_text.color;
      inactive_button_color    = Color.black;
   } // End of grabUIElements()
   
   //-------------------------------------------------
   // addListeners()
   //-------------------------------------------------
   void addListeners()
   {
      // Added in Awake only, so each listener is registered once per component lifetime rather
      // than on each enable.
      previous_message_button.onClick  .AddListener(() => {previousMessage_Button();});
      next_message_button.onClick      .AddListener(() => {nextMessage_Button();});
      close_button.onClick             .AddListener(() => {close_Button();});
   } // End of addListeners()


   //-------------------------------------------------
   // previousMessage_Button()
   //-------------------------------------------------
   void previousMessage_Button()
   {
      // Already at the first entry; paging back stops here instead of going below 0.
      if (current_message_index == 0)
      {
         return;
      }

      current_message_index--;

      setMessageOfTheDay();
   } // End of previousMessage_Button()
   
   //-------------------------------------------------
   // nextMessage_Button()
   //-------------------------------------------------
   void nextMessage_Button()
   {
      // Already at the last entry; paging forward stops here instead of going past the end.
      if (current_message_index == message_of_the_days.Count - 1)
      {
         return;
      }

      current_message_index++;

      setMessageOfTheDay();
   } // End of nextMessage_Button()

   //-------------------------------------------------
   // close_Button()
   //-------------------------------------------------
   void close_Button()
   {
      // Hands over the viewed definitions themselves, while getViewedMessageOfTheDayIds returns
      // ids.
      PlayerDatabase.saveViewedMessageOfTheDayIds(viewed_message_of_the_days);
      
      // Requires a NewMainMenuUI on this object or an ancestor to bring the main menu back.
      GetComponentInParent<NewMainMenuUI>().showMainMenuCanvas();

      gameObject.SetActive(false);
   } // End of close_Button()
   
   //-------------------------------------------------
   // getNumberOfNewMessages()
   //-------------------------------------------------
   public static ObscuredInt getNumberOfNewMessages()
   {
      // Static, so it works without an open window; loading refreshes both the definitions and the
      // viewed ids. For example, definitions with ids 1 to 4 and saved viewed ids {1, 3} give a
      // count of 2.
      loadMessageOfTheDays();
      ObscuredInt number_of_new_messages = 0;

      foreach (MessageOfTheDayInformation.MessageOfTheDayDefinition mtod in message_of_the_days)
      {
         if (viewed_message_of_the_day_ids.Contains(mtod.id) == false)
         {
            number_of_new_messages ++;
         }
      }

      return number_of_new_messages;
   } // End of getNumberOfNewMessages()
} // End of NewMessageOfTheDayUI
