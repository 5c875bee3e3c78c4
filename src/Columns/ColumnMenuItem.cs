using System.Windows.Forms;

namespace Cysaren.Shell.Columns
{
    /// <summary>
    /// An entry of a file list's header menu that shows or hides one column.
    /// </summary>
    public class ColumnMenuItem : ToolStripMenuItem
    {
        private SHCOLUMNID m_ColumnId;

        /// <summary>Creates the entry with the column's header text.</summary>
        public ColumnMenuItem(string p_Text) : base(p_Text)
        {
        }

        /// <summary>The column that the entry shows or hides.</summary>
        public SHCOLUMNID ColumnId
        {
            get { return m_ColumnId; }
        }

        /// <summary>Sets the column that the entry shows or hides.</summary>
        public void SetColumnId(SHCOLUMNID p_ColumnId)
        {
            m_ColumnId = p_ColumnId;
        }
    }
}
