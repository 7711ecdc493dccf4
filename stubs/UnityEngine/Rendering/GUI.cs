// Stands in for Unity's immediate-mode GUI (GUI, GUIStyle),
// Gizmos and TextAnchor. Nothing is drawn; a GUI button is never pressed.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public int fontSize;

        public GUIStyle() {}
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) {}
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) {}
        public static void DrawSphere(Vector3 center, float radius) {}
    }
}
