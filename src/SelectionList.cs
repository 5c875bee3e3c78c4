using System;
using System.Collections.Generic;
using System.IO;

namespace Cysaren.Shell
{
    /// <summary>
    /// The selected (checked) paths of a ShellControlConnector.
    /// </summary>
    public class SelectionList
    {
        private readonly List<string> m_Paths = new List<string>();

        /// <summary>Selects p_Path.</summary>
        public void AddPathToSelection(string p_Path)
        {
            if (!m_Paths.Contains(p_Path))
                m_Paths.Add(p_Path);
        }

        /// <summary>Takes p_Path out of the selection.</summary>
        public void RemovePathFromSelection(string p_Path)
        {
            m_Paths.Remove(p_Path);
        }

        /// <summary>Checked when the item or a folder above it is selected, Grayed when something below it is, else UnChecked.</summary>
        public CheckState GetCheckState(ItemIdList p_Item)
        {
            string path = p_Item.Path;
            bool below = false;
            foreach (string selected in m_Paths)
            {
                if (selected == path || IsBelow(path, selected))
                    return CheckState.Checked;
                below |= IsBelow(selected, path);
            }
            return below ? CheckState.Grayed : CheckState.UnChecked;
        }

        // true if p_Path lies below p_Folder; everything lies below the desktop ("")
        private static bool IsBelow(string p_Path, string p_Folder)
        {
            if (p_Folder.Length == 0)
                return p_Path.Length > 0;
            string folder = p_Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return p_Path.StartsWith(folder, StringComparison.Ordinal) && p_Path.Length > folder.Length;
        }
    }
}
