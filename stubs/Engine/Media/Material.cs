// Stand-in for Unity's Material and Shader: a material keeps the shader and the colour, float and
// texture properties the game sets and reads back. Shader.Find gives a shader with that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader() { }

        /// <summary>The shader of that name (every shader name exists here).</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Shader shader;

        /// <summary>A placeholder material (an asset with nothing set).</summary>
        private Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        /// <summary>A copy of the material and its properties.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string propertyName)
        {
            return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

        public Color GetColor(string propertyName)
        {
            Color color;
            return m_Colors.TryGetValue(propertyName, out color) ? color : Color.white;
        }

        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float value;
            return m_Floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            Texture texture;
            return m_Textures.TryGetValue(propertyName, out texture) ? texture : null;
        }
    }
}
