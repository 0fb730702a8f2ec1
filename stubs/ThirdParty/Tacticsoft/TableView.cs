// Stand-in for Tacticsoft's TableView (namespace Tacticsoft): a scrolling list that asks its data
// source for the rows. Written from src/MusicPlayerPopUp.cs and src/ItunesMusicViewCell.cs.
// ReloadData really asks the data source for the row count, each row's height and each row's
// cell (every row: no virtualization), puts the cells in row order under the content (the
// ScrollRect's content if the table has a ScrollRect with one, else the table itself), stacked
// from the top, and sizes the content to their total height. The cells the previous reload showed
// are released first: they wait, inactive, under the table's "ReusableCells" child until
// GetReusableCell hands one back (by reuse identifier); those not reused stay there.
// Setting dataSource asks for a reload on the table's next Update, unless ReloadData runs first.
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

    /// <summary>A row of a TableView.</summary>
    public class TableViewCell : MonoBehaviour
    {
        /// <summary>Cells of the same kind share it; by default the cell class's name.</summary>
        public virtual string reuseIdentifier { get { return GetType().Name; } }

        /// <summary>Tells the cell which row it shows; the base cell does nothing with it.</summary>
        public virtual void SetRowNumber(int rowNumber)
        {
        }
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
            set
            {
                m_dataSource = value;
                m_requiresReload = true;
            }
        }

        private Transform Content
        {
            get
            {
                ScrollRect scrollRect = GetComponent<ScrollRect>();
                if (scrollRect != null && scrollRect.content != null)
                    return scrollRect.content;
                return transform;
            }
        }

        private float ViewHeight
        {
            get
            {
                ScrollRect scrollRect = GetComponent<ScrollRect>();
                RectTransform view = scrollRect != null && scrollRect.viewport != null ? scrollRect.viewport : transform as RectTransform;
                return view != null ? view.rect.height : 0f;
            }
        }

        /// <summary>How far the rows can scroll: their total height beyond the table's view.</summary>
        public float scrollableHeight
        {
            get { return Mathf.Max(0f, m_contentHeight - ViewHeight); }
        }

        /// <summary>How far the rows are scrolled up from the top (0 = first row at the top).</summary>
        public float scrollY
        {
            get
            {
                RectTransform content = Content as RectTransform;
                if (content != null && content != transform)
                    return content.anchoredPosition.y;
                return m_scrollY;
            }
            set
            {
                m_scrollY = Mathf.Max(0f, value);
                RectTransform content = Content as RectTransform;
                if (content != null && content != transform)
                    content.anchoredPosition = new Vector2(content.anchoredPosition.x, m_scrollY);
            }
        }

        public void ReloadData()
        {
            m_requiresReload = false;
            for (int i = 0; i < m_rowCells.Count; i++)
                ReleaseCell(m_rowCells[i]);
            m_rowCells.Clear();
            m_contentHeight = 0f;
            if (m_dataSource == null)
                return;

            Transform content = Content;
            int rows = m_dataSource.GetNumberOfRowsForTableView(this);
            for (int row = 0; row < rows; row++)
            {
                float height = m_dataSource.GetHeightForRowInTableView(this, row);
                TableViewCell cell = m_dataSource.GetCellForRowInTableView(this, row);
                m_rowCells.Add(cell);
                if (cell == null)
                {
                    m_contentHeight += height;
                    continue;
                }
                m_reusableCells.Remove(cell);
                cell.transform.SetParent(content, false);
                cell.transform.SetAsLastSibling();
                RectTransform rect = cell.transform as RectTransform;
                if (rect != null)
                {
                    rect.anchorMin = new Vector2(0f, 1f);
                    rect.anchorMax = new Vector2(1f, 1f);
                    rect.pivot = new Vector2(0.5f, 1f);
                    rect.sizeDelta = new Vector2(0f, height);
                    rect.anchoredPosition = new Vector2(0f, -m_contentHeight);
                }
                cell.gameObject.SetActive(true);
                m_contentHeight += height;
            }

            RectTransform contentRect = content as RectTransform;
            if (contentRect != null && content != transform)
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, m_contentHeight);
            scrollY = Mathf.Min(scrollY, scrollableHeight);
        }

        /// <summary>A released cell with that reuse identifier, or null if there is none.</summary>
        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            for (int i = 0; i < m_reusableCells.Count; i++)
            {
                TableViewCell cell = m_reusableCells[i];
                if (cell == null)
                {
                    m_reusableCells.RemoveAt(i);
                    i--;
                    continue;
                }
                if (cell.reuseIdentifier == reuseIdentifier)
                {
                    m_reusableCells.RemoveAt(i);
                    return cell;
                }
            }
            return null;
        }

        /// <summary>The cell showing that row since the last reload, or null.</summary>
        public TableViewCell GetCellAtRow(int row)
        {
            if (row < 0 || row >= m_rowCells.Count)
                return null;
            return m_rowCells[row];
        }

        private void ReleaseCell(TableViewCell cell)
        {
            if (cell == null)
                return;
            if (m_reusableContainer == null)
            {
                GameObject container = new GameObject("ReusableCells");
                container.transform.SetParent(transform, false);
                container.SetActive(false);
                m_reusableContainer = container.transform;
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
