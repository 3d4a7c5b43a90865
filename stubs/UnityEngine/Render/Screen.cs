// Stand-in for the Unity engine: Screen, QualitySettings, Graphics, GUI, GUIStyle, Font and Light (settings kept; nothing is drawn). Plain replacement, not Unity's code.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
    }

    public static partial class Screen
    {
        /// <summary>Set by the host or a test; 1280x720 unless told otherwise.</summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>Same values as SleepTimeout; starts as its SystemSetting (-2).</summary>
        public static int sleepTimeout { get; set; } = -2;
    }

    public static partial class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static partial class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public partial class GUIStyleState
    {
        public Color textColor;
    }

    public partial class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor };
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            richText = other.richText;
        }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool richText { get; set; } = true;
    }

    public partial class Font : Object
    {
        public Font() { }
    }

    public partial class Light : Behaviour { }
}
