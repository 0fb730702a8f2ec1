// Stand-in for Unity's UnityEngine.UI mesh effects (BaseMeshEffect, Shadow, Outline), VertexHelper and
// UIVertex, Mask and RectMask2D: they keep their settings; no mesh is built, so ModifyMesh is only
// called by whoever hands them a mesh.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(Mesh mesh);
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        private Graphic m_Graphic;

        protected BaseMeshEffect() { }

        /// <summary>The Graphic on the same object.</summary>
        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                    m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        public virtual void ModifyMesh(Mesh mesh)
        {
            using (VertexHelper vh = new VertexHelper(mesh))
            {
                ModifyMesh(vh);
                vh.FillMesh(mesh);
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        private bool m_UseGraphicAlpha = true;

        protected Shadow() { }

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }

        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow
    {
        protected Outline() { }
    }

    /// <summary>A vertex of a UI mesh.</summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;

        public static UIVertex simpleVert
        {
            get
            {
                UIVertex v = new UIVertex();
                v.normal = Vector3.back;
                v.color = Color.white;
                return v;
            }
        }
    }

    /// <summary>The vertices (and triangles) of a UI mesh being built.</summary>
    public class VertexHelper : System.IDisposable
    {
        private List<UIVertex> m_Vertices = new List<UIVertex>();
        private List<int> m_Indices = new List<int>();

        public VertexHelper(Mesh m)
        {
            Vector3[] positions = m.vertices;
            for (int i = 0; i < positions.Length; i++)
            {
                UIVertex v = UIVertex.simpleVert;
                v.position = positions[i];
                m_Vertices.Add(v);
            }
            m_Indices.AddRange(m.triangles);
        }

        public int currentVertCount { get { return m_Vertices.Count; } }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Vertices[i] = vertex;
        }

        public void FillMesh(Mesh mesh)
        {
            Vector3[] positions = new Vector3[m_Vertices.Count];
            for (int i = 0; i < positions.Length; i++)
                positions[i] = m_Vertices[i].position;
            mesh.vertices = positions;
            mesh.triangles = m_Indices.ToArray();
        }

        public void Dispose() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        private bool m_ShowMaskGraphic = true;

        protected Mask() { }

        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        protected RectMask2D() { }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }
}
