// Stand-in for Unity's TextMesh, Font and the text enums (TextAnchor, TextAlignment, FontStyle): a text
// mesh keeps the text and style the game sets and reads back; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextAlignment { Left, Center, Right }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object
    {
        /// <summary>A placeholder font (an asset with no glyphs here).</summary>
        private Font() { }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class TextMesh : Component
    {
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value == null ? string.Empty : value; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Color color { get; set; } = Color.white;
        public bool richText { get; set; } = true;
    }
}
