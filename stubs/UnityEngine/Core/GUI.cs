// Stand-in for Unity's immediate-mode UnityEngine.GUI (Box, Label), GUIStyle, GUIStyleState and
// TextAnchor: nothing is drawn; label texts drawn in a frame are recorded in Host.GuiLabels.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { if (!string.IsNullOrEmpty(text)) Host.GuiLabels.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Host.GuiLabels.Add(text); }
    }
}
