/*
 * Drives a character's speech bubble. startTalking sometimes starts a coroutine that types a
 * random line one letter at a time, with a voice blip for each letter, while Update keeps the
 * bubble above its parent every frame. When no living BaseCharacter is found, Update stops the
 * typing, turns each character of the bubble into a falling physics copy of the canvas, clears the
 * text and plays a pain sound once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharacterSpeech : MonoBehaviour, RecyclableInterface
{

    /* Private fields */
    //Speech Canvas (will be appear as a baloon around the head).
    [SerializeField] GameObject speech_canvas;

    //Talk sound
    [SerializeField] AudioSource voice;

    //Items and lines
    [SerializeField] List<ObscuredString> lines = new List<ObscuredString>();

    //Text that'll appear in the speech baloon
    Text chat_bubble;

    //Typing delay
    [SerializeField] protected ObscuredFloat typing_delay = 0.3f;


    //Vertical offset of the speech baloon above its parent
    [SerializeField] protected ObscuredFloat position_offset;

    /// <summary>
    /// Set after the letter burst so the death branch of Update runs only once.
    /// </summary>
    ObscuredBool played_ouch;

    //Chatbubble letter offset
    [SerializeField] ObscuredFloat step;

	// Use this for initialization
	void Start ()
    {
        if (voice.clip == null)
            Debug.LogError("No character's voice attached!", this);

        // Removed in Start, before Update ever clones the canvas, so no letter copy carries a
        // CollisionDetection.
        DestroyImmediate(speech_canvas.GetComponent<CollisionDetection>());
    }
	
	// Update is called once per frame
	void Update ()
    {

        //Head Movement
        if (GetComponent<BaseCharacter>() && !GetComponent<BaseCharacter>().is_dead && speech_canvas != null)
        {
            // Places the bubble at its parent's position plus position_offset upward, and zeroes
            // its rotation so it stays level when the head turns.
            speech_canvas.transform.position = speech_canvas.transform.parent.position + new Vector3(0, position_offset, 0);
            speech_canvas.transform.eulerAngles = Vector3.zero;
        }
        else if(!played_ouch && chat_bubble != null)
        {
            // Stops the say coroutine so it cannot append letters while the bubble is being broken
            // apart.
            StopAllCoroutines();

            for(int i = 0; i < chat_bubble.text.Length && speech_canvas != null; i++)
            {
                // i / Length is integer division, so that term is 0 for every i and each letter
                // sits step * i to the right, e.g. step 0.2 puts letter 3 at +0.6.
                GameObject letter = Instantiate(speech_canvas, new Vector2((speech_canvas.transform.position.x - (i / chat_bubble.text.Length) * chat_bubble.fontSize) + step * i, speech_canvas.transform.position.y), transform.rotation);
                letter.transform.localScale = new Vector3(speech_canvas.transform.localScale.x * transform.localScale.x, speech_canvas.transform.localScale.y * transform.localScale.y, 1);
                letter.GetComponent<Text>().text = chat_bubble.text[i] + "";
                // Each copy becomes a simulated dynamic body with a random push and spin, gets a
                // Gib and an enabled collider.
                letter.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                letter.GetComponent<Rigidbody2D>().simulated = true;
                letter.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-6f, 6f), Random.Range(-1f, 6f)));
                letter.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-45, 45));
                letter.AddComponent<Gib>();
                letter.GetComponent<Collider2D>().enabled = true;
                DestroyImmediate(letter.GetComponent<ChildOfHackable>());
            }

            chat_bubble.text = null;

            playOuch();
            played_ouch = true;
        }
    }

    //Human talking
    public void startTalking()
    {
        // The integer Random.Range excludes its maximum, giving 0 to 5, so about one call in six
        // speaks.
        if (isActiveAndEnabled && Random.Range(0, 6) == 0)
        {
            // A new line replaces any line still being typed.
            StopAllCoroutines();
            StartCoroutine(say(lines[Random.Range(0, lines.Count)]));
        }
    }

    //Human playing pain sound
    public void playOuch()
    {
        if (isActiveAndEnabled)
        {
            voice.pitch = Random.Range(1.2f, 1.6f);
            voice.PlayOneShot(voice.clip, 0.7f);
        }
    }

    //Human is speaking line
    protected IEnumerator say(string line)
    {
        // Each letter waits typing_delay seconds, e.g. 0.3 with a 5-letter line takes 1.5 seconds.
        chat_bubble.text = string.Empty;

        foreach (char letter in line)
        {
            chat_bubble.text += letter;

            // With no voice the line is still typed, just silently.
            if (voice)
            {
                voice.pitch = Random.Range(1.2f, 1.6f);
                voice.PlayOneShot(voice.clip);
            }

            yield return new WaitForSeconds(typing_delay);
        }
    }

    /// <summary>
    /// RecyclableInterface hooks; this component has nothing to reset or release.
    /// </summary>
    public void Restart() { return; }

    public void Shutdown() { return; }

}
