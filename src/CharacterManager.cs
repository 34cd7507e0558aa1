/*
 * Holds static lists of player and AI characters for both BaseCharacter and New_BaseCharacter, and
 * empties all four whenever a scene loads once setUp has subscribed to the scene-loaded event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class CharacterManager
{
    public static List<BaseCharacter> player_characters = new List<BaseCharacter>();
    public static List<BaseCharacter> ai_characters = new List<BaseCharacter>();
    public static List<New_BaseCharacter> new_player_characters = new List<New_BaseCharacter>();
    public static List<New_BaseCharacter> new_ai_characters = new List<New_BaseCharacter>();

    /// <summary>
    /// Each call adds another subscription, so calling it twice clears the lists twice per load.
    /// </summary>
    public static void setUp()
    {
        SceneManager.sceneLoaded += characterManagerOnSceneLoad;
    }

    /// <summary>
    /// Only the two BaseCharacter lists are touched, so New_BaseCharacter objects stay enabled.
    /// </summary>
    public static void disableAllCharacters()
    {
        foreach (BaseCharacter character_script in player_characters)
        {
            character_script.enabled = false;
        }
        foreach (BaseCharacter character_script in ai_characters)
        {
            character_script.enabled = false;
        }
    }

    public static void destroyAllCharacters()
    {
        foreach (BaseCharacter character_script in player_characters)
        {
            Object.Destroy(character_script.gameObject);
        }
        foreach (BaseCharacter character_script in ai_characters)
        {
            Object.Destroy(character_script.gameObject);
        }
        // Object.Destroy takes effect at the end of the frame, so the lists are emptied here
        // rather than when the objects vanish. This also clears the New_BaseCharacter lists, whose
        // objects are not destroyed.
        clearCharacterScripts();
    }

    public static void clearCharacterScripts()
    {
        player_characters.Clear();
        ai_characters.Clear();
        new_player_characters.Clear();
        new_ai_characters.Clear();
    }

    private static void characterManagerOnSceneLoad(Scene scene_name, LoadSceneMode mode)
    {
        clearCharacterScripts();
    }
}
