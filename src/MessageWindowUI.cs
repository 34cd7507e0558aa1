/*
 * Shows a message window that persists across scenes. It sizes its panel to the message and swaps
 * known English account and login messages for Russian ones when that language is active. Callers
 * set the text with setTextField and attach close behaviour with setButtonListeners. They clear it
 * with removeAllListeners, since listeners accumulate on the single close button. Closing resets
 * the text and hides the window.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MessageWindowUI : MonoBehaviour {

    /// <summary>
    /// Messages shorter than this many characters let the panel shrink to fit. Longer ones switch
    /// to a fixed-width wrapping layout.
    /// </summary>
    [SerializeField]
    private ObscuredFloat text_characters_length_limit = 60;
    [SerializeField]
    private ContentSizeFitter panel_size_fitter;
    private Text message_text;
    private Button close_button;

    // Use this for initialization
    void Awake () {
        SuperLogger.Log("MessageWindowUI Awake");
        // Registered with DontDestroyOnLoadManager so the window survives scene loads.
        DontDestroyOnLoadManager.DontDestroyOnLoad(this.gameObject);
        // Takes the first Text and Button found under this object, so the prefab should have the
        // message text and close button first in hierarchy order.
        message_text = GetComponentInChildren<Text>();
        close_button = GetComponentInChildren<Button>();
    }

    /// <summary>
    /// Runs on every GUI event, so the layout follows text changes without an explicit refresh.
    /// </summary>
    void OnGUI ()
    {
        // Example with the limit of 60: a 45-character message uses preferred width. An
        // 80-character one gets a text width of 1800 and stops horizontal fitting, so it wraps.
        if(message_text.text.Length < (float) text_characters_length_limit)
        {
            panel_size_fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            message_text.GetComponent<RectTransform>().sizeDelta = new Vector2(1800,message_text.GetComponent<RectTransform>().sizeDelta.y);

            panel_size_fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        }
    }

    public void setTextField(string message_string)
    {
        // Only the Russian language triggers replacement; every other language shows the message
        // unchanged.
        if (Localizer.current_language_name == "Russian")
        {
            // Each check is independent and runs in order on the string as rewritten so far. A
            // server message holding several known phrases has each replaced, and unknown text
            // around them is kept.
            if (message_string.Contains("That username is not allowed."))
            {
                message_string = message_string.Replace("That username is not allowed.", "Невозможно использовать данный псевдоним");
            }
            if (message_string.Contains("Username is too long. Max of 30 characters."))
            {
                message_string = message_string.Replace("Username is too long. " + "Max of 30 characters.", "Псевдоним слишком длинный. 30 символов максимум.");
            }
            if (message_string.Contains("Username is already in use by another account."))
            {
                message_string = message_string.Replace("Username is already in use by another account.", "Этот псевдоним уже занят другим игроком.");
            }
            if (message_string.Contains("Username is required."))
            {
                message_string = message_string.Replace("Username is required.", "Необходимо ввести псевдоним.");            
            }
            if (message_string.Contains("Password is required."))
            {
                message_string = message_string.Replace("Password is required.", "Необходимо ввести пароль.");            
            }
            if (message_string.Contains("Email is already in use by another account."))
            {
                message_string = message_string.Replace("Email is already in use by another account.", "Данная электронная почта уже занята другим игроком.");            
            }
            if (message_string.Contains("Email is not a valid email address."))
            {
                message_string = message_string.Replace("Email is not a valid email address.", "Адрес данной электронной почты неверен.");            
            }
            if (message_string.Contains("Email is required."))
            {
                message_string = message_string.Replace("Email is required.", "Необходимо ввести электронную почту.");            
            }
            if (message_string.Contains("Invalid username and/or password."))
            {
                message_string = message_string.Replace("Invalid username and/or password.", "Неверно введены псевдоним или пароль.");            
            }
            if (message_string.Contains("No account with that email."))
            {
                message_string = message_string.Replace("No account with that email.", "Учетной записи с данной электронной почтой не существует.");            
            }
            // Only this prefix is replaced, so any username or email the server appends after it
            // is kept.
            if (message_string.Contains("No account with username or email of"))
            {
                message_string = message_string.Replace("No account with username or email of", "Не существует учетной записи с таким псевдонимом или электронной почтой:");
            }
            if (message_string.Contains("There was an error. Please send a detailed description of what happened to Support@JalroLia.com."))
            {
                message_string = message_string.Replace("There was an error. Please send a detailed description of " +
                                                        "what happened to Support@JalroLia.com.", 
                                                        "Возникла ошибка, пожалуйста, напишите о том что произошло нам на почту: Support@JalroLia.com");            
            }
            if (message_string.Contains("There is an issue with your account and you will need to change your username." +
                                        " Please use the Change username button on the Login page. We apologize for the inconvenience."))
            {
                message_string = message_string.Replace("There is an issue with your account and you will need to change your username. " +
                                                        "Please use the Change username button on the Login page. We apologize for the inconvenience.",
                                                        "Возникла проблема с вашим аккаунтом. Необходимо изменить псевдоним. Воспользуйтесь соответствующей кнопкой.");            
            }
            if (message_string.Contains("Old username is required."))
            {
                message_string = message_string.Replace("Old username is required.", "Необходимо ввести прежний псевдоним.");            
            }
            if (message_string.Contains("New username is required."))
            {
                message_string = message_string.Replace("New username is required.", "Необходимо ввести новый псевдоним.");            
            }
            if (message_string.Contains("Invalid old username and/or password. Be sure " +
                                        "that you typed the old username in the same letter casing as it originally was."))
            {
                message_string = message_string.Replace("Invalid old username and/or password. Be sure that you typed the old username in " +
                                                        "the same letter casing as it originally was.",
                                                        "Неверные псевдоним или пароль. Убедитесь что вы ввели прежний псевдоним учитывая верхний и нижний регистры.");        
            }
            if (message_string.Contains("Username is already in use by another account. Please pick a different username."))
            {
                message_string = message_string.Replace("Username is already in use by another account. Please pick a different username.", 
                                                        "Выбранный вами псевдоним уже используется другим игроком. Выберите себе другой псевдоним.");            
            }
            if (message_string.Contains("First name is too long. Max of 30 characters."))
            {
                message_string = message_string.Replace("First name is too long. Max of 30 characters.", "Имя не может превышать 30 букв.");
            }
            if (message_string.Contains("Last name is too long. Max of 30 characters."))
            {
                message_string = message_string.Replace("Last name is too long. Max of 30 characters.", "Фамилия не может привышать 30 букв.");
            }
        }

 
        // The text is stored as given or rewritten; OnGUI then picks the layout from its new
        // length.
        message_text.text = message_string;
    }

    /// <summary>
    /// Must be called before setting listeners again. Otherwise earlier handlers stay attached and
    /// run on the next click as well.
    /// </summary>
    public void removeAllListeners()
    {
        close_button.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Default behaviour only: clicking resets and hides the window.
    /// </summary>
    public void setButtonListeners()
    {
        close_button.onClick.AddListener(() => defaultClose_Button());
    }

    /// <summary>
    /// The default close runs first, then the caller's callback, in the order they were added.
    /// </summary>
    public void setButtonListeners(UIManager.ButtonCallbackDelegate call_back)
    {
        close_button.onClick.AddListener(() => defaultClose_Button());
        close_button.onClick.AddListener(() => call_back());
    }

    /// <summary>
    /// The placeholder text is restored so a later show without setTextField does not display the
    /// last message.
    /// </summary>
    public void defaultClose_Button()
    {
        message_text.text = "Insert Message Here.";
        this.gameObject.SetActive(false);
    }
}
