/*
 * Orders Windows Forms list view rows by the text of one column; FileTimeInfo pairs a file name
 * with a creation time.
 */
using System.Collections;
using System.Windows.Forms;

namespace qiyeManager
{
    /// <summary>
    /// 设备列表按列排序: 比较两行在 SortColumn 列的文字
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        public int SortColumn { get; set; }
        public SortOrder Order { get; set; }

        public int Compare(object x, object y)
        {
            string textX = ((ListViewItem)x).SubItems[SortColumn].Text;
            string textY = ((ListViewItem)y).SubItems[SortColumn].Text;
            // Texts compare as strings under the current culture, so "10" sorts before "9".
            int result = string.Compare(textX, textY);
            if (Order == SortOrder.Descending)
            {
                return -result;
            }
            // Any other order, such as SortOrder.None, makes every pair of rows compare equal.
            return Order == SortOrder.Ascending ? result : 0;
        }
    }

    public class FileTimeInfo
    {
        public string FileName;
        public System.DateTime FileCreateTime;
    }
}
