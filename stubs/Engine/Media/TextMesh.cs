// Stand-in for Unity's TextMesh, Mesh and TextAnchor: they keep the text and vertices code sets; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value == null ? string.Empty : value; }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }
}
