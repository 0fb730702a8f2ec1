// Stand-in for Unity's Mesh: the vertex positions and triangles code sets and reads back.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public int vertexCount { get { return vertices.Length; } }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }
    }
}
