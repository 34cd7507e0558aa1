/*
 * On the first render, reads the screen back into a texture and stores a darkened copy of one
 * pixel's colour in color.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PixelColorPicker : MonoBehaviour {

    public Color color;
    public Vector2 position;

    ObscuredBool got_color;

    void OnPostRender() {
        if (!got_color) {
            color = GetPixelColor();
            got_color = true;
        }
    }

    public Color GetPixelColor() {
        Texture2D image_tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        image_tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        image_tex.Apply();

        // Samples the horizontal centre, one seventh up from the bottom; on a 1920x1080 screen
        // that is pixel (960, 154). Each channel is then lowered by 0.2, so 0.5 becomes 0.3.
        Color pixel = image_tex.GetPixel((int)Mathf.RoundToInt(Screen.width / 2f), (int)Mathf.RoundToInt(Screen.height / 7f));
        ObscuredFloat red = pixel.r - 0.2f;
        ObscuredFloat green = pixel.g - 0.2f;
        ObscuredFloat blue = pixel.b - 0.2f;
        Color pixel2 = new Color(red, green, blue);
        return pixel2;
    }
}
