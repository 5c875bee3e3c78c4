using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// Gives access to one item of the shell namespace and to the helpers that work on it.
    /// </summary>
    public class ShellBrowser : IDisposable
    {
        private ItemIdList m_AbsoluteItemIdList;
        private bool m_ShowErrorMessages = true;

        /// <summary>Creates a browser for the given item.</summary>
        public ShellBrowser(ItemIdList p_AbsoluteItemIdList)
        {
            m_AbsoluteItemIdList = p_AbsoluteItemIdList;
        }

        /// <summary>The item that the browser works on.</summary>
        public ItemIdList AbsoluteItemIdList
        {
            get { return m_AbsoluteItemIdList; }
            set { m_AbsoluteItemIdList = value; }
        }

        /// <summary>True if errors are shown in a message box.</summary>
        public bool ShowErrorMessages
        {
            get { return m_ShowErrorMessages; }
            set { m_ShowErrorMessages = value; }
        }

        /// <summary>
        /// Renames the item on disk. On success AbsoluteItemIdList becomes the renamed item and its new name is returned;
        /// on failure the error is reported and the old name is returned.
        /// </summary>
        public string RenameItem(string p_NewName, out bool p_Renamed)
        {
            p_Renamed = false;
            string oldPath = m_AbsoluteItemIdList.Path;
            try
            {
                string newPath = Path.Combine(Path.GetDirectoryName(oldPath), p_NewName);
                if (Directory.Exists(oldPath))
                    Directory.Move(oldPath, newPath);
                else
                    File.Move(oldPath, newPath);
                m_AbsoluteItemIdList = new ItemIdList(newPath);
                p_Renamed = true;
            }
            catch (Exception e)
            {
                ShowError(e.Message, m_ShowErrorMessages, e);
            }
            return m_AbsoluteItemIdList.Caption;
        }

        /// <summary>Returns a DataObject that holds the item as FileDrop.</summary>
        public DataObject GetDataObject()
        {
            var data = new DataObject();
            data.SetData(DataFormats.FileDrop, new[] { m_AbsoluteItemIdList.Path });
            return data;
        }

        /// <summary>Returns the drop target of the item's folder.</summary>
        public IOleDropTarget GetDropTarget()
        {
            return new FolderDropTarget(m_AbsoluteItemIdList.Path);
        }

        /// <summary>Reports an error; shows it in a message box only if p_Show is true.</summary>
        public static void ShowError(string p_Message, bool p_Show, Exception p_Exception)
        {
            System.Diagnostics.Trace.WriteLine(p_Exception);
            if (p_Show)
                MessageBox.Show(p_Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Releases the browser; the items it handed out stay valid.</summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Turns a wildcard filter such as "*.txt;*.md" into an anchored regular expression that ignores case.
        /// Returns null, which matches everything, for null, an empty filter or "*".
        /// </summary>
        public static Regex Filter2Regex(string p_Filter)
        {
            return Filter2Regex(p_Filter, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Turns a wildcard filter such as "*.txt;*.md" into an anchored regular expression with the given options.
        /// Returns null, which matches everything, for null, an empty filter or "*".
        /// </summary>
        public static Regex Filter2Regex(string p_Filter, RegexOptions p_Options)
        {
            if (string.IsNullOrEmpty(p_Filter))
                return null;

            var patterns = new List<string>();
            foreach (string part in p_Filter.Split(';'))
            {
                string pattern = part.Trim();
                if (pattern.Length == 0)
                    continue;
                if (pattern == "*")
                    return null;
                patterns.Add(Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", "."));
            }
            if (patterns.Count == 0)
                return null;

            return new Regex("^(?:" + string.Join("|", patterns) + ")$", p_Options);
        }
    }
}
