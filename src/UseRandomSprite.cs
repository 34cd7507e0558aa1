/*
 * Picks a random sprite from the list on Start. If should_disappear is set, it fades the sprite's
 * alpha linearly from 1 to 0 over time_until_disappear seconds and then destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Use a random sprite for an object (Fire, for example)
/// </summary>
public class UseRandomSprite : MonoBehaviour {

    [SerializeField]
    List<Sprite> sprites = new List<Sprite>();
    [SerializeField]
    ObscuredBool should_disappear;
    [SerializeField]
    ObscuredFloat time_until_disappear;
    ObscuredFloat timer;
    ObscuredFloat alpha;

    void Start() {
        GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Count)];
        gameObject.isStatic = true;
        if (!should_disappear) {
            return;
        }
        timer = time_until_disappear;
        alpha = GetComponent<SpriteRenderer>().color.a;
    }

    void Update() {
        if (!should_disappear) {
            return;
        }
        if (timer > 0) {
            timer -= Time.deltaTime;
            // Alpha is the fraction of time remaining, so with 2 seconds set, 0.5 seconds left
            // gives alpha 0.25; the colour channels keep their current values.
            GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, timer / time_until_disappear);
        }
        else {
            Destroy(gameObject);
        }
    }
}
