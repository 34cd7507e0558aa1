// Stand-ins for Unity's UI layout and effect components (ContentSizeFitter, GridLayoutGroup,
// ScrollRect, Shadow, Outline): they hold the values set on them; no layout or drawing happens.
using System;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }

    public class ScrollRect : MonoBehaviour
    {
        public float elasticity { get; set; } = 0.1f;
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow
    {
    }
}
