// Stand-in for Unity's Screen and QualitySettings: hold the screen size (settable by a host,
// 1920x1080 by default), orientation settings and the chosen quality level.
using System;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public static class QualitySettings
    {
        // Unity's default project has six levels: Very Low, Low, Medium, High, Very High, Ultra.
        private const int LEVEL_COUNT = 6;

        private static int level = LEVEL_COUNT - 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        // Out-of-range indices are clamped to the available levels.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Math.Clamp(index, 0, LEVEL_COUNT - 1);
        }
    }
}
