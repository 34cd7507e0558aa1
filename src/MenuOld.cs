using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUp;

public class MenuOld : MonoBehaviour {

	/// <summary>
	/// Found by name in Start; most save and load coroutines are started on this component, so they
	/// run on it rather than on the menu.
	/// </summary>
	public HeroicLabs heroicLabs;

	public GameObject achs;
	public GameObject achbkbut;
	public GameObject Frame;
	public GameObject achievementCanvas;
	public GameObject registrationCanvas;
	public GameObject question;
	public GameObject logoutButton;
	public GameObject buttonSound;
	/// <summary>
	/// Its active state is read as a save or load in progress: while it is active, Escape, Exit,
	/// PlayDeul and PlayBottles do nothing.
	/// </summary>
	public GameObject saving_loading_state;
	public GameObject Fade;
	public GameObject Backgrounds;
	public GameObject Main;
	public GameObject Settings;
	public GameObject Statistics;
	public GameObject Leaderboards;
	public GameObject Achievements;
	public GameObject Credits;
	public GameObject Language;
	public GameObject CameraObj;
	public GameObject Blood;
	public GameObject Muted;
	public GameObject HiScore;
	public GameObject Shots;
	public GameObject Innocetnts;
	public GameObject Deaths;
	public GameObject Click;
	public GameObject Music;
	public GameObject achButton;
	public GameObject leadButton;
	public GameObject leadScroll1;
	public GameObject leadScroll2;
	public GameObject leadScroll3;
	public GameObject achScroll;
	public GameObject exitButton;
	public GameObject modeSelect;
	public Text achievementName;
	public Text achievementDescription;
	public Text nickname;
	public Text message;
	public Text Leaderboard;
	public Text LeaderboardMonth;
	public Text LeaderboardWaves;
	public Text AcHeroicLabsist;
	public Text LevelNum;
	public Text WaveNum;
	public Text MOTD;
	public InputField fieldName;
	public InputField fieldNickname;
	public InputField fieldEmail;
	public InputField fieldPassword;
	/// <summary>
	/// The register and login flags are set only inside their success callbacks, so a failed
	/// attempt can be retried; Guest sets its flag at once.
	/// </summary>
	public bool clickedRegister = false;
	public bool clickedLogin = false;
	public bool clickedGuest = false;
	public bool playerNicknameIsSet = false;
	public bool achievementUnlocked = false;
	public bool isNewIdentificatorUploaded = false;
	public bool isSavingComplete = false;
	public bool isLoadingComplete = false;
	public bool nicknameIsInUse = false;
	public bool StatsChecked;
	public bool MOTDset;

	/// <summary>
	/// Candidate background objects; ChooseNextBackgroundToAnimate leaves exactly one of them
	/// active.
	/// </summary>
	public GameObject[] Backs;

	/// <summary>
	/// Static, so the copy taken in Awake is shared by all instances and outlives this scene
	/// object.
	/// </summary>
	public static ObscuredString menu_language;

	/// <summary>
	/// Download handles are created in Start only when online and are polled from Update, never
	/// awaited.
	/// </summary>
	private WWW englishMOTD;
	private WWW russianMOTD;
	private WWW portugueseMOTD;
	private WWW chineseMOTD;
	private WWW japaneseMOTD;
	/// <summary>
	/// Newline-separated lists of gamer IDs, read by UpdateNickname once their downloads finish.
	/// </summary>
	private WWW vips;
	private WWW bans;

	/// <summary>
	/// Text objects built by Show_Achievements; Back_From_Achievements destroys them so reopening
	/// the panel does not stack a second copy.
	/// </summary>
	private List<GameObject> achtexts = new List<GameObject>();

	void Awake () {
		// Lets push notifications that arrive while the game is open be shown as in-app alerts.
		OneSignal.EnableInAppAlertNotification(true);

		ChooseNextBackgroundToAnimate ();

		menu_language = GameData.language_settings;
	}

	void Start () {
		// Looked up by object name, so the scene must contain an object called HeroicLabs with
		// this component.
		heroicLabs = GameObject.Find ("HeroicLabs").GetComponent<HeroicLabs> ();

		// The downloads start here without waiting; Update and UpdateNickname read them only when
		// HeroicLabs.online is set, matching this guard.
		if (HeroicLabs.online) {
			englishMOTD = new WWW ("http://www.game-news.example/motd_eng.txt");
			russianMOTD = new WWW ("http://www.game-news.example/motd_rus.txt");
			portugueseMOTD = new WWW ("http://www.game-news.example/motd_por.txt");
			vips = new WWW ("http://www.game-news.example/vipsid.txt");
			bans = new WWW ("http://www.game-news.example/blacklist.txt");
		}

		// Both completion flags are cleared before CompareTimestampsAndSaveOrLoadData may run
		// below, so they start false for this menu visit.
		HeroicLabs.saved_game_data_to_online_storage = false;
		HeroicLabs.loaded_game_data_from_online_storage = false;

		Fade.GetComponent<Animator>().Play ("Fade_MenuOld");

		// A stored Registered of True with a live connection skips the form and syncs local and
		// online data; any other value shows the form. Guest also writes True, so guests take this
		// path on later starts.
		if (ObscuredPrefs.GetString ("Registered") == "True" && HeroicLabs.online) {
			registrationCanvas.SetActive (false);
			UpdateNickname ();

			heroicLabs.CompareTimestampsAndSaveOrLoadData ();
		} else if (ObscuredPrefs.GetString ("Registered") != "True" && HeroicLabs.online) {
			registrationCanvas.SetActive (true);
		}

		// Offline, every account-related control is hidden; pdTwitter is found by name and must
		// exist in the scene in that case.
		if (!HeroicLabs.online) {
			registrationCanvas.SetActive (false);
		}

		if (!HeroicLabs.online) {
			logoutButton.SetActive (false);
		}

		if (!HeroicLabs.online) {
			Frame.SetActive (false);
		}

		if (!HeroicLabs.online) {
			GameObject.Find ("pdTwitter").SetActive (false);
		}

		// ChangeLanguage sets this flag before loading scene 1, so the menu opens on Settings;
		// clearing it keeps later loads on Main.
		if (GameData.language_switched) {
			Main.SetActive (false);
			Settings.SetActive (true);

			GameData.language_switched = false;
		}
	}

	void Update () {
		// Music plays unmuted for Enabled, NoSounds and any unknown value. For NoMusic and
		// Disabled the source is kept playing but muted, so switching back only has to clear mute.
		if (GameData.audio_settings != "Disabled" && GameData.audio_settings != "NoMusic") {
			GameObject.Find ("Music").GetComponent<AudioSource> ().mute = false;
		} else {
			if (!GameObject.Find ("Music").GetComponent<AudioSource> ().isPlaying) {
				GameObject.Find ("Music").GetComponent<AudioSource> ().Play ();
			}

			GameObject.Find ("Music").GetComponent<AudioSource> ().mute = true;
		}

		// Polled every frame until the label has text; once the chosen download is done the label
		// is filled and the check stops. Languages other than the three listed fall back to
		// English.
		if (HeroicLabs.online && MOTD.text == string.Empty) {
			switch (GameData.language_settings) {
			case "English":
				if (englishMOTD.isDone) {
					MOTD.text = englishMOTD.text;
				}
				break;
			case "Russian":
				if (russianMOTD.isDone) {
					MOTD.text = russianMOTD.text;
				}
				break;
			case "Portuguese":
				if (portugueseMOTD.isDone) {
					MOTD.text = portugueseMOTD.text;
				}
				break;
			default:
				if (englishMOTD.isDone) {
					MOTD.text = englishMOTD.text;
				}
				break;
			}
		}

		// The frame follows the Main panel and is shown only when online.
		if (!Main.activeSelf) {
			Frame.gameObject.SetActive (false);
		} else if (Main.activeSelf && HeroicLabs.online) {
			Frame.gameObject.SetActive (true);
		}

		// Escape quits unless a save or load is in progress.
		if (Input.GetKeyDown (KeyCode.Escape) && !saving_loading_state.activeSelf) {
			PlayButtonSound ();
			Application.Quit ();
		}
}

	// GUI
	public void ChooseNextBackgroundToAnimate() {
		foreach (GameObject back in Backs) {
			back.transform.gameObject.SetActive (false);
		}
		// Random.Range with ints excludes the upper bound, so with four backgrounds the index is 0
		// to 3.
		Backs [Random.Range (0, Backs.Length)].SetActive (true);
	}

    public void PlayVersus() {
        PlayButtonSound();
		// Both versus scores are zeroed before loading scene 3, so each match starts at 0 to 0.
		ObscuredPrefs.SetInt("p1_versus_score", 0);
		ObscuredPrefs.SetInt("p2_versus_score", 0);
        GameObject.Find("LoadingScreen").SendMessage("LoadLevel", 3);
    }

    public void ChangeLanguage() {
        PlayButtonSound();
		// Read by Start, which opens Settings instead of Main and then clears it.
		GameData.language_switched = true;

		// Cycles English, Russian, Portuguese and back to English. An unrecognized stored value is
		// replaced by the system language if it is Russian or Portuguese, otherwise by English.
		switch (GameData.language_settings) {
		case "English":
			GameData.language_settings = "Russian";
			break;
		case "Russian":
			GameData.language_settings = "Portuguese";
			break;
		case "Portuguese":
			GameData.language_settings = "English";
			break;
		default:
			if (Application.systemLanguage == SystemLanguage.Russian) {
				GameData.language_settings = "Russian";
			} else if (Application.systemLanguage == SystemLanguage.Portuguese) {
				GameData.language_settings = "Portuguese";
			} else {
				GameData.language_settings = "English";
			}
			break;
		}

		GameObject.Find ("LoadingScreen").SendMessage("LoadLevel", 1);
    }

    public void ChangeBlood() {
        PlayButtonSound();
		// Two-state toggle; an unrecognized value becomes Enabled. The label is set in English
		// capitals before Translator.Translate is called.
		switch (GameData.blood_settings) {
		case "Enabled":
			GameData.blood_settings = "Disabled";
			Blood.GetComponent<Text>().text = "DISABLED";
			break;
		case "Disabled":
			GameData.blood_settings = "Enabled";	
			Blood.GetComponent<Text>().text = "ENABLED";
			break;
		default:
			GameData.blood_settings = "Enabled";	
			Blood.GetComponent<Text>().text = "ENABLED";
			break;
		}
		Translator.Translate ();
    }

    public void ChangeMuted() {
		// Four-step cycle: Enabled, NoSounds, NoMusic, Disabled, then Enabled again; unknown
		// values reset to Enabled. Clicks are gated by PlayButtonSound and music by Update, so for
		// example NoMusic still plays clicks while Update mutes the music.
		switch (GameData.audio_settings) {
		case "Enabled":
			GameData.audio_settings = "NoSounds";
			Muted.GetComponent<Text>().text = "MUTE SOUNDS";
			break;
		case "NoSounds":
			PlayButtonSound ();
			GameData.audio_settings = "NoMusic";
			Muted.GetComponent<Text>().text = "MUTE MUSIC";
			break;
		case "NoMusic":
			GameData.audio_settings = "Disabled";
			Muted.GetComponent<Text>().text = "DISABLED";
			break;
		case "Disabled":
			PlayButtonSound ();
			GameData.audio_settings = "Enabled";
			Muted.GetComponent<Text>().text = "ENABLED";
			break;
		default:
			PlayButtonSound ();
			GameData.audio_settings = "Enabled";
			Muted.GetComponent<Text>().text = "ENABLED";
			break;
		}

		print (GameData.audio_settings);
		Translator.Translate ();
    }

	public void Play() {
		PlayButtonSound ();
		Main.SetActive (false);
		modeSelect.SetActive (true);
	}

	public void PlayDeul() {
		// Ignored while a save or load is in progress.
		if (!saving_loading_state.activeSelf) {
			PlayButtonSound ();
			GameObject.Find ("LoadingScreen").SendMessage ("LoadLevel", 2);
		}
    }

	public void PlayBottles() {
		PlayButtonSound ();

		// The prefs flag is written only when the load actually starts, so the loaded scene can
		// tell it was entered from the menu.
		if (!saving_loading_state.activeSelf) {
			ObscuredPrefs.SetString ("LoadedBottlesSceneFromMenu", "True");
			GameObject.Find ("LoadingScreen").SendMessage ("LoadLevel", 4);
		}
	}

	public void Back_From_SelectMode() {
		PlayButtonSound ();
		modeSelect.SetActive (false);
		Main.SetActive (true);
	}
	
	public void Show_Settings() {
		PlayButtonSound ();
		Main.SetActive (false);
		Settings.SetActive (true);
	}

	public void Back_From_Settings() {
		PlayButtonSound ();
		Settings.SetActive (false);
		Main.SetActive (true);

		// Settings are saved every time the panel is closed; the coroutine belongs to the
		// HeroicLabs component, not to this menu.
		HeroicLabs.saved_game_data_to_online_storage = false;
		heroicLabs.StartCoroutine (heroicLabs.SaveEverything ());
	}

	public void Show_Statistics() {
		PlayButtonSound ();
		Main.SetActive (false);
		Statistics.SetActive (true);

		// Offline, the leaderboard and achievement buttons are only greyed; their handlers check
		// HeroicLabs.online themselves.
		if (!HeroicLabs.online) {
			achButton.GetComponent<Text> ().color = Color.grey;
			leadButton.GetComponent<Text> ().color = Color.grey;
		}

		LevelNum.text = GameData.level.ToString();

		// Both rank requests are asynchronous, so the labels fill when their callbacks run. On
		// success the score goes through ToString and TryParse; text that does not parse yields 0,
		// which is then stored as the high wave. On failure the cached GameData value is shown.
		HeroicLabs.session.LeaderboardAndRank (HeroicLabs.waves_leaderboard, success => {
			int wave;
			int.TryParse(success.Rank.Score.ToString(), out wave);
			GameData.high_wave = wave;

			WaveNum.text = GameData.high_wave.ToString();
		}, (status, reason) => {
			WaveNum.text = GameData.high_wave.ToString ();

			// Status 500 and above is logged as an error and lower codes as a warning; every
			// failure callback in this file uses the same split.
			if (status >= 500)
				Debug.LogError (status + ": " + reason);
			else
				Debug.LogWarning (status + ": " + reason);
		});

		// Same pattern as the wave request, updating GameData.high_score and the HiScore label.
		HeroicLabs.session.LeaderboardAndRank (HeroicLabs.lifetime_leaderboard, success => {
			int score;
			int.TryParse(success.Rank.Score.ToString(), out score);
			GameData.high_score = score;
			HiScore.GetComponent<Text>().text = GameData.high_score.ToString();
		}, (status, reason) => {
			HiScore.GetComponent<Text>().text = GameData.high_score.ToString();

			if (status >= 500)
				Debug.LogError (status + ": " + reason);
			else
				Debug.LogWarning (status + ": " + reason);
		});

		// Local counters are shown at once, without waiting for the requests above.
		Shots.GetComponent<Text>().text = GameData.shots_made.ToString();
		Innocetnts.GetComponent<Text>().text = GameData.innocents_died.ToString();
		Deaths.GetComponent<Text>().text = GameData.deaths.ToString();
	}

	public void Back_From_Statistics() {
		PlayButtonSound ();
		Statistics.SetActive (false);
		Main.SetActive (true);
	}

	public void Show_Leaderboards() {
		if (HeroicLabs.online) {
			// Cleared first because every page below appends to these texts; without it, reopening
			// the panel would duplicate the lists.
			Leaderboard.GetComponent<Text>().text = null;
			LeaderboardMonth.GetComponent<Text>().text = null;
			LeaderboardWaves.GetComponent<Text>().text = null;

			PlayButtonSound ();
			Statistics.SetActive (false);
			Leaderboards.SetActive (true);

			// Lifetime
			GameUp.Client.Leaderboard ((string)HeroicLabs.lifetime_leaderboard, 50, 0, false, leaderboard => {
				var enumerator = leaderboard.GetEnumerator();
				// The enumerator is advanced once per entry, with Entries.Length as the count.
				// Format 000 pads scores to at least three digits: 7 becomes 007, while 1234 stays
				// 1234.
				for (int i = 0; i < leaderboard.Entries.Length; i++)
				{
					enumerator.MoveNext();
					var text = Leaderboard.GetComponent<Text>();
					text.text = text.text + enumerator.Current.Score.ToString("000") + "  " + enumerator.Current.Name + "\n";
				}

				GameUp.Client.Leaderboard ((string)HeroicLabs.lifetime_leaderboard, 50, 50, false, leaderboard2 => {
					var enumerator2 = leaderboard2.GetEnumerator();
					for (int i = 0; i < leaderboard2.Entries.Length; i++)
					{
						enumerator2.MoveNext();
						var text = Leaderboard.GetComponent<Text>();
						text.text = text.text + enumerator2.Current.Score.ToString("000") + "  " + enumerator2.Current.Name + "\n";
					}

					GameUp.Client.Leaderboard ((string)HeroicLabs.lifetime_leaderboard, 50, 100, false, leaderboard3 => {
						var enumerator3 = leaderboard3.GetEnumerator();
						for (int i = 0; i < leaderboard3.Entries.Length; i++)
						{
							enumerator3.MoveNext();
							var text = Leaderboard.GetComponent<Text>();
							text.text = text.text + enumerator3.Current.Score.ToString("000") + "  " + enumerator3.Current.Name + "\n";
						}

						GameUp.Client.Leaderboard ((string)HeroicLabs.lifetime_leaderboard, 50, 150, false, leaderboard4 => {
							var enumerator4 = leaderboard4.GetEnumerator();
							for (int i = 0; i < leaderboard4.Entries.Length; i++)
							{
								enumerator4.MoveNext();
								var text = Leaderboard.GetComponent<Text>();
								text.text = text.text + enumerator4.Current.Score.ToString("000") + "  " + enumerator4.Current.Name + "\n";
							}
						}, (status, reason) => {
							if (status >= 500)
								Debug.LogError (status + ": " + reason);
							else
								Debug.LogWarning (status + ": " + reason);
						});
					}, (status, reason) => {
						if (status >= 500)
							Debug.LogError (status + ": " + reason);
						else
							Debug.LogWarning (status + ": " + reason);
					});
				}, (status, reason) => {
					if (status >= 500)
						Debug.LogError (status + ": " + reason);
					else
						Debug.LogWarning (status + ": " + reason);
				});
			}, (status, reason) => {
				if (status >= 500)
					Debug.LogError (status + ": " + reason);
				else
					Debug.LogWarning (status + ": " + reason);
				});


			// Monthly
			GameUp.Client.Leaderboard ((string)HeroicLabs.monthly_leaderboard, 50, 0, false, leaderboard => {
				var enumerator = leaderboard.GetEnumerator();
				for (int i = 0; i < leaderboard.Entries.Length; i++)
				{
					enumerator.MoveNext();
					var text = LeaderboardMonth.GetComponent<Text>();
					text.text = text.text + enumerator.Current.Score.ToString("000") + "  " + enumerator.Current.Name + "\n";
				}

				GameUp.Client.Leaderboard ((string)HeroicLabs.monthly_leaderboard, 50, 50, false, leaderboard2 => {
					var enumerator2 = leaderboard2.GetEnumerator();
					for (int i = 0; i < leaderboard2.Entries.Length; i++)
					{
						enumerator2.MoveNext();
						var text = LeaderboardMonth.GetComponent<Text>();
						text.text = text.text + enumerator2.Current.Score.ToString("000") + "  " + enumerator2.Current.Name + "\n";
					}

					GameUp.Client.Leaderboard ((string)HeroicLabs.monthly_leaderboard, 50, 100, false, leaderboard3 => {
						var enumerator3 = leaderboard3.GetEnumerator();
						for (int i = 0; i < leaderboard3.Entries.Length; i++)
						{
							enumerator3.MoveNext();
							var text = LeaderboardMonth.GetComponent<Text>();
							text.text = text.text + enumerator3.Current.Score.ToString("000") + "  " + enumerator3.Current.Name + "\n";
						}

						GameUp.Client.Leaderboard ((string)HeroicLabs.monthly_leaderboard, 50, 150, false, leaderboard4 => {
							var enumerator4 = leaderboard4.GetEnumerator();
							for (int i = 0; i < leaderboard4.Entries.Length; i++)
							{
								enumerator4.MoveNext();
								var text = LeaderboardMonth.GetComponent<Text>();
								text.text = text.text + enumerator4.Current.Score.ToString("000") + "  " + enumerator4.Current.Name + "\n";
							}
						}, (status, reason) => {
								if (status >= 500)
									Debug.LogError (status + ": " + reason);
								else
									Debug.LogWarning (status + ": " + reason);
							});
					}, (status, reason) => {
							if (status >= 500)
								Debug.LogError (status + ": " + reason);
							else
								Debug.LogWarning (status + ": " + reason);
						});
				}, (status, reason) => {
						if (status >= 500)
							Debug.LogError (status + ": " + reason);
						else
							Debug.LogWarning (status + ": " + reason);
					});
			}, (status, reason) => {
					if (status >= 500)
						Debug.LogError (status + ": " + reason);
					else
						Debug.LogWarning (status + ": " + reason);
				});


			// Waves
			GameUp.Client.Leaderboard ((string)HeroicLabs.waves_leaderboard, 50, 0, false, leaderboard => {
				var enumerator = leaderboard.GetEnumerator();
				for (int i = 0; i < leaderboard.Entries.Length; i++)
				{
					enumerator.MoveNext();
					var text = LeaderboardWaves.GetComponent<Text>();
					text.text = text.text + enumerator.Current.Score.ToString("000") + "  " + enumerator.Current.Name + "\n";
				}

				GameUp.Client.Leaderboard ((string)HeroicLabs.waves_leaderboard, 50, 50, false, leaderboard2 => {
					var enumerator2 = leaderboard2.GetEnumerator();
					for (int i = 0; i < leaderboard2.Entries.Length; i++)
					{
						enumerator2.MoveNext();
						var text = LeaderboardWaves.GetComponent<Text>();
						text.text = text.text + enumerator2.Current.Score.ToString("000") + "  " + enumerator2.Current.Name + "\n";
					}

					GameUp.Client.Leaderboard ((string)HeroicLabs.waves_leaderboard, 50, 100, false, leaderboard3 => {
						var enumerator3 = leaderboard3.GetEnumerator();
						for (int i = 0; i < leaderboard3.Entries.Length; i++)
						{
							enumerator3.MoveNext();
							var text = LeaderboardWaves.GetComponent<Text>();
							text.text = text.text + enumerator3.Current.Score.ToString("000") + "  " + enumerator3.Current.Name + "\n";
						}

						GameUp.Client.Leaderboard ((string)HeroicLabs.waves_leaderboard, 50, 150, false, leaderboard4 => {
							var enumerator4 = leaderboard4.GetEnumerator();
							for (int i = 0; i < leaderboard4.Entries.Length; i++)
							{
								enumerator4.MoveNext();
								var text = LeaderboardWaves.GetComponent<Text>();
								text.text = text.text + enumerator4.Current.Score.ToString("000") + "  " + enumerator4.Current.Name + "\n";
							}
						}, (status, reason) => {
							if (status >= 500)
								Debug.LogError (status + ": " + reason);
							else
								Debug.LogWarning (status + ": " + reason);
						});
					}, (status, reason) => {
						if (status >= 500)
							Debug.LogError (status + ": " + reason);
						else
							Debug.LogWarning (status + ": " + reason);
					});
				}, (status, reason) => {
					if (status >= 500)
						Debug.LogError (status + ": " + reason);
					else
						Debug.LogWarning (status + ": " + reason);
				});
			}, (status, reason) => {
				if (status >= 500)
					Debug.LogError (status + ": " + reason);
				else
					Debug.LogWarning (status + ": " + reason);
				});
		}
	}

	public void Back_From_Leaderboards() {
		PlayButtonSound ();
		Leaderboards.SetActive (false);
		Statistics.SetActive (true);
	}

	public void Show_Achievements () {
		if (HeroicLabs.online) {
			PlayButtonSound ();
			Statistics.SetActive (false);

			AcHeroicLabsist.text = string.Empty;

			Achievements.SetActive (true);

			// Only completed achievements get rows, each made of a name text and a description
			// text.
			HeroicLabs.session.Achievements (al => {
				var enumerator = al.GetEnumerator ();
				float y = 0f;
				// i starts at 1 and runs while i - 1 is below Length, so the body runs once per
				// achievement.
				for (int i = 1; i - 1 < al.Achievements.Length; i++) {
					enumerator.MoveNext ();
					if (enumerator.Current.IsCompleted ()) {
						var childObject = new GameObject ();
						childObject.transform.SetParent (achs.transform, false);
						// Rows go downward: the name sits at -50 - y and its description 40 units
						// lower, and y grows by 100 per completed achievement, so the second one
						// uses -150 and -190.
						childObject.transform.localPosition = new Vector3 (0, -50f - y);
						childObject.AddComponent<Text> ();
						// The font is copied from the back button and the name colour from the
						// nickname label, so the new texts match the existing UI.
						childObject.GetComponent<Text> ().font = achbkbut.GetComponent<Text> ().font;
						childObject.GetComponent<Text> ().alignByGeometry = true;
						childObject.GetComponent<Text> ().horizontalOverflow = HorizontalWrapMode.Overflow;
						childObject.GetComponent<Text> ().verticalOverflow = VerticalWrapMode.Overflow;
						childObject.GetComponent<Text> ().lineSpacing = 1.1f;
						childObject.GetComponent<Text> ().fontSize = 30;
						childObject.GetComponent<Text> ().alignment = TextAnchor.UpperCenter;
						childObject.GetComponent<Text> ().color = nickname.color;
						childObject.GetComponent<Text> ().text = enumerator.Current.Name;
						// Recorded so Back_From_Achievements can destroy it.
						achtexts.Add(childObject);

						var childObject2 = new GameObject ();
						childObject2.transform.SetParent (achs.transform, false);
						childObject2.transform.localPosition = new Vector3 (0, -90f - y);
						childObject2.AddComponent<Text> ();
						childObject2.GetComponent<Text> ().font = achbkbut.GetComponent<Text> ().font;
						childObject2.GetComponent<Text> ().alignByGeometry = true;
						childObject2.GetComponent<Text> ().horizontalOverflow = HorizontalWrapMode.Overflow;
						childObject2.GetComponent<Text> ().verticalOverflow = VerticalWrapMode.Overflow;
						childObject2.GetComponent<Text> ().lineSpacing = 1.1f;
						childObject2.GetComponent<Text> ().fontSize = 30;
						childObject2.GetComponent<Text> ().alignment = TextAnchor.UpperCenter;
						childObject2.GetComponent<Text> ().text = enumerator.Current.Name;
						childObject2.GetComponent<Text> ().text = enumerator.Current.Description;
						achtexts.Add(childObject2);

						y += 100;
					}
				}
				Translator.Translate ();
			}, (status, reason) => {
				if (status >= 500)
					Debug.LogError (status + ": " + reason);
				else
					Debug.LogWarning (status + ": " + reason);
				});
		}
	}

	public void Back_From_Achievements() {
		// The created rows are destroyed and the list emptied before the panel closes, so the next
		// Show_Achievements starts from an empty panel.
		for (int i = 0; i < achtexts.Count; i++) {
			Destroy(achtexts[i]);
		}
		achtexts.Clear ();

		PlayButtonSound ();
		Achievements.SetActive (false);
		Statistics.SetActive (true);
	}

	public void Show_Credits() {
		PlayButtonSound ();
		Credits.SetActive (true);
		Main.SetActive (false);
	}

	public void Back_From_Credits() {
		PlayButtonSound ();
		Credits.SetActive (false);
		Main.SetActive (true);
	}

	public void Exit() {
		// Ignored while a save or load is in progress.
		if (!saving_loading_state.activeSelf) {
			PlayButtonSound ();
			Application.Quit ();
		}
	}
	
	// Sounds
	public void PlayButtonSound() {
		// Clicks play for Enabled, NoMusic and unknown values, and are silent for NoSounds and
		// Disabled; the Click object is found by name on each call.
		if (GameData.audio_settings != "Disabled" && GameData.audio_settings != "NoSounds") {
			GameObject.Find ("Click").GetComponent<AudioSource>().Play();
		}
	}

	public void PlayRegisterAnimation() {
		// The three form animations play named states, which must exist in the registration
		// canvas's animator.
		registrationCanvas.GetComponent<Animator> ().Play ("ShowRegistrationForm");
	}

	public void PlayLoginAnimation() {
		registrationCanvas.GetComponent<Animator> ().Play ("ShowLoginForm");
	}

	public void BackToFirstForm() {
		registrationCanvas.GetComponent<Animator> ().Play ("Back");
	}

	public void ShowQuestion() {
		question.SetActive(true);
	}

	public void HideQuestion() {
		question.SetActive(false);
	}

	// Registration & Login
	public void RecoverPassword() {
		// Sends a reset for the address typed in the email field; success only logs.
		GameUp.Client.ResetEmailAccount(fieldEmail.text, () => {
			print ("email account password sent to " + fieldEmail.text);
		}, (status, reason) => {
			if (status >= 500)
				Debug.LogError (status + ": " + reason);
			else
				Debug.LogWarning (status + ": " + reason);
		});
	}

	public void Register () {
		// Set only on success, so a failed registration can be retried, but clicks while a request
		// is pending are not blocked.
		if (!clickedRegister) {
			// The password field is passed twice, as password and confirmation, together with the
			// current session and the typed name and nickname.
			GameUp.Client.CreateEmailAccount(fieldEmail.text, fieldPassword.text, fieldPassword.text, fieldName.text, fieldNickname.text, HeroicLabs.session, registrationSession => {
				ObscuredPrefs.SetString ("Registered", "True");
				print ("Player registered, session created, logged in.");

				clickedRegister = true;

				HeroicLabs.session = registrationSession;
				// Persisted in ObscuredPrefs under Session, alongside the Registered flag.
				ObscuredPrefs.SetString ("Session", HeroicLabs.session.Serialize ());

				// A new account starts by saving local progress, while Login loads instead; this
				// coroutine runs on the menu, unlike the other save and load calls.
				StartCoroutine (heroicLabs.SaveEverything ());

				UpdateNickname ();

				registrationCanvas.SetActive (false);
			}, (status, reason) => {
				if (status >= 500)
					Debug.LogErrorFormat ("The request failed with '{0}' and '{1}'.", status, reason);
				else
					Debug.LogWarning (status + ": " + reason);

				// The server's reason is shown in capitals and the Error animation plays on the
				// message.
				message.text = reason;
				message.text = message.text.ToUpper ();
				message.gameObject.GetComponent<Animator> ().Play ("Error");
			});
		}
	}

	public void Login () {
		if (!clickedLogin) {
			PlayButtonSound ();

			GameUp.Client.LoginEmail (fieldEmail.text, fieldPassword.text, loginSession => {
				clickedLogin = true;

				ObscuredPrefs.SetString ("Registered", "True");

				HeroicLabs.session = loginSession;
				ObscuredPrefs.SetString ("Session", HeroicLabs.session.Serialize ());

				print ("Logged in, using fields data.");

				// Login loads stored data rather than saving, the opposite of Register.
				heroicLabs.StartCoroutine (heroicLabs.LoadEverything ());

				UpdateNickname ();

				registrationCanvas.SetActive (false);
			}, (status, reason) => {
				if (status >= 500)
					Debug.LogErrorFormat ("The request failed with '{0}' and '{1}'.", status, reason);
				else
					Debug.LogWarning (status + ": " + reason);

				message.text = reason;
				message.text = message.text.ToUpper ();
				message.gameObject.GetComponent<Animator> ().Play ("Error");
			});
		}
	}

	public void Guest() {
		if (!clickedGuest) {
			// Marks the player Registered without creating an account, so later starts skip the
			// form. The flag and clickedGuest are set before anything else, so repeated clicks do
			// nothing.
			ObscuredPrefs.SetString ("Registered", "True");

			clickedGuest = true;
			PlayButtonSound ();

			registrationCanvas.SetActive (false);

			heroicLabs.StartCoroutine (heroicLabs.LoadEverything ());

			UpdateNickname ();
		}
	}

	public void Logout() {
		PlayButtonSound ();

		// Clearing Registered makes the next Start show the registration form; the timestamp is
		// reset to the string 0.
		ObscuredPrefs.SetString ("Registered", "False");
		GameData.timestamp = 0.ToString();
		// The scene load is requested before the anonymous login below completes; the login
		// callback does not depend on the menu.
		GameObject.Find ("LoadingScreen").SendMessage("LoadLevel", 1);

		// Signs in again with the device ID and stores that session, so a session still exists
		// after logout.
		GameUp.Client.LoginAnonymous (
			GameData.device_uid,
			AnonymousSession => {
				print ("Logged out and logged in as guest.");

				HeroicLabs.session = AnonymousSession;

				ObscuredPrefs.SetString ("Session", HeroicLabs.session.Serialize ());
			}, 
			(status, reason) => {
				if (status >= 500)
					Debug.LogError (status + ": " + reason);
				else
					Debug.LogWarning (status + ": " + reason);
			});
	}

	private void UpdateNickname() {
		// Offline, the nickname label is hidden instead.
		if (HeroicLabs.online) {
			HeroicLabs.session.Gamer (gamer => {
				nickname.text = gamer.Nickname;

				// Lists are checked only if their downloads have finished; otherwise the stored
				// VIP and Cheater flags keep their old values. Each line is compared whole against
				// GamerId.
				if (vips.isDone) {
					var splitvips = vips.text.Split ('\n').ToList<string> ();
					for (int i = 0; i < splitvips.Count; i++) {
						if (gamer.GamerId == splitvips[i]) {
							print (splitvips[i] + " is VIP, disabling ads for this player.");
							// Stored in prefs and shown as a second line under the nickname.
							ObscuredPrefs.SetString ("VIP", "True");
							nickname.text = gamer.Nickname + "\nVIP";
						}
					}
				}
				// Stops at the first matching line. Each line before a match writes Cheater as
				// False, so the final value is True if any line matches and False otherwise.
				if (bans.isDone) {
					var splitbans = bans.text.Split ('\n').ToList<string> ();
					for (int i = 0; i < splitbans.Count; i++) {
						if (gamer.GamerId == splitbans[i]) {
							print (splitbans [i] + " is cheater, spamming ads for this player.");
							ObscuredPrefs.SetString ("Cheater", "True");
							nickname.text = gamer.Nickname + "\n:(";

							// A banned player gets slowed music, no menu backgrounds and a dark
							// red camera background.
							GameObject.Find ("Music").GetComponent<AudioSource> ().pitch = 0.2f;
							GameObject.Find ("Backgrounds").SetActive (false);
							Camera.main.backgroundColor = new Color (0.2f, 0, 0, 0);
							print ("cheater true");

							break;
						} else {
							ObscuredPrefs.SetString ("Cheater", "False");
							print ("cheater false");
						}
					}
				}

				// The nickname is stored on every successful fetch, whatever the list checks
				// found.
				ObscuredPrefs.SetString ("Nickname", gamer.Nickname);
			}, (status, reason) => {
				if (status >= 500)
					Debug.LogError (status + ": " + reason);
				else
					Debug.LogWarning (status + ": " + reason);
			});
		} else {
			nickname.gameObject.SetActive (false);
		}
	}
}
