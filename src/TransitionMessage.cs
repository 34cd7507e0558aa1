/*
 * Shows text through a child ErrorMessageUI; when its button is pressed, the panel hides itself
 * and invokes the registered callback.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
[RequireComponent(typeof(Animator))]
public class TransitionMessage : MonoBehaviour
{
    public OnDismissMessage callback;
    protected ErrorMessageUI message_ui;

    private void Awake()
    {
        message_ui = GetComponentInChildren<ErrorMessageUI>();
    }

    private void Start()
    {
        Button button = message_ui.GetComponentInChildren<Button>();
        GameObject button_object = button.transform.gameObject;
        // Removing the old Button at once also drops any listeners set on it, so the replacement's
        // only listener is dismiss.
        DestroyImmediate(button);
        button = button_object.AddComponent<Button>();
        button.onClick.AddListener(dismiss);
    }

    public void show(ObscuredString message)
    {
        // On first activation this runs Awake, so message_ui is set before use.
        gameObject.SetActive(true);
        message_ui.enableErrorMessageUI(message);
    }

    public void dismiss()
    {
        gameObject.SetActive(false);
        // A callback must be registered through onDismissMessage first; with none, this invocation
        // throws.
        callback();
    }

    public void onDismissMessage(OnDismissMessage _callback)
    {
        callback = _callback;
    }
}
