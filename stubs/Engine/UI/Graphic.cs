// Stand-in for Unity's UnityEngine.UI Graphic, Text and Image: they keep what the game sets and reads back
// (colour, text, sprite, fill); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>Nothing is drawn, so nothing is rebuilt.</summary>
        public void SetVerticesDirty() { }
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }

        /// <summary>As in Unity, null is kept as an empty text.</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value == null ? string.Empty : value; }
        }
    }

    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite == null)
                return;
            RectTransform rect = GetComponent<RectTransform>();
            rect.anchorMax = rect.anchorMin;
            rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
