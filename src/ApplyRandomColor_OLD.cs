/*
 * On Awake, gives the attached SpriteRenderer a random colour, with red, green and blue each drawn
 * from 0 to 1 and a fixed faint alpha.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class ApplyRandomColor_OLD : MonoBehaviour
{
    void Awake()
    {
        ObscuredFloat red_channel = Random.Range(0f, 1f);
        ObscuredFloat green_channel = Random.Range(0f, 1f);
        ObscuredFloat blue_channel = Random.Range(0f, 1f);

        GetComponent<SpriteRenderer>().color = new Color(red_channel, green_channel, blue_channel, 0.09803922f);
    }
}
