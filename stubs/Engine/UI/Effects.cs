// Stand-in for Unity's UnityEngine.UI BaseMeshEffect, VertexHelper and UIVertex: the base of the game's
// LetterSpacing; no UI mesh is built here, so nothing calls ModifyMesh.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public virtual void ModifyMesh(Mesh mesh) { }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public class VertexHelper
    {
        private List<UIVertex> m_Vertices = new List<UIVertex>();

        public int currentVertCount { get { return m_Vertices.Count; } }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Vertices[i]; }

        public void SetUIVertex(UIVertex vertex, int i) { m_Vertices[i] = vertex; }
    }
}
