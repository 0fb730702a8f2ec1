/*
 * A UI mesh effect that widens or narrows the gaps between the characters of a Text on the same
 * object by moving each character's four-vertex quad sideways. The text is split on newlines, and
 * within each line the i-th character moves right by i times an offset scaled from spacing and
 * font size; for center or right alignment the whole line is then pulled left so it keeps its
 * anchor. Two ModifyMesh overloads apply the same steps, one to a Mesh and one to a VertexHelper,
 * and both stop once the quads run out.
 */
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
                // An unchanged value returns early, so setting the same spacing does not force a
                // mesh rebuild.
                if (m_spacing == value)
                    return;
                m_spacing = value;
                // Marking the vertices dirty makes the graphic rebuild its mesh, which runs
                // ModifyMesh with the new spacing.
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
            // Spacing is in hundredths of the font size: spacing 10 at font size 20 moves each
            // next letter 2 units further right.
            float letterOffset = (spacing * text.fontSize) / 100f;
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
                string line = lines[lineIndex];
                // Centered example: a 5-letter line with offset 2 gives lineOffset (5 - 1) * 2 *
                // 0.5 = 4, so the letters shift by -4, -2, 0, 2 and 4 and the line stays centered;
                // left alignment gives 0.
                float lineOffset = (line.Length - 1f) * letterOffset * alignmentFactor;

                for (int i = 0; i < line.Length; i++)
                {
                    // Each glyph takes four consecutive vertices in the order bottom-left,
                    // top-left, top-right, bottom-right.
                    int index_bl = glyphIdx * 4;
                    int index_tl = glyphIdx * 4 + 1;
                    int index_tr = glyphIdx * 4 + 2;
                    int index_br = glyphIdx * 4 + 3;

                    // When the mesh holds fewer quads than the text has characters, the remaining
                    // characters are left unmoved.
                    if (index_br > mesh.vertices.Length - 1)
                        return;

                    Vector3 bottomLeft = mesh.vertices[index_bl];
                    Vector3 topLeft = mesh.vertices[index_tl];
                    Vector3 topRight = mesh.vertices[index_tr];
                    Vector3 bottomRight = mesh.vertices[index_br];

                    pos = (Vector3.right * (letterOffset * i) - Vector3.right * lineOffset);
                    bottomLeft += pos;
                    topLeft += pos;
                    topRight += pos;
                    bottomRight += pos;

                    // mesh.vertices hands out a copy, so the moved quad is written back whole.
                    Vector3[] vertices = mesh.vertices;
                    vertices[index_bl] = bottomLeft;
                    vertices[index_tl] = topLeft;
                    vertices[index_tr] = topRight;
                    vertices[index_br] = bottomRight;
                    mesh.vertices = vertices;

                    glyphIdx++;
                }

                // Skips one extra quad after each line, treating the newline as a glyph with a
                // quad of its own.
                glyphIdx++;
            }
        }

        /// <summary>
        /// Same steps as the Mesh overload, reading and writing vertices through the VertexHelper.
        /// </summary>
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
            float letterOffset = (spacing * text.fontSize) / 100f;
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

            // The four vertex structs are reused for every glyph; PopulateUIVertex fills each one
            // before it is moved.
            UIVertex bottomLeft = new UIVertex();
            UIVertex topLeft = new UIVertex();
            UIVertex topRight = new UIVertex();
            UIVertex bottomRight = new UIVertex();

            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                string line = lines[lineIndex];
                float lineOffset = (line.Length - 1f) * letterOffset * alignmentFactor;

                for (int i = 0; i < line.Length; i++)
                {
                    int index_bl = glyphIdx * 4;
                    int index_tl = glyphIdx * 4 + 1;
                    int index_tr = glyphIdx * 4 + 2;
                    int index_br = glyphIdx * 4 + 3;

                    // Stops once the helper runs out of vertices, leaving any characters past that
                    // point unmoved.
                    if (index_br > vh.currentVertCount - 1)
                        return;

                    vh.PopulateUIVertex(ref bottomLeft, index_bl);
                    vh.PopulateUIVertex(ref topLeft, index_tl);
                    vh.PopulateUIVertex(ref topRight, index_tr);
                    vh.PopulateUIVertex(ref bottomRight, index_br);

                    pos = (Vector3.right * (letterOffset * i) - Vector3.right * lineOffset);
                    bottomLeft.position += pos;
                    topLeft.position += pos;
                    topRight.position += pos;
                    bottomRight.position += pos;

                    // The vertices are copies, so the moved ones are written back to their
                    // indices.
                    vh.SetUIVertex(bottomLeft, index_bl);
                    vh.SetUIVertex(topLeft, index_tl);
                    vh.SetUIVertex(topRight, index_tr);
                    vh.SetUIVertex(bottomRight, index_br);

                    glyphIdx++;
                }

                glyphIdx++;
            }
        }
    }

}
