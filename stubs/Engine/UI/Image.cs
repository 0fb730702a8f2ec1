// Stand-in for Unity's UnityEngine.UI Image and RawImage: keep the sprite/texture and fill settings the
// game sets and reads back; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private Type m_Type = Type.Simple;
        private bool m_PreserveAspect;
        private bool m_FillCenter = true;
        private FillMethod m_FillMethod = FillMethod.Radial360;
        private float m_FillAmount = 1.0f;
        private bool m_FillClockwise = true;
        private int m_FillOrigin;

        protected Image() { }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        /// <summary>Shown instead of sprite while set (Unity's sprite-swap transitions use it).</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set
            {
                if (m_OverrideSprite == value)
                    return;
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; SetVerticesDirty(); } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; SetVerticesDirty(); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; SetVerticesDirty(); } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; SetVerticesDirty(); } }

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get { return overrideSprite != null ? overrideSprite.texture : null; }
        }

        public float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width : 0f; } }
        public float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height : 0f; } }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (overrideSprite == null || rectTransform == null)
                return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
            SetAllDirty();
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { }

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value)
                    return;
                m_Texture = value;
                SetMaterialDirty();
            }
        }

        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }

        public override Texture mainTexture { get { return m_Texture; } }

        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null)
                return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
    }
}
