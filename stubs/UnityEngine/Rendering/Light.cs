// Stand-in for Unity's Light and TextMesh components: hold the values set on them; nothing is lit
// or drawn.
using System;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        // Unity's defaults for a new light.
        public float range = 10f;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
