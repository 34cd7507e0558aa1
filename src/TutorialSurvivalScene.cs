/*
 * Runs the survival tutorial as a fixed sequence of steps. Each call to nextState advances
 * current_state_index, maps it to a SceneStates value and looks up that state's entry in actions.
 * An empty action just shows the state's message, while a named action is invoked by reflection to
 * set up objects, callbacks and ammo. Breakable, AI and weapon callbacks start briefPause, and
 * nextState is handed to the message window through onDismissMessage. The actions and messages
 * lists are indexed by the enum's numeric value, so they must stay aligned with SceneStates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialSurvivalScene : MonoBehaviour
{
    [SerializeField] AudioClip music_track;

    const string NOTIFICATION_TEXT_WINDOW_PREFAB_NAME = "ErrorMessageUI";
    TransitionMessage message;
    public enum SceneStates
    {
        start,
        welcome,
        spawn_stuff,
        shoot_stuff,
        spawn_person,
        shoot_person,
        jam_message_1,
        jam_message_2,
        jam_message_3,
        dumb_ai_death,
        main_menu_load,
        end
    };
    SceneStates scene_state;

    /// <summary>
    /// Starts at 0, which is start; the first nextState moves it to 1, which is welcome.
    /// </summary>
    ObscuredInt current_state_index = 0;
    List<SceneStates> transitions;
    List<string> messages;
	List<ObscuredString> actions;

	/// <summary>
	/// Breakables with exactly these names are hidden at startup and later shown by the action
	/// methods.
	/// </summary>
	ObscuredString[] controlled_breakables = { "BreakableWoodCrate", "BreakableBeerBottle", "BreakableVodkaBottle" };
	GameObject[] breakables;

	public OnDismissMessage transition;
	Weapon weapon_script;

    void Awake()
    {
        // Wraps nextState so the message window can advance the tutorial.
        transition = new OnDismissMessage(nextState);
        message = (Instantiate(Resources.Load(NOTIFICATION_TEXT_WINDOW_PREFAB_NAME) as GameObject)).AddComponent<TransitionMessage>();
        AudioManager.instance.changeMusic(music_track);
    }
    
    void FixedUpdate()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        // Order matters: the lists must exist before nextState reads them, and the breakables must
        // be cached and hidden before an action looks them up.
        message.onDismissMessage(transition);
        initializeStates();
		initializeSceneObjects ();
		scene_state = SceneStates.start;
		nextState();
    }

	public void initializeStates()
	{
		// Each entry's position equals its enum value, so transitions[i] is (SceneStates)i; index
		// 2 gives spawn_stuff.
		transitions = new List<SceneStates>{
			SceneStates.start,
			SceneStates.welcome,
			SceneStates.spawn_stuff,
			SceneStates.shoot_stuff,
			SceneStates.spawn_person,
			SceneStates.shoot_person,
			SceneStates.jam_message_1,
			SceneStates.jam_message_2,
			SceneStates.jam_message_3,
			SceneStates.dumb_ai_death,
			SceneStates.main_menu_load,
			SceneStates.end
		};
		// messages is assigned only for these two language names; for any other value it is never
		// set.
		if(Localizer.current_language_name == "US English")
		messages = new List<string>{
			"",
			"Welcome to Survival tutorial, young duelist.",
			"To shoot things, tap anywhere on screen. For example, try shooting the bottle at right.",
			"Hey, not bad! Did you notice the gold coins? They're called DEUL tokens. You'll be getting a lot of those in this game.",
			"Here, shoot another one to earn more tokens. They can be used to buy cool things in the shop.",
			"Nice! I hope you enjoy shooting things because there is a lot more stuff to shoot in this game.",
			"Now let's try an enemy.",
			"Surprised? Your gun jammed! Thankfully, your opponent didn't notice you yet.",
			"In the real game your weapon will jam if you try to shoot too early. Be sure to wait for your opponent to start raising their arm.",
			"You're gun has unjammed. Try to shoot your opponent now.",
			"Nice shooting! Now it's time to try out Survival. Good luck, and have fun!",
			""
		};
		
		else if(Localizer.current_language_name == "Russian")
		messages = new List<string>{
			"",
			"Добро пожаловать, юный дуэлянт.",
			"Чтобы стрелять коснитесь экрана в любом месте. Например, ткните вон в ту бутылку.",
			"Эй! Неплохо! Заметили жетоны? Это особые дуэльные жетоны, вы будуете зарабатывать их за любое свое действие.",
			"Вот вам еще бутылка, заработайте больше жетонов. При помощи них вы сможете покупать в магазине главного меню новые предметы, которые после будут включены в игру.",
			"Отлично! Мы надеемся, что вам нравится стрелять во всякое, поскольку этим здесь вы будете заниматься постоянно!",
			"Бутылки это, конечно, хорошо, но давайте-ка теперь попробуем настоящего соперника.",
			"Не ожидали? Ваше оружие заклинило. Хорошо, что ваш оппонент сильно тупит и еще не обратил на вас внимания...",
			"В обычной игре мы всякий раз будем ломать ваше оружие в качестве штрафа, если вы нарушите правила и попытаетесь выстрелить слишком рано: до того как ваш оппонент начал поднимать руку.",
			"Мы починили ваше оружие. Настало время решающего выстрела.",
			"Вы хорошо стреляете, новичок. Теперь пора попробовать настоящие поединки! Удачи вам, а главное — получайте удовольствие!",
			""
		};

		// Entries line up with SceneStates, so index 2 (spawn_stuff) runs showBarrelAndBottle. An
		// empty string shows the message directly. waitForPlayer does nothing, so those steps move
		// on only through callbacks or the message window.
		actions = new List<ObscuredString>{
			"",
			"",
			"showBarrelAndBottle",
			"waitForPlayer",
			"showAnotherBottle",
			"waitForPlayer",
			"showAICharacter",
			"waitForPlayer",
			"",
			"unjam",
			"waitForPlayer",
			"loadMainMenu"
		};
	}

	public void initializeSceneObjects()
	{
		// FindGameObjectsWithTag returns only active objects, so the array is cached here, before
		// hiding, to let later steps find the objects and reactivate them.
		breakables = GameObject.FindGameObjectsWithTag ("Breakable");

		foreach (var breakable in breakables) {
			if (System.Array.Find(controlled_breakables, breakable_name => breakable_name == breakable.name) != null) {
				breakable.SetActive (false);
			}
		}
	}

	public void nextState()
	{

		// Once end is reached, further calls only log, which keeps the index from running past the
		// twelve entries.
		if (scene_state == SceneStates.end)
		{
			Debug.Log ("You've reached the end!");
		} else
		{
			
			current_state_index = current_state_index + 1;
			scene_state = transitions[(int)current_state_index];
			var action = actions [(int)scene_state];
			if(action == "")
			{
				message.show (messages [(int)scene_state]);
				return;
			} 
			callAction(action);

		}
	}
		
	void callAction(string action)
	{
		System.Type thisType = this.GetType();
		System.Reflection.MethodInfo theMethod = thisType.GetMethod(action);
		// Methods returning IEnumerator are run as coroutines and others are invoked directly.
		// GetMethod with no flags finds only public methods, so every action must be public.
		if(theMethod.ReturnType.ToString() == "System.Collections.IEnumerator")
		   StartCoroutine((IEnumerator)theMethod.Invoke(this, null));
		else {
			theMethod.Invoke(this, null);
		}
	}

	public void showBarrelAndBottle()
	{
		var object_found = System.Array.Find (breakables, breakable => breakable.name == "BreakableWoodCrate");
		object_found.SetActive(true);
		object_found = System.Array.Find (breakables, breakable => breakable.name == "BreakableBeerBottle");
		object_found.SetActive(true);
		var breakable_script = object_found.GetComponent<Breakable>();
		// briefPause reads scene_state only after its wait, so the message shown is the one for
		// whichever state is current when the pause ends.
		breakable_script.callback = () => StartCoroutine(briefPause());
		message.show (messages [(int)scene_state]);
		// Caches the player's weapon for later steps; showAICharacter and unjam rely on this step
		// having run first.
		weapon_script = GameMode.player_scripts[0].GetComponent<Player_TutorialGameMode> ().handheld_item.GetComponent<Weapon> ();
		weapon_script.current_ammo_count = 9999;

	}
		

	public void showAnotherBottle()
	{
		var object_found = System.Array.Find (breakables, breakable => breakable.name == "BreakableVodkaBottle");
		object_found.SetActive(true);
		var breakable_script = object_found.GetComponent<Breakable>();
		breakable_script.callback = () => StartCoroutine(briefPause());
		message.show (messages [(int)scene_state]);
	}

	public void showAICharacter()
	{
		var object_found = System.Array.Find (breakables, breakable => breakable.name == "BreakableWoodCrate");
		object_found.SetActive(false);
		object_found = System.Array.Find (breakables, breakable => breakable.name == "BreakableBeerBottle");
		object_found.SetActive(false);
		var ai_script = GameMode.ai_scripts[0].GetComponent<AI_TutorialGameMode>();
		ai_script.deathCallback = () => StartCoroutine(briefPause());
		ai_script.gameObject.SetActive(true);
		ai_script.is_currently_chillaxing = true;
		ai_script.enabled = true;
		// Ammo stays at 0 until unjam restores it to 9999.
		weapon_script.current_ammo_count = 0; 
		weapon_script.callback = () => { StartCoroutine(briefPause()); };
		message.show (messages [(int)scene_state]);
	}

	public void unjam()
	{
		message.show (messages [(int)scene_state]);
		weapon_script.current_ammo_count = 9999;
	}

	public void loadMainMenu()
	{
		// Survival runs on the NewGameMode path (as GameSelectUI starts it), which loads its own
		// scene; the tutorial mode is ended first.
		GameManager.changeGameModeType (GameMode.GameModeType.None);
		GameManager.changeGameModeType (NewGameMode.GameModeType.Survival);
	}

	public void waitForPlayer(){}

	/// <summary>
	/// Started by the callbacks rather than listed as an action; it shows the current state's
	/// message 1.5 seconds after being started.
	/// </summary>
	public IEnumerator briefPause()
	{
		yield return new WaitForSeconds (1.5f);
		message.show (messages [(int)scene_state]);
	}

}
