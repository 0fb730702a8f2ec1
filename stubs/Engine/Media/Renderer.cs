// Stand-in for Unity's Renderer, SpriteRenderer, TrailRenderer and Material: they keep the sprite, colour and
// sorting layer the game sets; nothing is drawn.

namespace UnityEngine
{
    public class Material : Object
    {
        public void SetColor(string propertyName, Color color) { }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        /// <summary>Visible while its object is active (there is no camera culling here).</summary>
        public bool isVisible { get { return gameObject.activeInHierarchy; } }

        /// <summary>This renderer's own material.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = new Material();
                return m_Material;
            }
        }

        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }
}
