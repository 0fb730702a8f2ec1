// Stand-in for Unity's UnityEngine.UI layout components (LayoutElement, Horizontal/Vertical/Grid
// LayoutGroup, ContentSizeFitter, LayoutRebuilder) and RectOffset: they keep their settings, and a
// rebuild places the active children one after another (from the top-left) and sizes a fitted rect
// to them, as Unity's do.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        private bool m_IgnoreLayout;
        private float m_MinWidth = -1;
        private float m_MinHeight = -1;
        private float m_PreferredWidth = -1;
        private float m_PreferredHeight = -1;
        private float m_FlexibleWidth = -1;
        private float m_FlexibleHeight = -1;

        protected LayoutElement() { }

        public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();
        private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        /// <summary>Active children that take part in the layout.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                List<RectTransform> children = new List<RectTransform>();
                Transform t = transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    RectTransform child = t.GetChild(i) as RectTransform;
                    if (child == null || !child.gameObject.activeInHierarchy)
                        continue;
                    LayoutElement element = child.GetComponent<LayoutElement>();
                    if (element != null && element.enabled && element.ignoreLayout)
                        continue;
                    children.Add(child);
                }
                return children;
            }
        }

        /// <summary>A child's size: its LayoutElement's preferred size where set, else its own.</summary>
        protected static Vector2 GetChildSize(RectTransform child)
        {
            Vector2 size = child.rect.size;
            LayoutElement element = child.GetComponent<LayoutElement>();
            if (element != null && element.enabled)
            {
                if (element.preferredWidth >= 0) size.x = element.preferredWidth;
                if (element.preferredHeight >= 0) size.y = element.preferredHeight;
            }
            return size;
        }

        /// <summary>Places a child with its top-left corner at (x, y) from the group's top-left, as Unity does.</summary>
        protected static void SetChildRect(RectTransform child, float x, float y, Vector2 size)
        {
            child.anchorMin = new Vector2(0f, 1f);
            child.anchorMax = new Vector2(0f, 1f);
            child.sizeDelta = size;
            child.anchoredPosition = new Vector2(x + size.x * child.pivot.x, -y - size.y * (1f - child.pivot.y));
        }

        /// <summary>Places the children; returns the total size they take, padding included.</summary>
        public abstract Vector2 SetLayout();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        private float m_Spacing;
        private bool m_ChildForceExpandWidth = true;
        private bool m_ChildForceExpandHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }

        protected Vector2 SetLayoutAlongAxis(int axis)
        {
            List<RectTransform> children = rectChildren;
            float position = axis == 0 ? padding.left : padding.top;
            float across = 0f;
            for (int i = 0; i < children.Count; i++)
            {
                Vector2 size = GetChildSize(children[i]);
                if (axis == 0)
                {
                    SetChildRect(children[i], position, padding.top, size);
                    position += size.x;
                    across = Mathf.Max(across, size.y);
                }
                else
                {
                    SetChildRect(children[i], padding.left, position, size);
                    position += size.y;
                    across = Mathf.Max(across, size.x);
                }
                if (i < children.Count - 1)
                    position += m_Spacing;
            }
            if (axis == 0)
                return new Vector2(position + padding.right, across + padding.vertical);
            return new Vector2(across + padding.horizontal, position + padding.bottom);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup() { }

        public override Vector2 SetLayout() { return SetLayoutAlongAxis(0); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup() { }

        public override Vector2 SetLayout() { return SetLayoutAlongAxis(1); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        private Corner m_StartCorner = Corner.UpperLeft;
        private Axis m_StartAxis = Axis.Horizontal;
        private Vector2 m_CellSize = new Vector2(100, 100);
        private Vector2 m_Spacing = Vector2.zero;
        private Constraint m_Constraint = Constraint.Flexible;
        private int m_ConstraintCount = 2;

        protected GridLayoutGroup() { }

        public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        /// <summary>Fills rows (or columns, for a vertical start axis) from the upper-left corner.</summary>
        public override Vector2 SetLayout()
        {
            List<RectTransform> children = rectChildren;
            int perLine;
            if (m_Constraint == Constraint.FixedColumnCount)
                perLine = m_StartAxis == Axis.Horizontal ? m_ConstraintCount : Mathf.CeilToInt(children.Count / (float)m_ConstraintCount);
            else if (m_Constraint == Constraint.FixedRowCount)
                perLine = m_StartAxis == Axis.Vertical ? m_ConstraintCount : Mathf.CeilToInt(children.Count / (float)m_ConstraintCount);
            else
            {
                float room = m_StartAxis == Axis.Horizontal ? rectTransform.rect.width - padding.horizontal : rectTransform.rect.height - padding.vertical;
                float step = m_StartAxis == Axis.Horizontal ? m_CellSize.x + m_Spacing.x : m_CellSize.y + m_Spacing.y;
                perLine = Mathf.Max(1, Mathf.FloorToInt((room + (m_StartAxis == Axis.Horizontal ? m_Spacing.x : m_Spacing.y)) / step));
            }
            perLine = Mathf.Max(1, perLine);

            int columns = 0;
            int rows = 0;
            for (int i = 0; i < children.Count; i++)
            {
                int column = m_StartAxis == Axis.Horizontal ? i % perLine : i / perLine;
                int row = m_StartAxis == Axis.Horizontal ? i / perLine : i % perLine;
                columns = Mathf.Max(columns, column + 1);
                rows = Mathf.Max(rows, row + 1);
                SetChildRect(children[i], padding.left + column * (m_CellSize.x + m_Spacing.x), padding.top + row * (m_CellSize.y + m_Spacing.y), m_CellSize);
            }
            return new Vector2(padding.horizontal + columns * m_CellSize.x + Mathf.Max(0, columns - 1) * m_Spacing.x,
                padding.vertical + rows * m_CellSize.y + Mathf.Max(0, rows - 1) * m_Spacing.y);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

        private FitMode m_HorizontalFit = FitMode.Unconstrained;
        private FitMode m_VerticalFit = FitMode.Unconstrained;

        protected ContentSizeFitter() { }

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

        /// <summary>Sizes the rect to the layout group's children (or to its Text's preferred size).</summary>
        public void SetLayout(Vector2 contentSize)
        {
            RectTransform rect = GetComponent<RectTransform>();
            if (rect == null)
                return;
            Vector2 size = rect.sizeDelta;
            if (m_HorizontalFit != FitMode.Unconstrained)
                size.x = contentSize.x;
            if (m_VerticalFit != FitMode.Unconstrained)
                size.y = contentSize.y;
            rect.sizeDelta = size;
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays out the rect (its layout group, then its size fitter), children first, as Unity does.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
                return;
            for (int i = 0; i < layoutRoot.childCount; i++)
            {
                RectTransform child = layoutRoot.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeInHierarchy)
                    ForceRebuildLayoutImmediate(child);
            }

            Vector2 contentSize = layoutRoot.rect.size;
            LayoutGroup group = layoutRoot.GetComponent<LayoutGroup>();
            if (group != null && group.isActiveAndEnabled)
            {
                contentSize = group.SetLayout();
            }
            else
            {
                Text text = layoutRoot.GetComponent<Text>();
                if (text != null)
                    contentSize = new Vector2(text.preferredWidth, text.preferredHeight);
            }
            ContentSizeFitter fitter = layoutRoot.GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.isActiveAndEnabled)
                fitter.SetLayout(contentSize);
        }
    }
}

namespace UnityEngine
{
    /// <summary>Padding of a layout group.</summary>
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}
