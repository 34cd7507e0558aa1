using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the mini games from PlayerDatabaseGarbage.getMiniGames, one row each, and starts the mode
/// of the row that is pressed.
/// </summary>
public class MiniGamesUI : MonoBehaviour {
	public struct MiniGame {
		public GameMode.GameModeType game_mode_type;
		public ObscuredString name;
		public ObscuredString description;
		public Sprite sprite;
	}

	const string MINI_GAME_NAME_TEXT_OBJECT_NAME = "MiniGameNameText";
	const string MINI_GAME_DESCRIPTION_TEXT_OBJECT_NAME = "MiniGameDescriptionText";
	const string MINI_GAME_IMAGE_OBJECT_NAME = "MiniGameImage";

	protected MiniGame[] mini_games;

	public GameObject mini_game_ui_prefab;
	public GameObject mini_games_panel_object;

	private void Start() {
		SuperLogger.Log("MiniGamesUI Start");

		loadMiniGames();
		instantiateMiniGameUIObjects();

		SuperLogger.Log("End MiniGamesUI Start");
	}

	private void loadMiniGames() {
		mini_games = PlayerDatabaseGarbage.getMiniGames();
	}

	/// <summary>
	/// The row prefab needs a Button and children named by the constants above; a missing poster
	/// leaves the row's image with a null sprite.
	/// </summary>
	private void instantiateMiniGameUIObjects() {
		for (ObscuredInt i = 0; i < mini_games.Length; ++i) {
			// Each listener keeps its own copy of the entry, not the loop index.
			MiniGame mini_game = mini_games[i];

			GameObject new_mini_game_ui = Instantiate(mini_game_ui_prefab, mini_games_panel_object.transform, false);
			GameManager.findGameObjectInChildrenAndSelf(new_mini_game_ui, MINI_GAME_NAME_TEXT_OBJECT_NAME).GetComponent<Text>().text = mini_game.name;
			GameManager.findGameObjectInChildrenAndSelf(new_mini_game_ui, MINI_GAME_DESCRIPTION_TEXT_OBJECT_NAME).GetComponent<Text>().text = mini_game.description;
			GameManager.findGameObjectInChildrenAndSelf(new_mini_game_ui, MINI_GAME_IMAGE_OBJECT_NAME).GetComponent<Image>().sprite = mini_game.sprite;
			new_mini_game_ui.GetComponentInChildren<Button>().onClick.AddListener(() => { miniGame_Button(mini_game); });
		}
	}

	/// <summary>
	/// The GameMode path loads a random scene of the chosen mode.
	/// </summary>
	public void miniGame_Button(MiniGame mini_game) {
		GameManager.changeGameModeType(mini_game.game_mode_type);
	}
}
