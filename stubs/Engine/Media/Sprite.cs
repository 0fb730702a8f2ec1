// Stand-in for Unity's Sprite: a rectangle of a texture with a pivot; its bounds are in world units
// (pixels / pixelsPerUnit). A placeholder sprite (an asset with no image here) is 100 x 100 of a
// blank texture.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit;

        /// <summary>A placeholder sprite.</summary>
        private Sprite() : this(null, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f) { }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            m_Texture = texture;
            m_Rect = rect;
            m_Pivot = pivot;
            m_PixelsPerUnit = pixelsPerUnit;
        }

        /// <summary>A sprite of the rect of the texture; pivot is relative to the rect (0.5, 0.5 = centre).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height);
                    m_Texture.name = name;
                }
                return m_Texture;
            }
        }

        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        /// <summary>The pivot in pixels from the rect's bottom-left corner, as in Unity.</summary>
        public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }

        /// <summary>The box of the sprite around its pivot, in world units.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                Vector3 center = new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
