// Stand-in for Unity's UnityEngine.UI Text: keeps the text and style the game reads back; nothing is
// drawn. preferredWidth/Height are a rough estimate from the character count and font size.
namespace UnityEngine.UI
{
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;
        private Font m_Font;
        private int m_FontSize = 14;
        private FontStyle m_FontStyle = FontStyle.Normal;
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        private bool m_BestFit;
        private int m_MinSize = 10;
        private int m_MaxSize = 40;
        private bool m_RichText = true;
        private float m_LineSpacing = 1f;
        private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                // As in Unity, null is kept as an empty text.
                string newText = value == null ? string.Empty : value;
                if (m_Text == newText)
                    return;
                m_Text = newText;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetAllDirty(); } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetVerticesDirty(); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; SetAllDirty(); } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }

        /// <summary>Width of the longest line: about 0.55 font sizes a character.</summary>
        public virtual float preferredWidth
        {
            get
            {
                string[] lines = m_Text.Split('\n');
                int longest = 0;
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Length > longest)
                        longest = lines[i].Length;
                }
                return longest * m_FontSize * 0.55f;
            }
        }

        /// <summary>Height of the lines: one font size (times the line spacing) a line.</summary>
        public virtual float preferredHeight
        {
            get { return m_Text.Split('\n').Length * m_FontSize * m_LineSpacing; }
        }
    }
}
