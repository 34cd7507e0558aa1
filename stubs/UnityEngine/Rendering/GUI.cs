// Stand-in for the Unity engine's immediate-mode GUI: holds the colour and depth set on it;
// draws nothing. The frame loop calls OnGUI once a frame, as the engine does for its repaint.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        public static void DrawTexture(Rect position, Texture image) { }
    }
}
