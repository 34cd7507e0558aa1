/*
 * Swaps English UI strings for Russian ones in place, by exact match on the whole current text of
 * every loaded Text and InputField object. A component on a persistent object runs after each
 * scene load. On build index 3 it first rewrites InputField values, and then on every scene it
 * runs the shared Translate pass over Text components. Both passes read the static
 * GameData.language_settings and change nothing unless it equals "Russian". None of the
 * replacement texts is itself a key, so running a pass twice leaves already-translated text as it
 * is, and Translate can be called again whenever new English text appears.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The only per-instance state is the GameObject it lives on. If a second instance existed, each
/// pass would simply run twice, and the second run would find nothing left to match.
/// </summary>
public class Translator : MonoBehaviour {
	static Dictionary<string,int> translationIndex;

	/// <summary>
	/// Keeping the GameObject across scene loads is what lets OnLevelWasLoaded below fire for later
	/// scenes. Without it, the component would be destroyed along with its first scene, and nothing
	/// loaded afterwards would be translated.
	/// </summary>
	void Awake (){
		DontDestroyOnLoad (this.gameObject);
	}
	/// <summary>
	/// Unity calls this after a scene has loaded, so the new scene's objects already exist when the
	/// FindObjectsOfTypeAll lookups below run.
	/// </summary>
	void OnLevelWasLoaded(){
		// Input fields are rewritten only when the active scene has build index 3; every other
		// scene goes straight to the Text pass. For example, loading build index 2 runs Translate
		// alone.
		if (SceneManager.GetActiveScene ().buildIndex == 3) {
			TranslateInputFields ();
		}
		// This runs for every scene, including index 3 right after the input pass, so labels shown
		// by Text components are translated everywhere.
		Translate ();
	}
	/// <summary>
	/// Finds every loaded InputField and replaces its value when it equals one of four English
	/// prompts exactly. Matching is case-sensitive and covers the whole string, so "Name" or "NAME
	/// " with a trailing space stays untouched.
	/// </summary>
	void TranslateInputFields(){
		// Resources.FindObjectsOfTypeAll returns inactive objects as well as active ones, so
		// fields on panels that are hidden at load time are covered too.
		InputField[] objs = Resources.FindObjectsOfTypeAll <InputField>();
		foreach(InputField stuff in objs){
			// The language check sits inside the loop. With any other setting, the loop still
			// visits every field but changes nothing.
			if(GameData.language_settings == "Russian")
			{

				// A string switch compares with ordinal equality. Case labels must be unique
				// within one switch, so the compiler rejects a second entry for the same English
				// key.
				switch (stuff.text){
				case "NAME":
					stuff.text = "ИМЯ";
					break;

				case "NICKNAME":
					stuff.text = "ПСЕВДОНИМ";
					break;

				case "EMAIL":
					stuff.text = "ЭЛЕКТРОННАЯ ПОЧТА";
					break;

				// This key exists only here. The Text pass has a plain "PASSWORD" entry but none
				// for this longer prompt, so a Text component showing it stays in English.
				case "PASSWORD (8 CHARACTERS OR MORE)":
					stuff.text = "ПАРОЛЬ (НЕ МЕНЕЕ 8 СИМВОЛОВ)";
					break;

				}
			}
		}
		// The log line depends only on the setting, not on whether any field matched. A setting
		// that is neither English nor Russian still prints it even though nothing changed.
		if(GameData.language_settings != "English"){
			print ("Translated input fields.");
		}
	}
	/// <summary>
	/// Static and public, so it can run without an instance. Each call walks every loaded Text
	/// component, not just new ones. Each matched component gets its text replaced, and for a few
	/// keys its fontSize is changed as well.
	/// </summary>
	public static void Translate(){

		// Inactive Text components are included, so panels that are switched on later already
		// carry Russian text when they appear.
		Text[] objs = Resources.FindObjectsOfTypeAll <Text>();
		foreach(Text stuff in objs){
			// Any setting other than exactly "Russian" (case-sensitive) leaves every Text
			// unchanged.
			if(GameData.language_settings == "Russian")
			{

				// Keys must match the authored text character for character, including escaped
				// newlines, rich-text tags and spacing. A label edited in a scene or prefab
				// without updating its key here stays in English. Replacements need not keep the
				// same line breaks; "QUIT TO MENU" becomes two lines, for instance.
				switch (stuff.text){

				// Status and error messages are matched as complete sentences, so a change in
				// punctuation or wording on the English side stops the replacement.
				case "Your device is not connected to the internet. You can create a guest account and register with that account when connection is restored.":
					stuff.text = "Для регистрации необходимо подключение к интернету, но Вы можете выполнить вход в качестве гостя и выполнить регистрацию позднее.";
				break;

				case "The supplied UserName has already been taken by another player.":
					stuff.text = "Такое имя пользователя уже было занято другим игроком.";
				break;

				// The key includes the " \n \n " spacing exactly as written. The replacement drops
				// those line breaks and folds the rules into one paragraph.
				case "One or more of the provided fields were not correctly formatted. \n \n Name & NickName: 3-50 alpha, numeric, underscore or dash characters \n Email: Unique email address \n Password: 6 - 50 characters":
					stuff.text = "Одно из полей заполнено неверно. Имя и псевдоним не могут быть меньше 3 и более 50 символов и включать что-то кроме цифр, букв, подчеркивания и тире. Пароль должен быть не менее 6 символов.";
				break;

				case "The supplied Email address has already been taken by another player.":
					stuff.text = "Указанная почта уже была использована ранее.";
				break;

				case "Email and password combination was not found.":
					stuff.text = "Указанных почты и пароля не найдено в базе.";
				break;

				case "The provided field was not correctly formatted. \n \n NickName: 3-50 alpha, numeric, underscore or dash characters.":
					stuff.text = "Псевдоним указан неверено. Псевдоним не может быть меньше 3 и более 50 символов и включать что-то кроме цифр, букв, подчеркивания и тире.";
				break;

				case "WARNING! LOGING IN WITH ANOTHER ACCOUNT WILL RESULT IN LOSS OF ALL PROGRESS OF THE CURRENT GUEST!":
					stuff.text = "ВНИМАНИЕ! ВХОД В КАЧЕСТВЕ ДРУГОГО ПОЛЬЗОВАТЕЛЯ ПЕРЕЗАПИШЕТ ВАШИ ДАННЫЕ ЕГО ДАННЫМИ!";
				break;

				case "Please read and agree to the privacy policy before registering":
					stuff.text = "Прочтите и согласитесь с политикой конфиденциальности перед регистрацией";
				break;

				case "I agree with the privacy policy":
					stuff.text = "Я СОГЛАСЕН С ПОЛИТИКОЙ КОНФИДЕНЦИАЛЬНОСТИ";
				break;

				case "PROFILE":
					stuff.text = "АККАУНТ";
					break;


				case "PLAYER INFORMATION":
					stuff.text = "ИНФОРМАЦИЯ АККАУНТА";
					break;


				case "Show privacy policy":
					stuff.text = "ПОКАЗАТЬ ПОЛИТИКУ КОНФИДЕНЦИАЛЬНОСТИ";
					break;

				case "Leaderboards are unavailable at this time.":
					stuff.text = "ТАБЛИЦЫ РЕКОРДОВ СЕЙЧАС НЕ ДОСТУПНЫ";
					break;

				case "CONNECTED":
					stuff.text = "ПОДКЛЮЧЕНО";
					break;

				// This case and the next map two different English keys to the same Russian text,
				// so after translation both states display identically.
				case "NOT CONNECTED":
					stuff.text = "НЕТ СОЕДИНЕНИЯ";
					break;

				case "UNABLE TO CONNECT":
					stuff.text = "НЕТ СОЕДИНЕНИЯ";
					break;

				case "CAN'T CONNECT":
					stuff.text = "НЕ МОЖЕТ ПОДКЛЮЧИТЬСЯ";
					break;

				// The key contains rich-text color tags and literal newlines. The tags are copied
				// unchanged into the replacement, so the highlighted word keeps its color, while
				// the line breaks fall in different places.
				case "You're playing the prequel of <color=#FF8C00FF>DEUL</color>, this original\nversion has been uploaded because of players\nrequests, you can get the newer version\nby tapping here":
					stuff.text = "Вы играете в оригинальную версию <color=#FF8C00FF>DEUL</color>,\nкоторая была загружена в связи\nс многочисленными просьбами игроков,\nвы можете загрузить новую версию\nнажав на это сообщение";
					break;

				case "Soon":
					stuff.text = "Скоро";
					break;

				// The spaced-out letters, with two spaces between each, are part of the key, and a
				// different number of spaces will not match.
				case "O  r  i  g  i  n  s":
					stuff.text = "Н  А  Ч  А  Л  О";
					break;

				case "PLEASE, WAIT A MOMENT,\nWE'RE SAVING YOUR GAME DATA\nTO THE GAME SERVER":
					stuff.text = "СЕКУНДОЧКУ, МЫ СОХРАНЯЕМ\nВАШИ ИГРОВЫЕ ДАННЫЕ\nНА СЕРВЕРЕ";
					break;

				case "PLEASE, WAIT A MOMENT,\nWE'RE LOADING YOUR GAME DATA\nFROM THE GAME SERVER":
					stuff.text = "СЕКУНДОЧКУ, МЫ ЗАГРУЖАЕМ\nВАШИ ИГРОВЫЕ ДАННЫЕ\nС СЕРВЕРА";
					break;

				case "PLEASE, WAIT A MOMENT,\nWE'RE CHECKING YOUR GAME DATA\nON THE GAME SERVER":
					stuff.text = "СЕКУНДОЧКУ, МЫ ПРОВЕРЯЕМ\nВАШИ ИГРОВЫЕ ДАННЫЕ\nНА СЕРВЕРЕ";
					break;

				case "RESET TUTORIALS":
					stuff.text = "СБРОСИТЬ ОБУЧЕНИЕ";
					break;

				case "CHECKING":
					stuff.text = "ПРОВЕРКА";
					break;

				case "TOO EARLY":
					stuff.text = "СЛИШКОМ РАНО";
					break;

				case "LOAD ->":
					stuff.text = "ВЫБРАТЬ ->";
					break;

				case "PURCHASE ->":
					stuff.text = "КУПИТЬ ->";
					break;

				case "INFINITE":
					stuff.text = "БЕСКОНЕЧНЫЕ";
					break;

				case "KEEP LEVELING UP TO UNLOCK NEW ENEMIES AND AMMO IN BULLET SHOP":
					stuff.text = "ПРОДОЛЖАЙТЕ ПОЛУЧАТЬ УРОВНИ ЧТОБЫ ОТКРЫТЬ НОВЫХ ВРАГОВ И ПАТРОНЫ В МАГАЗИНЕ ПУЛЬ";
					break;

				case "INCREASE CHANCE OF ENEMIES MISFIRES AND INNOCENTS":
					stuff.text = "ПОВЫСИТЬ ШАНС ОСЕЧЕК СОПЕРНИКОВ И ШАНС ПОЯВЛЕНИЯ НЕВИНОВНЫХ";
					break;

				case "INCREASE SPEED OF YOUR BULLETS, OBVIOUSLY":
					stuff.text = "УВЕЛИЧИТЬ СКОРОСТЬ ВАШИХ ПУЛЬ, ОЧЕВИДНО ЖЕ";
					break;

				case "public early access, still in development":
					stuff.text = "открытый ранний доступ, игра в разработке";
					break;

				// Whole tutorial paragraphs are matched as single keys, so changing even one
				// character of the English paragraph leaves it untranslated.
				case "HELLO! IN THIS MODE YOU MAY COMPETE AGAINST YOUR FRIENDS USING A SINGLE DEVICE. PLAYER AT LEFT CONTROLS THE RIGHT CHARACTER AND PLAYER AT RIGHT CONTROLS THE LEFT CHARACTER. I KNOW, I KNOW, IT MAY BE A LITTLE BIT CONFUSING AT START, BUT YOU WILL FIGURE IT OUT! WHEN THE LIGHT IS ON IT MEANS IT'S TIME TO SHOOT, OTHERWISE YOU'LL GET MISFIRE PENALTY. OH, AND PLEASE, DON'T SHOOT THE BULB, OUR GUY IS PRETTY TIRED OF REPLACING THEM ALL THE TIME. THANK YOU.":
					stuff.text = "ПРИВЕТ! В ЭТОМ РЕЖИМЕ ВЫ МОЖЕТЕ ИГРАТЬ ВМЕСТЕ С ВАШИМИ ДРУЗЬЯМИ ИСПОЛЬЗУЯ ОДНО УСТРОЙСТВО. ИГРОК СЛЕВА УПРАВЛЯЕТ ПЕРСОНАЖЕМ СПРАВА И НАОБОРОТ. Я ЗНАЮ, ЗНАЮ, СЛЕГКА ЗАПУТАННО, НО ВЫ РАЗБЕРЕТЕСЬ! КОГДА ЗАГОРИТСЯ СВЕТ - ПРИШЛО ВРЕМЯ СТРЕЛЯТЬ, ЕСЛИ ВЫ ПОПРОБУЙТЕ ВЫСТРЕЛИТЬ РАНЬШЕ, ТО ПОЛУЧИТЕ ОСЕЧКИ В КАЧЕСТВЕ ШТРАФА! А, И ДА, ПОЖАЛУЙСТА, НЕ СТРЕЛЯЙТЕ В ЛАМПОЧКУ, НАШ ПАРЕНЬ УСТАЛ ИХ МЕНЯТЬ. СПАСИБО.";
					break;

				case "HELLO! IN THIS MODE YOU HAVE TO DEFEAT THE DOLL AT RIGHT. YOU CONTROL THE ONE AT LEFT. TO CONTROL YOUR DOLL SIMPLY DRAG IT AROUND USING YOUR ALMIGHTY FINGER! YOU CAN PUNCH AND KICK THE OTHER DOLL, BUT BE CAREFUL, IT MAY DO THIS TO YOUR DOLL AS WELL! FOR SUCCESSFUL HIT YOUR GET SOME FAME TOKENS TO SPEND IN 'BEAT THE RECORD' MODE. WHEN THE BATTLE HAS ENDED, THE CROWD WILL TELL YOU IF YOU LOST OR WON. HAVE FUN!":
					stuff.text = "ПРИВЕТ! В ЭТОМ РЕЖИМЕ ВАМ НУЖНО ОДОЛЕТЬ КУКЛУ СПРАВА. ВЫ КОНТРОЛИРУЕТЕ ТУ, ЧТО СЛЕВА. ЧТОБЫ УПРАВЛЯТЬ ВАШЕЙ КУКЛОЙ ПРОСТО ТАСКАЙТЕ ЕЕ ЗА ЧАСТИ ТЕЛА, ИСПОЛЬЗУЯ СВОЙ ПАЛЕЦ ВСЕВЛАСТИЯ! ВЫ МОЖЕТЕ БИТЬ РУКАМИ И ПИНАТЬСЯ, ОДНАКО, ДРУГАЯ КУКЛА МОЖЕТ ТО ЖЕ! ЗА УСПЕШНОЕ НАНЕСЕНИЕ УДАРА ВЫ БУДЕТЕ ПОЛУЧАТЬ ЖЕТОНЫ, КОТОРЫЕ ПОСЛЕ СМОЖЕТЕ ПОТРАТИТЬ В РЕЖИМЕ ИГРЫ НА РЕКОРД. В КОНЦЕ ПОЕДИНКА ТОЛПА СООБЩИТ ВАМ ПРОИГРАЛИ ВЫ ИЛИ ВЫИГРАЛИ. РАЗВЛЕКАЙТЕСЬ!";
					break;

				case "WARNING! PLAYING AS GUEST WON'T ALLOW YOU TO RESTORE YOUR GAME PROGRESS IF YOU RE-INSTALL THE GAME OR CONTINUE YOUR GAME ON OTHER DEVICES, BUT YOU CAN REGISTER ANYTIME AND YOUR PROGRESS WILL BE SAVED.":
					stuff.text = "ВНИМАНИЕ! ПРИ ИГРЕ В КАЧЕСТВЕ ГОСТЯ ПОСЛЕ ПЕРЕУСТАНОВКИ ИГРЫ ВЫ УТРАТИТЕ ДОСТУП К СОХРАНЕННЫМ ДАННЫМ И НЕ СМОЖЕТЕ ПРОДОЛЖИТЬ ИГРУ НА ДРУГИХ УСТРОЙСТВАХ, НО ВЫ МОЖЕТЕ ВЫПОЛНИТЬ РЕГИСТРАЦИЮ ПОЗЖЕ, ПРОГРЕСС СОХРАНИТСЯ.";
					break;

				case "LOG IN":
					stuff.text = "ВОЙТИ";
					break;

				case "LOG OUT":
					stuff.text = "ВЫЙТИ ИЗ АККАУНТА";
					break;

				case "GALLERY":
					stuff.text = "ГАЛЕРЕЯ";
					break;

				case "CAPTURE VIDEO":
					stuff.text = "ЗАПИСЬ ВИДЕО";
					break;

				case "SHARE VIDEO":
					stuff.text = "ПОДЕЛИТЬСЯ ВИДЕО";
					break;

				case "SIGN UP":
					stuff.text = "ПОДТВЕРДИТЬ";
					break;

				case "RESET PASSWORD":
					stuff.text = "СБРОСИТЬ ПАРОЛЬ";
					break;

				case "OKAY":
					stuff.text = "ОКЕЙ";
					break;

				case "GAME NETWORKING SUPPORT BY":
					stuff.text = "ПОДДЕРЖКА СЕТЕВЫХ ФУНКЦИЙ ПРЕДОСТАВЛЕНА";
					break;

				case "BUY LIVES AND FAME TOKENS":
					stuff.text = "КУПИТЬ ЖИЗНИ И ЖЕТОНЫ СЛАВЫ";
					break;

				case "ANY PURCHASE WILL DISABLE ADS":
					stuff.text = "ЛЮБАЯ ВАША ПОКУПКА ОТКЛЮЧИТ РЕКЛАМУ В ИГРЕ";
					break;

				case "HI-SCORES":
					stuff.text = "ТОП ЗА ВСЕ ВРЕМЯ";
					break;

				case "TOP WAVES":
					stuff.text = "ТОП ВОЛН";
					break;

				case "MONTHLY":
					stuff.text = "ТОП ЗА МЕСЯЦ";
					break;

				case "LEVEL":
					stuff.text = "УРОВЕНЬ";
					break;

				case "WAVE":
					stuff.text = "ВОЛНА";
					break;
					
				case "PLAY":
					stuff.text = "ИГРАТЬ";
					break;

				case "RAGDOLL FIGHT":
					stuff.text = "КУКОЛЬНЫЙ ПОЕДИНОК";
					break;

				case "BEAT THE SCORE":
					stuff.text = "ИГРА НА РЕКОРД";
					break;

				case "SHOOT BOTTLES":
					stuff.text = "СТРЕЛЬБА ПО БУТЫЛКАМ";
					break;

				// Short keys such as P1 and P2 replace any Text whose entire content is that
				// string, wherever it appears in any scene.
				case "P1":
					stuff.text = "И1";
					break;

				case "P2":
					stuff.text = "И2";
					break;

				case "LOCAL VERSUS":
					stuff.text = "ПОЕДИНОК С ДРУГОМ";
					break;

				case "SETTINGS":
					stuff.text = "НАСТРОЙКИ";
					break;

				case "STATISTICS":
					stuff.text = "СТАТИСТИКА";
					break;

				case "LEADERBOARDS":
					stuff.text = "ТАБЛИЦЫ РЕКОРДОВ";
					break;
					
				case "ACHIEVEMENTS":
					stuff.text = "ДОСТИЖЕНИЯ";
					break;

				case "CREDITS":
					stuff.text = "АВТОРСТВО";
					break;

				case "EXIT":
					stuff.text = "ВЫХОД";
					break;

				case "LANGUAGE":
					stuff.text = "ЯЗЫК";
					break;

				// The language label is keyed on its English value and is replaced with the
				// Russian language name. After translation it names the active language rather
				// than translating the word.
				case "ENGLISH":
					stuff.text = "РУССКИЙ";
					break;

				case "CAMERA":
					stuff.text = "КАМЕРА";
					break;

				case "BOTH":
					stuff.text = "ОБА";
					break;

				case "SOLO":
					stuff.text = "ОДИН";
					break;

				case "BLOOD":
					stuff.text = "КРОВЬ";
					break;

				case "SHOW":
					stuff.text = "ПОКАЗЫВАТЬ";
					break;

				case "HIDE":
					stuff.text = "СКРЫТЬ";
					break;

				case "AUDIO":
					stuff.text = "АУДИО";
					break;

				case "ENABLED":
					stuff.text = "ВКЛЮЧЕНО";
					break;

				case "MUTE MUSIC":
					stuff.text = "БЕЗ МУЗЫКИ";
					break;

				case "MUTE SOUNDS":
					stuff.text = "БЕЗ ЗВУКОВ";
					break;

				case "DISABLED":
					stuff.text = "ВЫКЛЮЧЕНО";
					break;

				case "HI-SCORE":
					stuff.text = "РЕКОРД";
					break;

				case "SHOTS":
					stuff.text = "ВЫСТРЕЛОВ";
					break;

				case "INNOCENTS":
					stuff.text = "НЕВИННЫХ";
					break;

				case "DEATHS":
					stuff.text = "СМЕРТЕЙ";
					break;

				case "PUBLISHED BY":
					stuff.text = "ИЗДАТЕЛЬ";
					break;

				case "PUBLISHING AND SUPPORT BY":
					stuff.text = "ИГРА ИЗДАНА ПРИ ПОДДЕРЖКЕ";
					break;

				case "DEVELOPED BY":
					stuff.text = "РАЗРАБОТЧИК";
					break;

				case "ALEX DOE":
					stuff.text = "АЛЕКС ДОУ";
					break;

				case "SPECIAL THANKS":
					stuff.text = "ОСОБАЯ БЛАГОДАРНОСТЬ";
					break;

				case "SAM ROE OF NORTHWIND STUDIO":
					stuff.text = "СЭМУ РОУ КОМПАНИИ NORTHWIND STUDIO";
					break;

				case "BACK":
					stuff.text = "НАЗАД";
					break;

				case "GAME ACCOUNT REGISTRATION":
					stuff.text = "РЕГИСТРАЦИЯ ИГРОВОГО АККАУНТА";
					break;

				// NAME, NICKNAME and EMAIL also appear in TranslateInputFields. Here they apply to
				// Text components, while that method applies to InputField values, so each kind of
				// component needs its own entry.
				case "NAME":
					stuff.text = "ИМЯ";
					break;

				case "NICKNAME":
					stuff.text = "ПСЕВДОНИМ";
					break;

				case "EMAIL":
					stuff.text = "ЭЛЕКТРОННАЯ ПОЧТА";
					break;

				case "PASSWORD":
					stuff.text = "ПАРОЛЬ";
					break;

				case "REGISTER":
					stuff.text = "РЕГИСТРАЦИЯ";
					break;
					
				case "LOGIN":
					stuff.text = "ВОЙТИ";
					break;

				case "GUEST":
					stuff.text = "ГОСТЬ";
					break;

				case "MESSAGE SENT":
					stuff.text = "СООБЩЕНИЕ ОТПРАВЛЕНО";
					break;

				case "REGISTERED":
					stuff.text = "УЖЕ СУЩЕСТВУЕТ";
					break;

				case "VERIFY FIRST":
					stuff.text = "ПОДТВЕРДИТЕ ПОЧТУ";
					break;

				case "Guest's":
					stuff.text = "Гостевая";
					break;

				case "LOGOUT":
					stuff.text = "ВЫЙТИ ИЗ УЧЕТНОЙ ЗАПИСИ";
					break;

				case "CHECK YOUR EMAIL, VERIFY YOUR ACCOUNT":
					stuff.text = "ПРОВЕРЬТЕ ВАШУ ЭЛЕКТРОННУЮ ПОЧТУ И ПОДТВЕРДИТЕ АККАУНТ";
					break;

				case "Password must be 8+ characters":
					stuff.text = "ПАРОЛЬ ДОЛЖЕН СОСТОЯТЬ ИЗ 8 СИМВОЛОВ ИЛИ БОЛЕЕ";
					break;

				case "ENTER YOUR PASSWORD":
					stuff.text = "ВВЕДИТЕ ВАШ ПАРОЛЬ";
					break;

				case "'email' is not a valid email address":
					stuff.text = "НЕВЕРНО УКАЗАНА ЭЛЕКТРОННАЯ ПОЧТА";
					break;

				case "ERROR LOADING GAMER PROFILE OR IT DOESN'T EXISTS":
					stuff.text = "ОШИБКА ПРИ ЗАГРУЗКЕ ПРОФИЛЯ ИЛИ ТАКОГО АККАУНТА НЕ СУЩЕСТВУЕТ";
					break;

				case "Email address already in use":
					stuff.text = "ДАННАЯ ЭЛЕКТРОННАЯ ПОЧТА УЖЕ БЫЛА ЗАРЕГИСТРИРОВАНА";
					break;

				case "ENTER A PASSWORD":
					stuff.text = "ВВЕДИТЕ ПАРОЛЬ";
					break;

				case "ENTER YOUR NAME":
					stuff.text = "ВВЕДИТЕ ВАШЕ ИМЯ";
					break;

				case "ENTER YOUR NICKNAME":
					stuff.text = "ВВЕДИТЕ ВАШ ПСЕВДОНИМ";
					break;

				case "Email or password is incorrect":
					stuff.text = "НЕВЕРНЫЕ ЭЛЕКТРОННАЯ ПОЧТА ИЛИ ПАРОЛЬ";
					break;

				case "Nickname must be 3-32 characters consisting of: a-z, A-Z, 0-9, _":
					stuff.text = "ПСЕВДОНИМ ДОЛЖЕН СОДЕРЖАТЬ ОТ 3 ДО 32 СИМВОЛОВ (КИРИЛЛИЦА, ПРОБЕЛЫ И ЗНАКИ ЗАПРЕЩЕНЫ)";
					break;

				case "'nickname' already in use":
					stuff.text = "ТАКОЙ ПСЕВДОНИМ УЖЕ ЗАНЯТ, ВЫБЕРИТЕ ДРУГОЙ";
					break;

				case "LOADING":
					stuff.text = "ЗАГРУЗКА";
					break;

				case "SAVING":
					stuff.text = "СОХРАНЕНИЕ";
					break;

				case "CUSTOMIZE":
					stuff.text = "УКРАШЕНИЯ";
					break;

				case "ACHIEVEMENT UNLOCKED!":
					stuff.text = "ОТКРЫТО ДОСТИЖЕНИЕ!";
					break;

				case "PUPPET MASTER":
					stuff.text = "КУКЛОВОД";
					break;

				case "Grab Pooli in the main menu.":
					stuff.text = "Схватить Пули в главном меню.";
					break;

				case "WELCOME TO POOLI ORIGINS":
					stuff.text = "ДОБРО ПОЖАЛОВАТЬ";
					break;

				case "ARE YOU SURE?":
					stuff.text = "ВЫ УВЕРЕНЫ?";
					break;

				// The newlines in the key must match the authored line breaks exactly. The Russian
				// value keeps three lines by supplying its own breaks.
				case "PLAYING AS GUEST WON'T ALLOW YOU\nTO KEEP YOUR GAME PROGRESS IF YOU\nRE-INSTALL POOLI ORIGINS OR USE OTHER DEVICES":
					stuff.text = "ИГРА В КАЧЕСТВЕ ГОСТЯ НЕ ПОЗВОЛИТ ВАМ\nВОССТАНОВИТЬ ПРОГРЕСС ИГРЫ В СЛУЧАЕ\nПЕРЕУСТАНОВКИ ИГРЫ ИЛИ СМЕНЫ УСТРОЙСТВА";
					break;

				case "YES":
					stuff.text = "ДА";
					break;

				case "WELCOME TO THE\nTOURNAMENT, NEWCOMER!":
					stuff.text = "ДОБРО ПОЖАЛОВАТЬ\nВ ТУРНИР!";
					break;

				case "THE RULES ARE SIMPLE:\nWAIT UNTIL YOUR OPPONENT STARTs MOVING,\nTHEN SHOOT FIRST TO WIN (OTHERWISE YOU'LL GET a MISFIRE PENALTY)":
					stuff.text = "ПРАВИЛА ОЧЕНЬ ПРОСТЫ:\nДОЖДИТЕСЬ НАЧАЛА ДВИЖЕНИЯ СОПЕРНИКА,\nЗАТЕМ ВЫСТРЕЛИТЕ В НЕГО ПЕРВЫМ\n(ВЫСТРЕЛИТЕ РАНЬШЕ - ПОЛУЧИТЕ ОСЕЧКИ В КАЧЕСТВЕ ШТРАФА)";
					break;

				case "IN EVERY ROUND YOU CAN SCORE POINTS:\n3 SP FOR BULLET HIT, 2 SP FOR OPPONENT DISARM\nAND 1 SP FOR ENEMY KILL (YOU CAN COMBINE THEM)":
					stuff.text = "ЗА КАЖДЫЙ РАУНД ВЫ ПОЛУЧАЕТЕ ОЧКИ:\n3 ЗА ПОПАДАНИЕ В ПУЛЮ, 2 ЗА ВЫСТРЕЛ В ОРУЖИЕ СОПЕРНИКА\n1 ЗА ПОБЕДУ (ИХ МОЖНО СОВМЕЩАТЬ)";
					break;

				case "FOR EVERY ACTION YOU ALSO RECEIVE OR LOSE FAME TOKENS\nWHICH YOU CAN SPEND AT THE END OF EVERY ROUND,\nUSE THEM TO PURCHASE CUSTOMIZABLE ITEMS\nOR SPECIAL BULLETS":
					stuff.text = "ЗА КАЖДОЕ ДЕЙСТВИЕ ВЫ ТАКЖЕ ПОЛУЧАЕТЕ ЖЕТОНЫ СЛАВЫ,\nКОТОРЫЕ ВЫ МОЖЕТЕ ПОТРАТИТЬ В КОНЦЕ КАЖДОГО ПОЕДИНКА\nИСПОЛЬЗУЙТЕ ИХ ДЛЯ ПОКУПКИ УКРАШЕНИЙ\nИЛИ ОСОБЫХ ПУЛЬ";
					break;

				case "GOT IT!":
					stuff.text = "ОКЕЙ!";
					break;

				case "KILLS":
					stuff.text = "УБИЙСТВ";
					break;

				case "GET READY":
					stuff.text = "ПРИГОТОВЬСЯ";
					break;

				case "GO":
					stuff.text = "ВПЕРЕД";
					break;

				case "TO SHOOT SOME BOTTLES":
					stuff.text = "СТРЕЛЯТЬ ПО БУТЫЛКАМ";
					break;

				case "ROUND IS OVER":
					stuff.text = "РАУНД ОКОНЧЕН";
					break;

				// The replacement adds a line break that the English key does not have, so the
				// Russian text spans two lines.
				case "TAP HERE OR SWIPE UP TO CONTINUE":
					stuff.text = "НАЖМИТЕ ЗДЕСЬ ИЛИ ПРОВЕДИТЕ ПО ЭКРАНУ\nСНИЗУ-ВВЕРХ ЧТОБЫ ПРОДОЛЖИТЬ";
					break;

				case "WATCH VIDEO AND GET FREE LIVES":
					stuff.text = "ПОСМОТРЕТЬ ВИДЕО И ПОЛУЧИТЬ БЕСПЛАТНЫЕ ЖИЗНИ";
					break;

				case "SAVE & QUIT":
					stuff.text = "СОХРАНИТЬ И ВЫЙТИ";
					break;

				case "BUY BULLETS":
					stuff.text = "КУПИТЬ ПУЛИ";
					break;

				case "BULLET SHOP":
					stuff.text = "МАГАЗИН ПУЛЬ";
					break;

				case "SURPRISING OPPONENTS SINCE 1836":
					stuff.text = "УДИВЛЯЕМ ОППОНЕНТОВ С 1836 Г.";
					break;

				case "FAME TOKENS AVAILABLE:":
					stuff.text = "ЖЕТОНОВ СЛАВЫ В НАЛИЧИИ:";
					break;

				case "RAZOR\nBULLET":
					stuff.text = "РАЗРЫВНАЯ\nПУЛЯ";
					break;

				case "ABSORBING\nBULLET":
					stuff.text = "ПОГЛОЩАЮЩАЯ\nПУЛЯ";
					break;

				case "INSTANT\nBULLET":
					stuff.text = "МГНОВЕННАЯ\nПУЛЯ";
					break;

				case "NORMAL\nBULLET":
					stuff.text = "ОБЫЧНАЯ\nПУЛЯ";
					break;

				// Besides its text, DEFEAT gets fontSize 110 along with the longer Russian word.
				// The size is set only at the moment of a match, and since the Russian text is not
				// a key, later calls leave that size alone.
				case "DEFEAT":
					stuff.text = "ПОРАЖЕНИЕ";
					stuff.fontSize = 110;
					break;

				case "QUIT TO MENU":
					stuff.text = "ВЫЙТИ\nВ МЕНЮ";
					break;

				case "BUY LIVES":
					stuff.text = "КУПИТЬ\nЖИЗНИ";
					break;

				case "CONTINUE":
					stuff.text = "ОЖИТЬ";
					break;

				case "PLAY AGAIN":
					stuff.text = "ИГРАТЬ\nЗАНОВО";
					break;

				case "WHAT DO YOU WANT TO IMPROVE?":
					stuff.text = "КАКОЙ НАВЫК ВЫ ХОТИТЕ УЛУЧШИТЬ?";
					break;

				case "LEVEL UP!":
					stuff.text = "УРОВЕНЬ ПОЛУЧЕН!";
					break;

				case "LUCK":
					stuff.text = "УДАЧА";
					break;

				case "BULLET SPEED":
					stuff.text = "СКОРОСТЬ ПУЛИ";
					break;

				case "...MORE TO COME":
					stuff.text = "...БУДУТ И ДРУГИЕ";
					break;

				case "DIFFICULTY":
					stuff.text = "СЛОЖНОСТЬ";
					break;

				// Level badges are keyed per level number, with a newline between LVL and the
				// digits. There is no pattern matching, so each new badge needs its own case, as
				// LVL 12 has further down.
				case "LVL\n02":
					stuff.text = "УР.\n02";
					break;

				case "LVL\n05":
					stuff.text = "УР.\n05";
					break;

				case "LVL\n10":
					stuff.text = "УР.\n10";
					break;

				case "RAZOR BULLETS UNLOCKED":
					stuff.text = "РАЗРЫВНЫЕ ПУЛИ ОТКРЫТЫ";
					break;

				case "ABSORBING BULLETS UNLOCKED":
					stuff.text = "ПОГЛОЩАЮЩИЕ ПУЛИ ОТКРЫТЫ";
					break;

				case "INSTANT BULLETS UNLOCKED":
					stuff.text = "МГНОВЕННЫЕ ПУЛИ ОТКРЫТЫ";
					break;

				case "RAINBOW BULLET TRAIL UNLOCKED":
					stuff.text = "ОТКРЫТ РАДУЖНЫЙ СЛЕД ПУЛИ";
					break;

				case "ENEMY FRANK UNLOCKED":
					stuff.text = "ОТКРЫТ НОВЫЙ ВРАГ: ФРЭНК";
					break;

				case "HORSE MASK UNLOCKED":
					stuff.text = "ОТКРЫТА МАСКА ЛОШАДИ";
					break;

				case "ENEMY GILZA UNLOCKED":
					stuff.text = "ОТКРЫТ НОВЫЙ ВРАГ: ГИЛЬЗА";
					break;

				// The key has a non-breaking space (U+00A0) after the comma, so a Text with an
				// ordinary space there will not match. The replacement uses an ordinary space.
				case "SUDDENLY,\u00A0DISCO!":
					stuff.text = "НЕОЖИДАННО, ДИСКОТЕКА!";
					break;

				case "Pooli and a bad guy both misfired and a random disco event has started.":
					stuff.text = "Пули и плохой парень оба промахнулись и внезапно началась дискотека.";
					break;

				case "SLIPPERY FLOOR":
					stuff.text = "СКОЛЬЗКИЙ ПОЛ";
					break;

				case "Used device accelerometer while Pooli is dead to drag her body.":
					stuff.text = "Использовать акселерометр устройства в то время как Пули мертва.";
					break;

				case "YOUR DAD WOULD BE PROUD OF YOU":
					stuff.text = "ТВОЙ ОТЕЦ ГОРДИЛСЯ БЫ ТОБОЙ";
					break;

				case "Killed a bad guy.":
					stuff.text = "Убить плохого парня.";
					break;

				case "LET THE BULLETS HIT THE FLOOR!":
					stuff.text = "ДА ПРОНЗЯТ ЖЕ ПУЛИ ПОЛ!";
					break;

				case "Shot the floor.":
					stuff.text = "Выстрелить в пол.";
					break;

				case "THAT AWKWARD MOMENT":
					stuff.text = "ЭТОТ НЕЛОВКИЙ МОМЕНТ";
					break;

				case "Pooli and a bad guy both misfired.":
					stuff.text = "У Пули и плохого парня произошли осечки.";
					break;

				case "YOU WON'T NEED IT ANYMORE":
					stuff.text = "ТЕБЕ ЭТО БОЛЬШЕ НЕ ПОНАДОБИТСЯ";
					break;

				case "Disarm a bad guy when they're already dead.":
					stuff.text = "Обезоружить плохого парня в то время как он уже мертв.";
					break;

				case "HEY! GIVE IT BACK!":
					stuff.text = "ЭЙ! ОТДАЙ!";
					break;

				case "Lose your gun.":
					stuff.text = "Потерять пистолет.";
					break;

				case "IT'S NOT YOUR LUCKY DAY":
					stuff.text = "НЕ ТВОЙ ДЕНЬ";
					break;

				case "Disarm a bad guy.":
					stuff.text = "Обезоружить плохого парня.";
					break;

				case "YOU'RE SO KIND!":
					stuff.text = "ЭТО ТАК МИЛО!";
					break;

				case "Didn't kill an innocent.":
					stuff.text = "Не убить невинного.";
					break;

				case "YOU'RE SUCH A BAD PERSON":
					stuff.text = "ТЫ УЖАСНЫЙ ЧЕЛОВЕК";
					break;

				case "Killed an innocent.":
					stuff.text = "Убить невинного.";
					break;

				case "BABY STEPS: MY FIRST MISFIRE":
					stuff.text = "РУК-ВО ДЛЯ 'ЧАЙНИКОВ': ОСЕЧКИ";
					break;

				case "Tried to shoot too early.":
					stuff.text = "Попытаться выстрелить слишком рано.";
					break;

				case "DEATH IS ONLY THE BEGINNING":
					stuff.text = "СМЕРТЬ ЭТО ТОЛЬКО НАЧАЛО";
					break;

				case "Pooli died.":
					stuff.text = "Пули погибла.";
					break;

				case "BORN TO BE A GUN SLINGER":
					stuff.text = "ПРИРОЖДЕННЫЙ СТРЕЛОК";
					break;

				case "Shoot a bullet, then disarm a bad guy, then kill them.":
					stuff.text = "Попасть в пулю, обезоружить плохого парня и после убить его.";
					break;

				case "LOVE AT FIRST SIGHT":
					stuff.text = "ЛЮБОВЬ С ПЕРВОГО ВЗГЛЯДА";
					break;

				case "Two bullets collided.":
					stuff.text = "Попасть во встречную пулю.";
					break;

				case "WELL, THAT'S LUCKY!":
					stuff.text = "ОГО! ВОТ ЭТО УДАЧА!";
					break;

				case "Misfired, then a bad guy missed.":
					stuff.text = "Плохой парень промахнулся после того как у Пули произошла осечка.";
					break;

				// Both this title and IT HAPPENS further down map to the same Russian title.
				case "BOTTLE CAP'D":
					stuff.text = "БЫВАЕТ";
					break;

				case "Killed by a bottle.":
					stuff.text = "Погибнуть от удара бутылкой.";
					break;

				case "SLICE & DICE":
					stuff.text = "БАБАХ!";
					break;

				case "Unlocked the Razor Bullets.":
					stuff.text = "Открыть разрывные пули.";
					break;

				case "HEADS WILL ROLL":
					stuff.text = "ГОЛОВУ С ПЛЕЧ!";
					break;

				case "Blew of an enemies head.":
					stuff.text = "Отсрелить голову плохого парня.";
					break;

				case "BREAK A LEG":
					stuff.text = "СИНЯК БУДЕТ";
					break;

				case "Blew of an enemies leg.":
					stuff.text = "Отсрелить ногу плохого парня.";
					break;

				case "SHAKE MY STRONG HAND":
					stuff.text = "РУКА ПОМОЩИ";
					break;

				case "Blew of an enemies hand.":
					stuff.text = "Отстрелить руку плохого парня.";
					break;

				case "GET IN MY BELLY":
					stuff.text = "ПОЛЕЗАЙ КО МНЕ В ЖИВОТ";
					break;

				case "Unlocked the Absorbing Bullets.":
					stuff.text = "Открыть поглощающие пули.";
					break;

				case "OM NOM NOM":
					stuff.text = "НЯМ НЯМ НЯМ";
					break;

				case "Swallowed an enemies bullet.":
					stuff.text = "Поглотить пулю противника.";
					break;

				case "BLINK AND YOU'LL MISS IT":
					stuff.text = "Я, КАЖЕТСЯ, МОРГНУЛ";
					break;

				case "Unlocked the Instant Bullets.":
					stuff.text = "Открыть мгновенные пули.";
					break;

				case "THEY DIDN'T SEE IT COMING":
					stuff.text = "ИЗ НИОТКУДА";
					break;

				case "Killed an enemy with an Instant Bullet.":
					stuff.text = "Убить плохого парня при помощи мгновенной пули.";
					break;

				case "SMASHING":
					stuff.text = "ХРЯСЬ!";
					break;

				case "Shot a glass bottle.":
					stuff.text = "Попасть в бутылку.";
					break;

				case "RECYCLING":
					stuff.text = "ГДЕ УБОРЩИК?";
					break;

				case "Shot 100 bottles.":
					stuff.text = "Попасть в 100 бутылок.";
					break;

				case "NICE SPECS":
					stuff.text = "ДАЙ ПОТАСКАТЬ";
					break;

				case "Shot off an enemies glasses.":
					stuff.text = "Сбить очки с плохого парня.";
					break;

				case "STOP PLAYING WITH YOURSELF":
					stuff.text = "ХВАТИТ ИГРАТЬ С САМИМ СОБОЙ";
					break;

				case "Played a Versus game.":
					stuff.text = "Сыграть в совместный режим.";
					break;

				// ANTIGRAV AMMO and the later ANTIGRAVI keys are spelled differently. Each is
				// matched separately, so each must stay exactly as authored.
				case "ANTIGRAV AMMO":
					stuff.text = "АНТИГРАВИ ПУЛИ";
					break;

				case "RAZOR AMMO":
					stuff.text = "РАЗРЫВНЫЕ ПУЛИ";
					break;

				case "INSTANT AMMO":
					stuff.text = "МГНОВЕННЫЕ ПУЛИ";
					break;

				case "ABSORBING AMMO":
					stuff.text = "ПОГЛОЩАЮЩИЕ ПУЛИ";
					break;

				// Each purchase button also drops to fontSize 14 when translated. Amounts and the
				// FT suffix are copied literally, so changing a price in the English label means
				// changing both strings here. For example, "BUY 5 LIVES\n& 1200 FT" matches only
				// with that exact newline and ampersand.
				case "BUY 5 LIVES\n& 1200 FT":
					stuff.text = "КУПИТЬ 5 ЖИЗНЕЙ\nИ 1200 FT";
					stuff.fontSize = 14;
					break;

				case "BUY 12 LIVES\n& 2400 FT":
					stuff.text = "КУПИТЬ 12 ЖИЗНЕЙ\nИ 2400 FT";
					stuff.fontSize = 14;
					break;

				case "BUY 50 LIVES\n& 10000 FT":
					stuff.text = "КУПИТЬ 50 ЖИЗНЕЙ\nИ 10000 FT";
					stuff.fontSize = 14;
					break;

				case "BUY 150 LIVES\n& 25000 FT":
					stuff.text = "КУПИТЬ 150 ЖИЗНЕЙ\nИ 25000 FT";
					stuff.fontSize = 14;
					break;

				case "BUY 500 LIVES\n& MILLION FT":
					stuff.text = "КУПИТЬ 500 ЖИЗНЕЙ\nИ МИЛЛИОН FT";
					stuff.fontSize = 14;
					break;

				case "ANTIGRAVI\nBULLET":
					stuff.text = "АНТИГРАВИ\nПУЛЯ";
					break;

				case "LVL\n12":
					stuff.text = "УР.\n12";
					break;

				case "ANTIGRAVI BULLETS UNLOCKED":
					stuff.text = "АНТИГРАВИ ПУЛИ ОТКРЫТЫ";
					break;

				case "CLOSE":
					stuff.text = "ЗАКРЫТЬ";
					break;

				case "IT HAPPENS":
					stuff.text = "БЫВАЕТ";
					break;

				case "Pooli and a bad guy both lost their guns.":
					stuff.text = "Пули и плохой парень оба лишились своих пистолетов.";
					break;

				case "NO ONE TO TELL THE STORY":
					stuff.text = "И НЕКОМУ РАССКАЗАТЬ ОБ ЭТОМ";
					break;

				case "Pooli and a bad guy killed each other.":
					stuff.text = "Пули и плохой парень оба погибли.";
					break;

				case "SPREAD YOUR WINGS":
					stuff.text = "РАСПРАВЬ СВОИ КРЫЛЬЯ";
					break;

				case "Unlocked the Anti Gravitation bullets.":
					stuff.text = "Открыть антигравитационные пули.";
					break;

				case "FLY MY PRETTIES":
					stuff.text = "ЛЕТИТЕ, МОИ МИЛЫЕ";
					break;

				case "Killed an enemy using anti gravitation bullet.":
					stuff.text = "Убить противника при помощи антигравитационной пули.";
					break;

				case "NUTCRACKER":
					stuff.text = "ЩЕЛКУНЧИК";
					break;

				case "Do a crotch kill.":
					stuff.text = "Я думаю, это достижение не нуждается в описании.";
					break;

				case "SHATTERING":
					stuff.text = "УСТРОЙ ДЕСТРОЙ";
					break;

				case "Shoot a window out but nothing else and survive.":
					stuff.text = "Безнаказанно выстрелить в окно и выжить.";
					break;

				case "DO YOU FEEL LUCKY, PUNK?":
					stuff.text = "ПОЗОЛОЧЕННАЯ РУЧКА";
					break;

				case "Don't move and don't die.":
					stuff.text = "Бездействовать и не погибнуть.";
					break;

				case "A VIEW TO KILL":
					stuff.text = "ПРИВЕТ, АСФАЛЬТ";
					break;

				case "Knock an enemy out of a window.":
					stuff.text = "Разбить оппонентом окно.";
					break;

				case "SPECCY UPPIES":
					stuff.text = "ЧЕКАНКА ОЧКОВ";
					break;

				case "Shoot glasses in the air.":
					stuff.text = "Выстрелить в очки, пока они находятся в воздухе.";
					break;

				case "GUNNY UPPIES":
					stuff.text = "ЧЕКАНКА ПИСТОЛЕТА";
					break;

				case "Shoot a gun in the air.":
					stuff.text = "Выстрелить в пистолет, пока он находится в воздухе.";
					break;

				case "W-W-W-WINDOW BREAKER":
					stuff.text = "ХУЛИGUN";
					break;

				case "Break a window using an enemies gun.":
					stuff.text = "Разбить окно при помощи пистолета оппонента.";
					break;

				case "SATISFACTION":
					stuff.text = "УДОВЛЕТВОРЕНИЕ";
					break;

				case "Shot out the bulb in Versus mode.":
					stuff.text = "Выстрелить в лампочку в совместном режиме.";
					break;

				// There is no default branch, so any text not listed falls through the switch and
				// the component stays as authored.
				case "QUIT":
					stuff.text = "ВЫЙТИ";
					break;

				case "TRY AGAIN?":
					stuff.text = "ЕЩЕ РАЗОК?";
					break;
				}
			}
		}
		// As in the input pass, this prints whenever the setting is not English, whether or not
		// any Text matched.
		if(GameData.language_settings != "English"){
			print ("Translated every text component.");
		}
	}
}
