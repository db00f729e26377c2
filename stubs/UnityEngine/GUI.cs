// Stand-in for Unity's immediate-mode GUI: nothing is drawn; the device records the buttons each
// OnGUI draws (for `show`) and presses the one whose label a `gui TEXT` line names.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static List<string> drawnButtons = new List<string>();
        internal static string pendingPress;

        public static Color color = Color.white;
        public static int depth;

        /// <summary>
        /// Returns true only for a label queued in pendingPress, and clears it so one press fires
        /// one button. Unity returns true when the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            drawnButtons.Add(text);
            if (pendingPress != null && pendingPress == text)
            {
                pendingPress = null;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public sealed class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
}
