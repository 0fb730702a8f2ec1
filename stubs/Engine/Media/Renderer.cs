// Stand-in for Unity's Renderer, SpriteRenderer, MeshRenderer and TrailRenderer: they keep the sprite,
// colour, material and sorting the game sets and reads back; nothing is drawn. A renderer counts as
// visible while it is enabled on an active object.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material m_Material;
        private bool m_MaterialIsInstance;
        private int m_SortingOrder;
        private string m_SortingLayerName = "Default";

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isVisible
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>The material shared with the other renderers that use it.</summary>
        public Material sharedMaterial
        {
            get
            {
                if (m_Material == null)
                    m_Material = new Material(Shader.Find(DefaultShaderName));
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_MaterialIsInstance = false;
            }
        }

        /// <summary>This renderer's own material: a copy of the shared one, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!m_MaterialIsInstance)
                {
                    m_Material = new Material(sharedMaterial);
                    m_MaterialIsInstance = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_MaterialIsInstance = true;
            }
        }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

        /// <summary>The box the renderer covers in the world.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        protected virtual string DefaultShaderName { get { return "Standard"; } }
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX;
        public bool flipY;

        /// <summary>The sprite's box, scaled and placed by the transform.</summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                    return base.bounds;
                Bounds local = m_Sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(local.center, scale);
                Vector3 size = Vector3.Scale(local.size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(center, size);
            }
        }

        protected override string DefaultShaderName { get { return "Sprites/Default"; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool emitting = true;

        /// <summary>Drops the trail drawn so far (there is none here).</summary>
        public void Clear() { }
    }
}
