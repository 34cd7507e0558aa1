/*
 * Runs in edit mode as well. Each time it is enabled, it strips " (1)" from the name of every
 * active GameObject it finds and appends "_Sound" to every name, including names without "(1)".
 */
using UnityEngine;

[ExecuteInEditMode]
public class SceneScriptRemoves1sAddsSoundWordToNames : MonoBehaviour {

    void OnEnable() {
        foreach (GameObject game_object in FindObjectsOfType<GameObject>()) {
            if (game_object.name.Contains("(1)")) {
                game_object.name = game_object.name.Replace(" (1)", string.Empty);
            }
            game_object.name += "_Sound";
        }
    }
}
