namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Letter Spacing", 14)]
    public class LetterSpacing : BaseMeshEffect
    {

        [SerializeField]
        private float m_spacing = 0f;

        protected LetterSpacing() { }

        public float spacing
        {
            get { return m_spacing; }
            set
            {
                if (m_spacing == value)
                    return;
                m_spacing = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(Mesh mesh)
        {
            if (!IsActive())
                return;

            Text text = GetComponent<Text>();

            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            string[] lines = text.text.Split('\n');

            Vector3 pos;
            // Spacing is a percentage of font size. For example, a spacing of 10 at font size 40
            // adds 4 units per letter.
            float letterOffset = (spacing * (float)text.fontSize) / 100f;
            float alignmentFactor = 0;
            int glyphIdx = 0;

            switch (text.alignment)
            {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    alignmentFactor = 0f;
                    break;

                case TextAnchor.LowerCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.UpperCenter:
                    alignmentFactor = 0.5f;
                    break;

                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    alignmentFactor = 1f;
                    break;
            }

            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                string line_s = lines[lineIndex];
                // Shifts each line back by a share of the spacing it gains, so centred or
                // right-aligned text keeps its anchor. For example, 5 letters with a 4-unit
                // offset, centred, shift by (5−1)×4×0.5 = 8.
                float lineOffset = ((float)line_s.Length - 1f) * letterOffset * alignmentFactor;

                for (int i = 0; i < line_s.Length; i++)
                {
                    // Each glyph is a quad of four vertices in the order bottom-left, top-left,
                    // top-right, bottom-right.
                    int index_bl = glyphIdx * 4;
                    int index_tl = glyphIdx * 4 + 1;
                    int index_tr = glyphIdx * 4 + 2;
                    int index_br = glyphIdx * 4 + 3;

                    // Stops when the mesh has fewer quads than characters, which happens when text
                    // is truncated.
                    if (index_br > mesh.vertices.Length - 1)
                        return;

                    Vector3 o1 = mesh.vertices[index_bl];
                    Vector3 o2 = mesh.vertices[index_tl];
                    Vector3 o3 = mesh.vertices[index_tr];
                    Vector3 o4 = mesh.vertices[index_br];

                    pos = (Vector3.right * (letterOffset * (float)i) - Vector3.right * lineOffset);
                    o1 += pos;
                    o2 += pos;
                    o3 += pos;
                    o4 += pos;

                    // mesh.vertices hands out a copy, so the moved quad is written back whole.
                    Vector3[] vertices = mesh.vertices;
                    vertices[index_bl] = o1;
                    vertices[index_tl] = o2;
                    vertices[index_tr] = o3;
                    vertices[index_br] = o4;
                    mesh.vertices = vertices;

                    glyphIdx++;
                }

                // Skips the quad of the newline character that Split removed. This assumes the
                // newline has its own quad.
                glyphIdx++;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            Text text = GetComponent<Text>();

            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            string[] lines = text.text.Split('\n');

            Vector3 pos;
            float letterOffset = (spacing * (float)text.fontSize) / 100f;
            float alignmentFactor = 0;
            int glyphIdx = 0;

            switch (text.alignment)
            {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    alignmentFactor = 0f;
                    break;

                case TextAnchor.LowerCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.UpperCenter:
                    alignmentFactor = 0.5f;
                    break;

                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    alignmentFactor = 1f;
                    break;
            }

            UIVertex vertex = new UIVertex();
            UIVertex vertex2 = new UIVertex();
            UIVertex vertex3 = new UIVertex();
            UIVertex vertex4 = new UIVertex();

            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                string line_s = lines[lineIndex];
                float lineOffset = ((float)line_s.Length - 1f) * letterOffset * alignmentFactor;

                for (int i = 0; i < line_s.Length; i++)
                {
                    int index_bl = glyphIdx * 4;
                    int index_tl = glyphIdx * 4 + 1;
                    int index_tr = glyphIdx * 4 + 2;
                    int index_br = glyphIdx * 4 + 3;

                    // Stops when the generated vertex count runs short of the character count, for
                    // example with overflowing or truncated text.
                    if (index_br > vh.currentVertCount - 1)
                        return;

                    vh.PopulateUIVertex(ref vertex, index_bl);
                    vh.PopulateUIVertex(ref vertex2, index_tl);
                    vh.PopulateUIVertex(ref vertex3, index_tr);
                    vh.PopulateUIVertex(ref vertex4, index_br);

                    pos = (Vector3.right * (letterOffset * (float)i) - Vector3.right * lineOffset);
                    vertex.position += pos;
                    vertex2.position += pos;
                    vertex3.position += pos;
                    vertex4.position += pos;

                    vh.SetUIVertex(vertex, index_bl);
                    vh.SetUIVertex(vertex2, index_tl);
                    vh.SetUIVertex(vertex3, index_tr);
                    vh.SetUIVertex(vertex4, index_br);

                    glyphIdx++;
                }

                // Accounts for the newline's quad, keeping glyphIdx aligned with the vertex stream
                // across lines.
                glyphIdx++;
            }
        }
    }

}
