// Stand-ins for Unity's UI graphics (Graphic, Text, Image, RawImage): value holders; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public virtual Material material { get; set; }

        // In Unity this tweens the renderer's tint and leaves color unchanged; with no renderer
        // there is nothing to tween.
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
        }
    }

    public class Text : Graphic
    {
        private string m_Text = "";

        // Never null: assigning null stores an empty string.
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
    }
}
