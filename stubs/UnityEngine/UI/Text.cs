// Stand-in for the Unity engine: UnityEngine.UI.Text and the text layout types (TextGenerator, settings, anchors). Plain replacement, not Unity's code.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public bool richText;
        public float scaleFactor;
    }

    /// <summary>Measures text with rough metrics: a narrow character is half the font size wide, a wide (CJK) one the full size.</summary>
    public sealed class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings) =>
            TextMetrics.Width(str, settings.fontSize, settings.richText) * settings.scaleFactor;
    }

    internal static class TextMetrics
    {
        private static readonly Regex s_Tags = new Regex("</?(b|i|color|size|material|quad)(=[^>]*)?>", RegexOptions.Compiled);

        public static string Plain(string s, bool rich) => string.IsNullOrEmpty(s) ? "" : rich ? s_Tags.Replace(s, "") : s;

        public static float CharWidth(char c, int size) => (c < 0x1100 || (c >= 0xFF61 && c <= 0xFF9F)) ? size * 0.5f : size;

        /// <summary>The widths of the lines the text breaks into (at newlines, and at maxWidth when it is above 0).</summary>
        public static List<float> Lines(string s, int size, bool rich, float maxWidth)
        {
            var lines = new List<float>();
            foreach (var line in Plain(s, rich).Replace("\r", "").Split('\n'))
            {
                float w = 0f;
                foreach (var c in line)
                {
                    float cw = CharWidth(c, size);
                    // Breaks before any character that would push the line past maxWidth. Unity's
                    // text generator wraps at word breaks where it can.
                    if (maxWidth > 0f && w > 0f && w + cw > maxWidth) { lines.Add(w); w = 0f; }
                    w += cw;
                }
                lines.Add(w);
            }
            return lines;
        }

        public static float Width(string s, int size, bool rich)
        {
            float max = 0f;
            foreach (var w in Lines(s, size, rich, 0f)) max = Mathf.Max(max, w);
            return max;
        }

        public static float Height(string s, int size, float spacing, bool rich, float maxWidth) =>
            string.IsNullOrEmpty(s) ? 0f : Lines(s, size, rich, maxWidth).Count * size * spacing;
    }
}

namespace UnityEngine.UI
{
    /// <summary>A text label: holds the string and style; its preferred size comes from rough text metrics.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;

        public virtual string text
        {
            get => m_Text;
            set { value ??= ""; if (m_Text != value) { m_Text = value; SetVerticesDirty(); } }
        }

        public Font font { get => m_Font; set { m_Font = value; SetVerticesDirty(); } }
        public int fontSize { get => m_FontSize; set { m_FontSize = value; SetVerticesDirty(); } }
        public float lineSpacing { get => m_LineSpacing; set { m_LineSpacing = value; SetVerticesDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set { m_HorizontalOverflow = value; SetVerticesDirty(); } }

        public float pixelsPerUnit { get { var c = canvas; return c != null && c.scaleFactor > 0f ? c.scaleFactor : 1f; } }

        public virtual float preferredWidth => TextMetrics.Width(m_Text, m_FontSize, m_RichText);

        public virtual float preferredHeight =>
            TextMetrics.Height(m_Text, m_FontSize, m_LineSpacing, m_RichText,
                m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f);

        /// <summary>
        /// The extents argument is ignored, and only the size, rich-text flag and scale are filled
        /// in. Unity's Text also passes the font, alignment and wrap modes, and uses the extents as
        /// the area to lay out in.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            fontSize = m_FontSize, richText = m_RichText, scaleFactor = pixelsPerUnit,
        };
    }
}
