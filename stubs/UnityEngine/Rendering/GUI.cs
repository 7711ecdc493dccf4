// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUIText),
// Gizmos and the text enums. Nothing is drawn; a GUI button is never pressed.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public int fontSize;
        public FontStyle fontStyle;
        public Font font;
        public bool wordWrap;
        public bool richText = true;
        public string name = "";

        public GUIStyle() {}

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
            active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
            alignment = other.alignment;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            font = other.font;
            wordWrap = other.wordWrap;
            richText = other.richText;
            name = other.name;
        }

        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public GUIContent() {}
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }

        public static GUIContent none { get { return new GUIContent(); } }
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle box = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text) {}
        public static void Label(Rect position, string text, GUIStyle style) {}
        public static void Label(Rect position, GUIContent content) {}
        public static void Label(Rect position, GUIContent content, GUIStyle style) {}
        public static void Box(Rect position, string text) {}
        public static void Box(Rect position, string text, GUIStyle style) {}
        public static void DrawTexture(Rect position, Texture image) {}
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Button(Rect position, Texture image) { return false; }
        public static bool Button(Rect position, GUIContent content) { return false; }
        public static string TextField(Rect position, string text) { return text; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) {}
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) {}
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void BeginHorizontal(params GUILayoutOption[] options) {}
        public static void EndHorizontal() {}
        public static void BeginVertical(params GUILayoutOption[] options) {}
        public static void EndVertical() {}
        public static void Space(float pixels) {}
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    public sealed class GUILayoutOption {}

    public class GUIElement : Behaviour {}

    public class GUIText : GUIElement
    {
        public string text = "";
        public Material material;
        public Vector2 pixelOffset;
        public Font font;
        public TextAlignment alignment;
        public TextAnchor anchor;
        public float lineSpacing = 1f;
        public float tabSize = 4f;
        public int fontSize;
        public FontStyle fontStyle;
        public bool richText = true;
        public Color color = Color.white;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) {}
        public static void DrawRay(Vector3 from, Vector3 direction) {}
        public static void DrawRay(Ray r) {}
        public static void DrawSphere(Vector3 center, float radius) {}
        public static void DrawWireSphere(Vector3 center, float radius) {}
        public static void DrawCube(Vector3 center, Vector3 size) {}
        public static void DrawWireCube(Vector3 center, Vector3 size) {}
        public static void DrawIcon(Vector3 center, string name) {}
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) {}
    }
}
