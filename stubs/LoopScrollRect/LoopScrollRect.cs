// Stand-in for the LoopScrollRect package's UnityEngine.UI.LoopScrollRect and LoopScrollDataSource (package not available here).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>Fills the list's cells with item data.</summary>
    public abstract class LoopScrollDataSource
    {
        public abstract void ProvideData(Transform transform, int idx);

        public abstract int GetTotalCount();
    }

    /// <summary>
    /// A list that makes one cell per item under content from cellPrefab (both set by the scene).
    /// </summary>
    public class LoopScrollRect : MonoBehaviour
    {
        public LoopScrollDataSource dataSource;
        public int totalCount;
        public RectTransform content;
        public GameObject cellPrefab;

        private readonly List<GameObject> cells = new List<GameObject>();
        private int firstIndex;

        /// <summary>Clears, then makes a cell for each item from offset on and provides its data.</summary>
        public void RefillCells(int offset = 0)
        {
            ClearCells();
            firstIndex = offset;
            for (int i = offset; i < totalCount; i++)
            {
                GameObject cell = Instantiate(cellPrefab, content);
                cells.Add(cell);
                dataSource.ProvideData(cell.transform, i);
            }
        }

        /// <summary>Provides the data again to the existing cells.</summary>
        public void RefreshCells()
        {
            for (int i = 0; i < cells.Count; i++)
            {
                dataSource.ProvideData(cells[i].transform, firstIndex + i);
            }
        }

        /// <summary>Sends ScrollCellReturn to each cell, then destroys them.</summary>
        public void ClearCells()
        {
            foreach (GameObject cell in cells)
            {
                cell.SendMessage("ScrollCellReturn", null, SendMessageOptions.DontRequireReceiver);
                Destroy(cell);
            }
            cells.Clear();
        }

        /// <summary>
        /// Moves content at once so the row holding that cell is at the top (speed is not used).
        /// Rows come from the GridLayoutGroup on content, else one cell a row.
        /// </summary>
        public void ScrollToCell(int index, float speed)
        {
            GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
            float offset = 0f;
            if (grid != null)
            {
                float width = content.rect.width - grid.padding.left - grid.padding.right + grid.spacing.x;
                int columns = Mathf.Max(1, Mathf.FloorToInt(width / (grid.cellSize.x + grid.spacing.x) + 0.001f));
                offset = (index / columns) * (grid.cellSize.y + grid.spacing.y);
            }
            else if (cells.Count > 0)
            {
                offset = index * ((RectTransform)cells[0].transform).rect.height;
            }
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, offset);
        }
    }
}
