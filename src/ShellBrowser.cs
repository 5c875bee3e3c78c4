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
        /// <summary>The number of columns that the browser gives for a file-system item.</summary>
        public const int MAX_COLUMNS = 8;

        // the columns by shell index, with their header texts
        private static readonly SHCOLUMNID[] s_Columns =
        {
            SHCOLUMNID.ShellColumnName, SHCOLUMNID.ShellColumnSize, SHCOLUMNID.ShellColumnType, SHCOLUMNID.ShellColumnWriteTime,
            SHCOLUMNID.ShellColumnCreateTime, SHCOLUMNID.ShellColumnAccessTime, SHCOLUMNID.ShellColumnAttributes, SHCOLUMNID.ShellColumnParentFolder
        };
        private static readonly string[] s_Headers = { "Name", "Size", "Type", "Date modified", "Date created", "Date accessed", "Attributes", "In Folder" };

        private ItemIdList m_AbsoluteItemIdList;
        private bool m_ShowErrorMessages = true;
        private string m_Folder = string.Empty;
        private ItemIdList m_ItemIdList;

        /// <summary>Raised, cancellable, before the browser carries out a command on its item.</summary>
        public event EventHandler<BeforeShellCommandEventArgs> BeforeShellCommand;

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

        /// <summary>The folder whose items the browser gives columns for; "" is the desktop.</summary>
        public string Folder
        {
            get { return m_Folder; }
            set { m_Folder = value ?? string.Empty; }
        }

        /// <summary>The special folder that Folder is; setting it moves Folder there.</summary>
        public ShellFolder SpecialFolder
        {
            get { return new ItemIdList(m_Folder).SpecialFolder; }
            set
            {
                if (value == ShellFolder.Desktop)
                    Folder = string.Empty;
                else if (value == ShellFolder.Personal)
                    Folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>The item, relative to Folder, whose column texts GetColumnText gives.</summary>
        public ItemIdList ItemIdList
        {
            get { return m_ItemIdList; }
            set { m_ItemIdList = value; }
        }

        /// <summary>True if Folder exists (and unless p_FolderOnly the item too); shows the error if p_ShowErrors.</summary>
        public bool CheckIfValid(bool p_ShowErrors, bool p_FolderOnly)
        {
            bool valid = (m_Folder.Length == 0 || Directory.Exists(m_Folder)) && (p_FolderOnly || File.Exists(ItemPath(m_ItemIdList)) || Directory.Exists(ItemPath(m_ItemIdList)));
            if (!valid)
                ShowError(Messages.MESSAGE_NO_VALID_DIRECTORY, p_ShowErrors, new DirectoryNotFoundException(m_Folder));
            return valid;
        }

        /// <summary>False off Windows; on Windows true from Vista on.</summary>
        public static bool IsVistaOrLater
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>Returns the shell index of the column, or -1.</summary>
        public int GetIndexOfShColumnID(SHCOLUMNID p_Column)
        {
            return Array.IndexOf(s_Columns, p_Column);
        }

        /// <summary>Returns the column with the shell index.</summary>
        internal static SHCOLUMNID GetShColumnID(int p_Column)
        {
            return s_Columns[p_Column];
        }

        /// <summary>Returns the header text of the column, or its text for ItemIdList.</summary>
        public string GetColumnText(SHCOLUMNID p_Column, bool p_Header)
        {
            return GetColumnText(GetIndexOfShColumnID(p_Column), p_Header);
        }

        /// <summary>Returns the header text of the column with the shell index, or its text for ItemIdList.</summary>
        public string GetColumnText(int p_Column, bool p_Header)
        {
            if (p_Column < 0 || p_Column >= MAX_COLUMNS)
                return string.Empty;
            if (p_Header)
                return s_Headers[p_Column];
            string path = ItemPath(m_ItemIdList);
            FileSystemInfo info = InfoOf(path);
            object value = ColumnValue(info, path, p_Column);
            if (value is long)
                return info is DirectoryInfo ? string.Empty : ((long)value + 1023) / 1024 + " KB";
            if (value is DateTime)
                return info.Exists ? ((DateTime)value).ToString("g") : string.Empty;
            if (value is FileAttributes)
                return AttributeText((FileAttributes)value);
            return (string)value;
        }

        /// <summary>Compares two items, relative to Folder, by the value of the column with the shell index.</summary>
        public int CompareIdLists(ItemIdList p_Item1, ItemIdList p_Item2, int p_Column)
        {
            string path1 = ItemPath(p_Item1), path2 = ItemPath(p_Item2);
            object value1 = ColumnValue(InfoOf(path1), path1, p_Column), value2 = ColumnValue(InfoOf(path2), path2, p_Column);
            int result = value1 is string ? string.Compare((string)value1, (string)value2, StringComparison.CurrentCultureIgnoreCase) : ((IComparable)value1).CompareTo(value2);
            return result != 0 ? result : string.Compare(Path.GetFileName(path1), Path.GetFileName(path2), StringComparison.CurrentCultureIgnoreCase);
        }

        private string ItemPath(ItemIdList p_Item)
        {
            return p_Item == null ? m_Folder : Path.Combine(m_Folder, p_Item.Path);
        }

        // the folder or file at p_Path, read from the disk
        private static FileSystemInfo InfoOf(string p_Path)
        {
            return Directory.Exists(p_Path) ? (FileSystemInfo)new DirectoryInfo(p_Path) : new FileInfo(p_Path);
        }

        // the value of a column for the item at p_Path
        private static object ColumnValue(FileSystemInfo info, string p_Path, int p_Column)
        {
            switch (p_Column)
            {
                case 1:
                    return info is FileInfo && info.Exists ? ((FileInfo)info).Length : 0L;
                case 2:
                    return info is DirectoryInfo ? "File folder" : info.Extension.Length > 1 ? info.Extension.Substring(1).ToUpperInvariant() + " File" : "File";
                case 3:
                    return info.LastWriteTime;
                case 4:
                    return info.CreationTime;
                case 5:
                    return info.LastAccessTime;
                case 6:
                    return info.Exists ? info.Attributes : (FileAttributes)0;
                case 7:
                    return Path.GetDirectoryName(p_Path) ?? string.Empty;
                default:
                    return info.Name;
            }
        }

        private static string AttributeText(FileAttributes p_Attributes)
        {
            string text = string.Empty;
            if ((p_Attributes & FileAttributes.ReadOnly) != 0) text += "R";
            if ((p_Attributes & FileAttributes.Hidden) != 0) text += "H";
            if ((p_Attributes & FileAttributes.System) != 0) text += "S";
            if ((p_Attributes & FileAttributes.Archive) != 0) text += "A";
            return text;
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
            var command = new BeforeShellCommandEventArgs("rename");
            if (BeforeShellCommand != null)
                BeforeShellCommand(this, command);
            if (command.Cancel)
                return m_AbsoluteItemIdList.Caption;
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
            foreach (string pattern in FilterParts(p_Filter))
            {
                if (pattern == "*")
                    return null;
                patterns.Add(Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", "."));
            }
            if (patterns.Count == 0)
                return null;

            return new Regex("^(?:" + string.Join("|", patterns) + ")$", p_Options);
        }

        /// <summary>The patterns of a wildcard filter such as "*.txt;*.md": split by ';', trimmed, empty ones left out.</summary>
        internal static List<string> FilterParts(string p_Filter)
        {
            var parts = new List<string>();
            foreach (string part in p_Filter.Split(';'))
                if (part.Trim().Length > 0)
                    parts.Add(part.Trim());
            return parts;
        }
    }
}
