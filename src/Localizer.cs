/*
 * Loads a per-language JSON resource and writes its strings into every Text object in the scene
 * whose GameObject name matches a top-level key. setLanguage drives the flow: it checks a call
 * counter, calls loadLocalizationFile and, from the second call on, also parses per-item
 * definitions stored in ObscuredPrefs. It then runs localizeAll, which fires onFinishedLocalizeAll
 * when done. getLocalizedString reads those stored definitions for text built in code. All state
 * is static, so every scene shares the last language loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public static class Localizer
{
    /// <summary>
    /// Parsed language resource; each top-level key is a GameObject name and each value is the text
    /// to show on it.
    /// </summary>
    private static JSONNode localization_nodes;

    /// <summary>
    /// Per-item definitions parsed from prefs; indexed as [text field name][item name] by
    /// getLocalizedString. Only set by setLanguage on calls after the first, and never for US
    /// English.
    /// </summary>
    private static JSONNode localization_definition_nodes;

    public static ObscuredString current_language_name;

    /// <summary>
    /// Counts every setLanguage call, including ignored ones; the values 1 and 2 change how that
    /// call behaves.
    /// </summary>
    private static ObscuredInt load_counter = 0;

    public delegate void FinishedLocalizeAllDelegate();
    public static FinishedLocalizeAllDelegate onFinishedLocalizeAll;

    public struct LocalizedText
    {
        public Text text_field;
        public ObscuredString text_field_name;
    }

    public static void setLanguage(ObscuredString language_name)
    {
        load_counter++;

        // A repeat request for the current language is ignored, except on the second call overall,
        // which always reloads.
        if (current_language_name == language_name && (int)load_counter != 2)
        {
            Debug.Log("Language is already set to " + language_name + ", so the request will be ignored.");
            return;
        }

        bool loaded = loadLocalizationFile(language_name);

        if (!loaded)
        {
            Debug.Log(GameManager.colorMessage("Failed to load " + language_name + " localization file", "red"));
            return;
        }

       
        // On the very first call no definitions are read from prefs. From the second call on they
        // are read, unless the language is US English, whose strings are passed through as given.
        if ((int) load_counter != 1)
        {
            if (language_name == "US English")
            {
                Debug.Log("No need to fetch translations for US English");
            }
            else
            {
                // The prefs key is the cleaned language name, the same one used to find the
                // resource file. If no entry exists, the method returns before the language is set
                // or applied, even though the resource file was already loaded.
                ObscuredString localization_definitions = ObscuredPrefs.GetString(PlayerDatabaseUtils.cleanString(language_name), null);
                if (localization_definitions == null)
                {
                    Debug.Log(GameManager.colorMessage("Localization definitions with the language named " + language_name + " is not in the prefs", "red"));
                    return;
                }
                localization_definition_nodes = JSONNode.Parse(localization_definitions);
                Debug.Log(localization_definition_nodes);
            }
        }
            
        current_language_name = language_name;
        localizeAll();
    }

    private static ObscuredBool loadLocalizationFile(ObscuredString language_name)
    {
        if(language_name == null || language_name == String.Empty)
        {
            Debug.Log(GameManager.colorMessage("language_name is null or blank", "red"));
            return false;
        }

        // The cleaned name must match a TextAsset under a Resources folder.
        ObscuredString language_file_name = PlayerDatabaseUtils.cleanString(language_name);
        TextAsset localization_asset = Resources.Load<TextAsset>(language_file_name);

        if (localization_asset == null)
        {
            Debug.Log(GameManager.colorMessage("Could not find language asset named " + language_file_name, "red"));
            return false;
        }

        using (StreamReader SR = new StreamReader(new MemoryStream(localization_asset.bytes)))
        {
            ObscuredString localization_nodes_string = SR.ReadToEnd();
            try
            {
                // If parsing throws, localization_nodes keeps whatever was loaded before, and
                // false is returned.
                localization_nodes = JSONNode.Parse(localization_nodes_string);

            }
            catch (Exception e)
            {
                Debug.Log(GameManager.colorMessage(e.Message, "red"));
                return false;
            }
        }
        return true;
    }

    public static ObscuredBool languageFileExists(ObscuredString language_file_name)
    {
        
        // The name is used as given, not cleaned, so callers must pass the resource file name
        // itself.
        return (ObscuredBool)(Resources.Load<TextAsset>(language_file_name) != null);
    }

    public static void localizeAll()
    {
        if(localization_nodes == null)
        {
            Debug.Log(GameManager.colorMessage("localization_nodes is null", "red"));
            return;
        }

        JSONClass localization_nodes_json_class = localization_nodes.AsObject;

        // Example: {"TitleText":"Play"} sets the Text on every scene object named TitleText to
        // "Play".
        foreach (KeyValuePair<string, JSONNode> containers in localization_nodes_json_class)
        {
            List<GameObject> game_object_containers = GameManager.findAllGameObjectsInSceneByName(containers.Key);

            JSONNode texts = containers.Value;

            foreach (GameObject game_object_container in game_object_containers)
            {
                Text text_field;
                ObscuredString item_text_string = null;


                text_field = game_object_container.GetComponent<Text>();
                if (text_field == null)
                {
                    Debug.Log(GameManager.colorMessage("UI element with the name " + game_object_container.name + " does not contain a Text component", "red"));
                    continue;
                }


                if (texts == null)
                {
                    Debug.Log(GameManager.colorMessage("localization_node with ui_element_name of " + game_object_container.name + " is missing or empty", "red"));
                    continue;
                }


                // With SimpleJSON, AsObject is null for a plain string value, so only string
                // values are applied. A nested object leaves item_text_string null and is logged
                // and skipped.
                JSONClass texts_parsed = texts.AsObject;


                if (texts_parsed == null)
                {
                    item_text_string = texts.Value;
                }

                if (item_text_string == null || item_text_string == String.Empty)
                {
                    ObscuredString container_key = String.Empty;
                    if (container_key == null)
                    {
                        container_key = String.Empty;
                    }

                    Debug.Log(GameManager.colorMessage("item_text_string is null or blank for ui_element_name of " + containers.Key + " and item_name of " + container_key, "red"));
                    continue;
                }

                text_field.text = item_text_string;
            }
        }


        // Subscribers run once per localizeAll, after all matching fields are written.
        if(onFinishedLocalizeAll != null)
        {
            onFinishedLocalizeAll();
        }
    }

    public static ObscuredString getLocalizedString(ObscuredString text_field_name, ObscuredString item_name, ObscuredString us_english_string)
    {
        // US English skips the lookup and returns the caller's own English text.
        if(current_language_name == "US English")
        {
            return us_english_string;
        }

        // The English text "None" maps to a fixed string here instead of a definitions lookup.
        if(us_english_string == "None")
        {
            return "Ничего";
        }

        // Uses the value stored under the text field name and item name.
        ObscuredString temp_string = localization_definition_nodes[text_field_name][item_name].Value;

        return temp_string;
    }
}
