// Stand-in for Unity: TextMesh, Font and the text layout enums.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    /// <summary>A font is only a name (and a size) here; there are no glyphs.</summary>
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name ?? ""; }

        public int fontSize { get; set; } = 16;
    }

    /// <summary>
    /// 3D text. Nothing is drawn; the size of the text is estimated so that layout code can
    /// measure it through the MeshRenderer on the same object: a line is characterSize *
    /// fontSize / 10 units high, a character half that wide (a full-width character, e.g. CJK,
    /// as wide as it is high).
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        // Unity's font size 0 means the font's own size.
        const int DefaultFontSize = 16;

        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public Color color { get; set; } = Color.white;
        public bool richText { get; set; } = true;
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; } = FontStyle.Normal;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public float tabSize { get; set; } = 4f;

        static readonly Regex RichTag = new Regex(@"</?(b|i|color|size|material|quad)(=[^>]*)?( [^>]*)?/?>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Full-width (East Asian wide) characters are as wide as a line is high.
        internal static bool IsFullWidth(int cp) =>
            (cp >= 0x1100 && cp <= 0x115F) ||
            (cp >= 0x2E80 && cp <= 0x303E) ||
            (cp >= 0x3041 && cp <= 0x33FF) ||
            (cp >= 0x3400 && cp <= 0x4DBF) ||
            (cp >= 0x4E00 && cp <= 0x9FFF) ||
            (cp >= 0xA000 && cp <= 0xA4CF) ||
            (cp >= 0xAC00 && cp <= 0xD7A3) ||
            (cp >= 0xF900 && cp <= 0xFAFF) ||
            (cp >= 0xFE30 && cp <= 0xFE4F) ||
            (cp >= 0xFF00 && cp <= 0xFF60) ||
            (cp >= 0xFFE0 && cp <= 0xFFE6) ||
            (cp >= 0x1F300 && cp <= 0x1FAFF) ||
            (cp >= 0x20000 && cp <= 0x3FFFD);

        /// <summary>The text as shown: rich-text tags removed when richText is on.</summary>
        internal string VisibleText()
        {
            string t = text ?? "";
            return richText ? RichTag.Replace(t, "") : t;
        }

        /// <summary>Width (in character heights) of the widest line and the number of lines.</summary>
        internal void Measure(out float widestEm, out int lines)
        {
            string t = VisibleText().Replace("\r\n", "\n").Replace('\r', '\n');
            widestEm = 0;
            lines = t.Length == 0 ? 0 : 1;
            float lineEm = 0;
            for (int i = 0; i < t.Length; i++)
            {
                char ch = t[i];
                if (ch == '\n')
                {
                    lines++;
                    lineEm = 0;
                    continue;
                }
                int cp = ch;
                if (char.IsHighSurrogate(ch) && i + 1 < t.Length && char.IsLowSurrogate(t[i + 1]))
                {
                    cp = char.ConvertToUtf32(ch, t[i + 1]);
                    i++;
                }
                if (cp == '\t') lineEm += 0.5f * tabSize;
                else if (cp < 0x20 || (cp >= 0x7F && cp < 0xA0)) { }
                else lineEm += IsFullWidth(cp) ? 1f : 0.5f;
                if (lineEm > widestEm) widestEm = lineEm;
            }
        }

        /// <summary>Local size of the text in units, before the transform's scale.</summary>
        internal Vector2 LocalSize
        {
            get
            {
                Measure(out float widestEm, out int lines);
                float lineHeight = characterSize * (fontSize > 0 ? fontSize : DefaultFontSize) * 0.1f;
                float h = lines == 0 ? 0 : lineHeight * (1 + (lines - 1) * lineSpacing);
                return new Vector2(widestEm * lineHeight, h);
            }
        }

        /// <summary>World box of the text, placed around the object by anchor.</summary>
        internal Bounds ComputeBounds()
        {
            Vector2 s = LocalSize;
            float x0, y0;
            switch (anchor)
            {
                case TextAnchor.UpperLeft: case TextAnchor.MiddleLeft: case TextAnchor.LowerLeft: x0 = 0; break;
                case TextAnchor.UpperCenter: case TextAnchor.MiddleCenter: case TextAnchor.LowerCenter: x0 = -s.x / 2; break;
                default: x0 = -s.x; break;
            }
            switch (anchor)
            {
                case TextAnchor.UpperLeft: case TextAnchor.UpperCenter: case TextAnchor.UpperRight: y0 = -s.y; break;
                case TextAnchor.MiddleLeft: case TextAnchor.MiddleCenter: case TextAnchor.MiddleRight: y0 = -s.y / 2; break;
                default: y0 = 0; break;
            }
            return MediaGeometry.WorldBox(transform, x0, x0 + s.x, y0, y0 + s.y, offsetZ);
        }
    }
}
