// Stand-ins for the UI types Unity keeps in namespace UnityEngine (Canvas, CanvasGroup, Font): they hold the values set on them; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;
    }

    // A font asset; only passed from one Text to another.
    public class Font : Object { }
}
