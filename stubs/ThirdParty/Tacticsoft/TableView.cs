// Stand-in for Tacticsoft's TableView: ReloadData asks the data source for the row count, each row's height
// and cell (every row, no virtualization), stacks the cells from the top under the content (the ScrollRect's
// content, else the table) and sizes it. Cells of the previous reload wait inactive under "ReusableCells"
// until GetReusableCell hands one back. Setting dataSource reloads on the next Update unless reloaded before.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tacticsoft
{
    public interface ITableViewDataSource
    {
        int GetNumberOfRowsForTableView(TableView tableView);
        float GetHeightForRowInTableView(TableView tableView, int row);
        TableViewCell GetCellForRowInTableView(TableView tableView, int row);
    }

    public class TableViewCell : MonoBehaviour
    {
        public virtual string reuseIdentifier { get { return GetType().Name; } }

        public virtual void SetRowNumber(int rowNumber) { }
    }

    public class TableView : MonoBehaviour
    {
        private ITableViewDataSource m_dataSource;
        private bool m_requiresReload;
        private List<TableViewCell> m_rowCells = new List<TableViewCell>();
        private List<TableViewCell> m_reusableCells = new List<TableViewCell>();
        private Transform m_reusableContainer;
        private float m_contentHeight;
        private float m_scrollY;

        public ITableViewDataSource dataSource
        {
            get { return m_dataSource; }
            set { m_dataSource = value; m_requiresReload = true; }
        }

        private ScrollRect Scroll { get { return GetComponent<ScrollRect>(); } }

        private RectTransform Content { get { return Scroll != null ? Scroll.content : null; } }

        private float ScrollableHeight
        {
            get
            {
                RectTransform view = Scroll != null && Scroll.viewport != null ? Scroll.viewport : transform as RectTransform;
                return Mathf.Max(0f, m_contentHeight - (view != null ? view.rect.height : 0f));
            }
        }

        /// <summary>How far the rows are scrolled up (0 = first row at the top), within what they can scroll.</summary>
        public float scrollY
        {
            get { return Content != null ? Content.anchoredPosition.y : m_scrollY; }
            set
            {
                m_scrollY = Mathf.Clamp(value, 0f, ScrollableHeight);
                if (Content != null)
                    Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, m_scrollY);
            }
        }

        public void ReloadData()
        {
            m_requiresReload = false;
            foreach (TableViewCell old in m_rowCells)
                ReleaseCell(old);
            m_rowCells.Clear();
            m_contentHeight = 0f;
            // Without a ScrollRect the rows go straight under the table's own transform.
            // Tacticsoft's TableView requires a ScrollRect on its object.
            Transform content = Content != null ? Content : transform;
            int rows = m_dataSource == null ? 0 : m_dataSource.GetNumberOfRowsForTableView(this);
            for (int row = 0; row < rows; row++)
            {
                float height = m_dataSource.GetHeightForRowInTableView(this, row);
                TableViewCell cell = m_dataSource.GetCellForRowInTableView(this, row);
                m_rowCells.Add(cell);
                m_reusableCells.Remove(cell);
                cell.transform.SetParent(content, false);
                cell.transform.SetAsLastSibling();
                RectTransform rect = cell.transform as RectTransform;
                if (rect != null)
                {
                    // Each cell is placed by its own anchors at the running height, full width and
                    // pivoted at the top, rather than stacked by a VerticalLayoutGroup in the
                    // content as in Tacticsoft's TableView.
                    rect.anchorMin = new Vector2(0f, 1f);
                    rect.anchorMax = new Vector2(1f, 1f);
                    rect.pivot = new Vector2(0.5f, 1f);
                    rect.sizeDelta = new Vector2(0f, height);
                    rect.anchoredPosition = new Vector2(0f, -m_contentHeight);
                }
                cell.gameObject.SetActive(true);
                m_contentHeight += height;
            }
            if (Content != null)
                Content.sizeDelta = new Vector2(Content.sizeDelta.x, m_contentHeight);
            scrollY = scrollY;
        }

        /// <summary>A released cell with that reuse identifier, or null.</summary>
        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            m_reusableCells.RemoveAll(c => c == null);
            TableViewCell cell = m_reusableCells.Find(c => c.reuseIdentifier == reuseIdentifier);
            m_reusableCells.Remove(cell);
            return cell;
        }

        public TableViewCell GetCellAtRow(int row)
        {
            return row >= 0 && row < m_rowCells.Count ? m_rowCells[row] : null;
        }

        private void ReleaseCell(TableViewCell cell)
        {
            if (cell == null)
                return;
            if (m_reusableContainer == null)
            {
                m_reusableContainer = new GameObject("ReusableCells").transform;
                m_reusableContainer.SetParent(transform, false);
                m_reusableContainer.gameObject.SetActive(false);
            }
            cell.transform.SetParent(m_reusableContainer, false);
            m_reusableCells.Add(cell);
        }

        void Update()
        {
            if (m_requiresReload)
                ReloadData();
        }
    }
}
