// Unity engine stand-in: the immediate-mode GUI that the test panels draw in OnGUI. A button is
// pressed in the frame the host presses its caption; labels are kept for the host's show.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : Object
    {
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; }
    }

    public static class GUILayout
    {
        private static string pressed;
        private static string pressedNow;
        private static List<string> labelsNow = new List<string>();

        /// <summary>
        /// The labels drawn in the last frame.
        /// </summary>
        public static List<string> Labels { get; private set; } = new List<string>();

        /// <summary>
        /// Host: presses the button with this caption in the next frame.
        /// </summary>
        public static void Press(string caption)
        {
            pressed = caption;
        }

        internal static void BeginFrame()
        {
            pressedNow = pressed;
            pressed = null;
            labelsNow = new List<string>();
        }

        internal static void EndFrame()
        {
            Labels = labelsNow;
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static bool Button(string text)
        {
            return text == pressedNow;
        }

        public static void Label(string text)
        {
            labelsNow.Add(text);
        }
    }
}
