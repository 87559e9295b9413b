// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState) and GUIUtility.systemCopyBuffer:
// nothing is drawn; the last label is kept (stand-in only, GUI.LastLabel) and the clipboard lives in memory.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        // Stand-in only: the text of the most recent Label call, for a host or test to read.
        public static string LastLabel { get; private set; }

        public static void Label(Rect position, string text, GUIStyle style) { LastLabel = text; }
    }

    public static class GUIUtility
    {
        static string s_CopyBuffer = "";

        public static string systemCopyBuffer
        {
            get { return s_CopyBuffer; }
            set { s_CopyBuffer = value ?? ""; }
        }
    }
}
