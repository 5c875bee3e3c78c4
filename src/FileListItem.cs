using System;
using System.IO;
using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// One file or folder listed in a FileList.
    /// </summary>
    public class FileListItem : ListViewItem, IListBaseItem
    {
        private string m_Path;
        private ItemIdList m_RelativeItemIdList;
        private bool m_ColumnInfoAvailable;
        private bool m_Counted;
        private int m_FileCount;
        private long m_FileSize;

        /// <summary>Sets the file or folder that the item lists.</summary>
        internal void SetPath(string p_Path)
        {
            m_Path = p_Path;
            m_RelativeItemIdList = new ItemIdList(p_Path);
            Text = System.IO.Path.GetFileName(p_Path);
        }

        /// <summary>The full path of the file or folder.</summary>
        public string Path
        {
            get { return m_Path; }
        }

        /// <summary>The full path of the file or folder.</summary>
        public string FullPath
        {
            get { return m_Path; }
        }

        /// <summary>The item relative to the desktop.</summary>
        public ItemIdList RelativeItemIdList
        {
            get { return m_RelativeItemIdList; }
        }

        /// <summary>True once the item's column texts and details are filled.</summary>
        public bool ColumnInfoAvailable
        {
            get { return m_ColumnInfoAvailable; }
        }

        /// <summary>1 for a file; the number of files within a folder, counted recursively.</summary>
        public int FileCount
        {
            get
            {
                Count();
                return m_FileCount;
            }
        }

        /// <summary>The length of a file; the size of a folder's files, counted recursively.</summary>
        public long FileSize
        {
            get
            {
                Count();
                return m_FileSize;
            }
        }

        /// <summary>Fills the texts of all columns of the item's list.</summary>
        public void FillSubitems()
        {
            var list = ListView as FileList;
            if (list == null)
                return;
            while (SubItems.Count < list.Columns.Count)
                SubItems.Add(string.Empty);
            for (int i = 0; i < list.Columns.Count; i++)
                FillSubitems(i);
        }

        /// <summary>Fills the text of the column with p_Index.</summary>
        public void FillSubitems(int p_Index)
        {
            var list = ListView as FileList;
            if (list == null || p_Index >= list.Columns.Count || !(list.Columns[p_Index].Tag is int))
                return;
            while (SubItems.Count <= p_Index)
                SubItems.Add(string.Empty);
            list.ShellBrowser.ItemIdList = m_RelativeItemIdList;
            SubItems[p_Index].Text = list.ShellBrowser.GetColumnText((int)list.Columns[p_Index].Tag, false);
        }

        /// <summary>Marks the item's details as filled; its files are counted anew when FileCount or FileSize is next read.</summary>
        public void CompleteDetails(FileList p_List)
        {
            m_Counted = false;
            m_ColumnInfoAvailable = true;
        }

        // counts the files and their size once after CompleteDetails, recursively for a folder
        private void Count()
        {
            if (m_Counted)
                return;
            m_Counted = true;
            m_FileCount = 0;
            m_FileSize = 0;
            try
            {
                if (Directory.Exists(m_Path))
                {
                    foreach (string file in Directory.GetFiles(m_Path, "*", SearchOption.AllDirectories))
                    {
                        m_FileCount++;
                        m_FileSize += new FileInfo(file).Length;
                    }
                }
                else if (File.Exists(m_Path))
                {
                    m_FileCount = 1;
                    m_FileSize = new FileInfo(m_Path).Length;
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
