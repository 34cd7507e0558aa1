/*
 * Builds a speech line above a character's pelvis out of one Text object per letter, reveals it
 * letter by letter with voice blips, and throws the revealed letters off as physics debris when
 * the character dies. Start picks a random line for the character and lays the letters out using
 * estimated character widths. Update keeps the line centred over the head while the character is
 * alive. Each Update also lets startTalking make one chance-based attempt to speak. Once the
 * character is gone or dead, Update breaks up the text a single time and plays the ouch sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class New_CharacterSpeech : MonoBehaviour
{
	//PROTECTED VARIABLES
	protected List<ObscuredString> character_lines = null;
	protected New_BaseCharacter character_script = null;
	protected GameObject speech_canvas = null;
	protected Text chat_bubble = null;
	protected AudioSource voice = null;

	[SerializeField]
	protected List<GameObject> line_characters = null;

	protected ObscuredBool played_ouch = false, tried_to_talk = false;

	//OBSCURED VARIABLES
	[SerializeField]
	protected ObscuredFloat position_offset = 1.0f, typing_delay = 0.1f, step = 0.2f;
	protected ObscuredFloat width_to_add = 0.0f;

	private void Start()
    {
		character_script = GetComponent<New_BaseCharacter>();
		// The character_info name selects both the set of lines here and the voice clip looked up
		// below.
		character_lines = CharacterSpeechInventory.character_lines[character_script.character_info.name];

		// The canvas template is a child of the Pelvis object and is raised by position_offset.
		speech_canvas = Instantiate(Resources.Load("SpeechCanvas") as GameObject, GameManager.findGameObjectInChildrenAndSelf(gameObject, "Pelvis").transform);
		speech_canvas.transform.position = speech_canvas.transform.parent.position + new Vector3(0.0f, position_offset, 0.0f);
		speech_canvas.transform.eulerAngles = Vector3.zero;
		chat_bubble = speech_canvas.GetComponent<Text>();

		line_characters = new List<GameObject>();

		// Each letter is offset by the summed widths of all earlier letters, and y_distance stays
		// 0, so the line is one row.
		float x_distance = 0.0f, y_distance = 0.0f;
		string line = character_lines[Random.Range(0, character_lines.Count)].ToString();
		for (int i = 0; i < line.Length && speech_canvas != null; ++i)
        {
			if (i > 0) x_distance += calculateWidthFromCharacter(line[i - 1], chat_bubble.fontSize);
			// Letters are clones of the canvas itself and are only parented after the loop.
			// Cloning the canvas after letters had become its children would copy those letters as
			// well.
			GameObject letter = Instantiate(speech_canvas, new Vector3(speech_canvas.transform.position.x + x_distance, speech_canvas.transform.position.y - y_distance), transform.rotation);
			letter.name = $"Letter{line[i]}{character_script.name}Greetings";
			Text letterChatBubble = letter.GetComponent<Text>();
			letter.GetComponent<Rigidbody2D>().isKinematic = true;
			// Letters start hidden and kinematic; say() later reveals them one at a time.
			letterChatBubble.enabled = false;
			letterChatBubble.text = line[i].ToString();
			// For a mirrored character each letter is turned 180° about y and its z scale set to
			// -1, so the text keeps reading left to right.
			if (character_script.is_mirrored)
            {
				letter.transform.localEulerAngles = new Vector3(0.0f, letter.transform.localEulerAngles.y - 180, 0.0f);
				letter.transform.localScale = new Vector3(letter.transform.localScale.x, letter.transform.localScale.y, -1.0f);
			}

			line_characters.Add(letter);
        }

        foreach (GameObject line_character in line_characters)
        {
			line_character.transform.SetParent(speech_canvas.transform);
        }

		// Holds the width of the letters revealed so far, so it begins at zero before say() runs.
		width_to_add = 0.0f;

		AudioSource[] audio_sources = GetComponents<AudioSource>();

		foreach (AudioSource source in audio_sources)
        {
			// The voice is the AudioSource whose clip is named after the character; if several
			// match, the last one wins.
			if (source.clip != null && source.clip.name == $"Voice_{character_script.character_info.name}")
            {
				voice = source;
			}
        }

		if (voice == null)
        {
			Debug.LogError("No character's voice attached!", this);
		}
	}

	private void Update()
	{
		if (GetComponent<New_BaseCharacter>() && !GetComponent<New_BaseCharacter>().is_dead && speech_canvas)
		{
			// Shifting left by half the revealed width keeps the shown text centred over the head.
			// For example, with 6 units revealed, the canvas sits 3 units left of the head.
			speech_canvas.transform.position = character_script.limbs[New_BaseCharacter.LimbType.Head].transform.position + new Vector3(-(float)width_to_add / 2, position_offset);
			startTalking();
		}
		else
        {
			// played_ouch is only set when playOuch runs while the component is active, so this
			// break-up happens once in that case.
			if (!played_ouch)
			{
				StopAllCoroutines();
				foreach (GameObject speech in line_characters)
				{
					// Revealed letters become falling gibs with a random push, spin and gravity;
					// letters not yet shown are destroyed.
					if (speech.GetComponent<Text>().enabled)
					{
						Rigidbody2D rigid_body = speech.GetComponent<Rigidbody2D>();
						rigid_body.isKinematic = false;
						rigid_body.bodyType = RigidbodyType2D.Dynamic;
						rigid_body.simulated = true;
						rigid_body.AddForce(new Vector2(Random.Range(-6.0f, 6.0f), Random.Range(-1.0f, 6.0f)));
						rigid_body.AddTorque(Random.Range(-45, 45));
						rigid_body.gravityScale = Random.Range(0.1f, 0.5f);
						speech.AddComponent<Gib>();
						speech.GetComponent<Collider2D>().enabled = true;
						DestroyImmediate(speech.GetComponent<ChildOfHackable>());
					}
					else
                    {
						Destroy(speech);
                    }
				}
				playOuch();
			}
		}
	}

	public void startTalking()
	{
		// Update calls this every frame, but tried_to_talk allows only one attempt per character.
		if (isActiveAndEnabled && !tried_to_talk && DeviceData.chatter_setting != "None")
		{
			int chatter_rate = 0;
			switch ((string) DeviceData.chatter_setting)
			{
				case "Common":
					chatter_rate = 4;
					break;
				case "Rare":
					chatter_rate = 11;
					break;
			}
			// Common gives a 1 in 4 chance and Rare a 1 in 11 chance. Any other setting except
			// None leaves the rate at 0, and Random.Range(0, 0) returns 0, so that setting always
			// talks.
			if (Random.Range(0, chatter_rate) == 0)
			{
				StopAllCoroutines();
				StartCoroutine(say());
			}
			tried_to_talk = true;
		}
	}

	public void playOuch()
	{
		if (isActiveAndEnabled)
		{
			if (voice)
			{
				voice.pitch = Random.Range(1.2f, 1.6f);
				voice.PlayOneShot(voice.clip, 0.7f);
			}
			played_ouch = true;
		}
	}

	protected IEnumerator say()
    {
		foreach (GameObject letter in line_characters)
		{
			letter.GetComponent<Text>().enabled = true;
			// Widening as each letter appears is what moves the centring in Update along with the
			// typing.
			width_to_add += calculateWidthFromCharacter(letter.GetComponent<Text>().text[0], letter.GetComponent<Text>().fontSize);
			if (voice)
            {
				voice.pitch = Random.Range(1.2f, 1.6f);
				voice.PlayOneShot(voice.clip);
            }
			yield return new WaitForSeconds(typing_delay);
		}
	}

	protected ObscuredFloat calculateWidthFromCharacter(ObscuredChar character, ObscuredFloat font_size)
    {
		float edited_font_size = font_size / 5;
		float width_added = 0.2f * edited_font_size;
		if (char.ToUpper(character) == 'M' || char.ToUpper(character) == 'W')
        {
			width_added += 0.13f * edited_font_size;
        }
		else if ((char.IsPunctuation(character) && (char)character != '?') || ((char)character == 'l' || char.ToUpper(character) == 'I' || (char)character == 'f'))
        {
			width_added -= 0.1f * edited_font_size;
        }
		else if ((char)character == 'r' || (char)character == 't' || char.ToUpper(character) == 'J')
        {
			width_added -= 0.05f * edited_font_size;
        }
		else if (char.IsWhiteSpace(character))
        {
			width_added = 0.09f * edited_font_size;
        }
		return width_added;
	}
}
