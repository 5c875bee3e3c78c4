using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Cysaren.Shell.Columns;

namespace Cysaren.Shell
{
    /// <summary>
    /// A list of files and folders from several folders, with the shell's columns, sorting and a header menu.
    /// </summary>
    public class CustomFileList<T> : ListView, IComparer where T : FileListItem, new()
    {
        private const int WM_CONTEXTMENU = 0x7B;
        private const int DefaultColumnWidth = 100;

        /// <summary>The typed items of the list; Clear empties the list and raises ClearItems.</summary>
        public class ItemCollection : IEnumerable<T>
        {
            private readonly CustomFileList<T> m_List;

            internal ItemCollection(CustomFileList<T> p_List)
            {
                m_List = p_List;
            }

            /// <summary>The number of items.</summary>
            public int Count
            {
                get { return m_List.BaseItems.Count; }
            }

            /// <summary>The item at p_Index.</summary>
            public T this[int p_Index]
            {
                get { return (T)m_List.BaseItems[p_Index]; }
            }

            /// <summary>Empties the list and raises ClearItems.</summary>
            public void Clear()
            {
                m_List.BaseItems.Clear();
                if (m_List.ClearItems != null)
                    m_List.ClearItems(m_List, EventArgs.Empty);
            }

            /// <summary>Enumerates the items.</summary>
            public IEnumerator<T> GetEnumerator()
            {
                foreach (ListViewItem item in m_List.BaseItems)
                    yield return (T)item;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        private readonly ItemCollection m_Items;
        private readonly ShellChangeNotifier m_ShellChangeNotifier = new ShellChangeNotifier();
        private readonly Dictionary<KeyValuePair<ShellFolder, int>, int> m_SavedColumnWidths = new Dictionary<KeyValuePair<ShellFolder, int>, int>();
        private ShellControlConnector m_ShellControlConnector;
        private readonly ContextMenuStrip m_HeaderMenuStrip = new ContextMenuStrip();
        private int[] m_ColumnOrder = new int[0];
        private int m_SortColumn = -1;
        private SortOrder m_Sorting = SortOrder.Ascending;

        /// <summary>The browser that gives the shell columns.</summary>
        protected readonly ShellBrowser shellBrowserInstance = new ShellBrowser(new ItemIdList(string.Empty));
        /// <summary>True once the derived list is constructed.</summary>
        protected bool m_Initialized;
        /// <summary>The shell index of the sort column, or -1.</summary>
        protected int m_SortColumnShellIndex = -1;
        /// <summary>The special folder whose saved column widths are used.</summary>
        protected ShellFolder m_LastSpecialFolder = ShellFolder.Personal;
        /// <summary>The shown shell columns, indexed by shell index; ShellColumnInvalid where hidden.</summary>
        protected SHCOLUMNID[] m_UsedShColumnIds = new SHCOLUMNID[ShellBrowser.MAX_COLUMNS];

        /// <summary>Raised when the list was emptied by Items.Clear().</summary>
        public event EventHandler ClearItems;

        /// <summary>Raised on a right click on the column header.</summary>
        public event Action<object> HeaderRightClick;

        /// <summary>Creates an empty list in Details view.</summary>
        public CustomFileList()
        {
            m_Items = new ItemCollection(this);
            View = View.Details;
            FullRowSelect = true;
            MaxLocalColumnIndex = ShellBrowser.MAX_COLUMNS - 1;
        }

        private ListViewItemCollection BaseItems
        {
            get { return base.Items; }
        }

        /// <summary>The listed files and folders.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ItemCollection Items
        {
            get { return m_Items; }
        }

        /// <summary>The notifier that reports changes in the searched folders.</summary>
        [Browsable(false)]
        public ShellChangeNotifier ShellChangeNotifier
        {
            get { return m_ShellChangeNotifier; }
        }

        /// <summary>True if listed items that are deleted or renamed on disk are taken out or renamed.</summary>
        [Category("ShellBrowser"), DefaultValue(true)]
        public bool AutomaticRefresh
        {
            get { return m_ShellChangeNotifier.Enabled; }
            set { m_ShellChangeNotifier.Enabled = value; }
        }

        /// <summary>The browser that gives the shell columns.</summary>
        [Browsable(false)]
        public ShellBrowser ShellBrowser
        {
            get { return shellBrowserInstance; }
        }

        /// <summary>The connector whose selection the check boxes write into.</summary>
        [Category("ShellBrowser"), DefaultValue(null)]
        public ShellControlConnector ShellControlConnector
        {
            get { return m_ShellControlConnector; }
            set { m_ShellControlConnector = value; }
        }

        /// <summary>The display style, mapped onto View.</summary>
        public ViewState ViewState
        {
            get { return (ViewState)View; }
            set { View = (View)value; }
        }

        /// <summary>The column that the list is sorted by, or -1.</summary>
        [Browsable(false)]
        public int SortColumn
        {
            get { return m_SortColumn; }
            set
            {
                m_SortColumn = value;
                m_SortColumnShellIndex = value >= 0 && value < Columns.Count && Columns[value].Tag is int ? (int)Columns[value].Tag : -1;
                if (value >= 0)
                {
                    ListViewItemSorter = this;
                    Sort();
                }
            }
        }

        /// <summary>The order of the sort.</summary>
        [Browsable(false)]
        public new SortOrder Sorting
        {
            get { return m_Sorting; }
            set { m_Sorting = value; }
        }

        /// <summary>The menu of the column header.</summary>
        [Browsable(false)]
        public ContextMenuStrip HeaderMenuStrip
        {
            get { return m_HeaderMenuStrip; }
        }

        /// <summary>True once the columns are created.</summary>
        [Browsable(false)]
        public bool ColumnsInitialized { get; set; }

        /// <summary>True while the list is still being constructed.</summary>
        protected bool IsInitializing
        {
            get { return !m_Initialized; }
        }

        /// <summary>The highest shell index that the columns use.</summary>
        protected int MaxLocalColumnIndex { get; set; }

        /// <summary>The column indexes in display order.</summary>
        protected int[] ColumnOrder
        {
            get { return m_ColumnOrder; }
            set { m_ColumnOrder = value; }
        }

        /// <summary>The number of shell columns.</summary>
        protected int NumShellColumns
        {
            get
            {
                int count = 0;
                foreach (ColumnHeader column in Columns)
                    if (column.Tag is int)
                        count++;
                return count;
            }
        }

        /// <summary>True if the list has no items.</summary>
        public bool IsEmpty()
        {
            return base.Items.Count == 0;
        }

        /// <summary>Lists p_Path, once; returns its item.</summary>
        public T Add(string p_Path)
        {
            T listed = Find(p_Path);
            if (listed != null)
                return listed;
            InitColumns();
            var item = new T();
            item.SetPath(p_Path);
            base.Items.Add(item);
            CompleteDetails(item);
            return item;
        }

        /// <summary>Lists p_Path with its check box set to p_Checked, selected if p_Select.</summary>
        public T Add(string p_Path, bool p_Checked, bool p_Select)
        {
            T item = Add(p_Path);
            item.Checked = p_Checked;
            item.Selected = p_Select;
            return item;
        }

        /// <summary>Takes p_Path out of the list; returns its item, or null if it was not listed.</summary>
        public T Remove(string p_Path)
        {
            T item = Find(p_Path);
            if (item != null)
                base.Items.Remove(item);
            return item;
        }

        // the item of p_Path, or null
        private T Find(string p_Path)
        {
            foreach (T item in Items)
                if (item.Path == p_Path)
                    return item;
            return null;
        }

        /// <summary>Writes the check of p_Path's item into the connector's selection.</summary>
        protected void CheckBoxHit(string p_Path)
        {
            T item = Find(p_Path);
            if (item == null || m_ShellControlConnector == null)
                return;
            if (item.Checked)
                m_ShellControlConnector.SelectionList.AddPathToSelection(p_Path);
            else
                m_ShellControlConnector.SelectionList.RemovePathFromSelection(p_Path);
        }

        /// <summary>Compares two items for the sort; the derived list decides.</summary>
        public virtual int Compare(object x, object y)
        {
            return 0;
        }

        /// <summary>True if the column is no shell column.</summary>
        protected bool IsCustomColumn(int p_Column)
        {
            return p_Column < 0 || p_Column >= Columns.Count || !(Columns[p_Column].Tag is int);
        }

        /// <summary>True if the column is shown.</summary>
        public bool IsColumnVisible(SHCOLUMNID p_Column)
        {
            return GetIndexOfShColumnId(p_Column) >= 0;
        }

        /// <summary>Returns the index of the shown column, or -1.</summary>
        public int GetIndexOfShColumnId(SHCOLUMNID p_Column)
        {
            int shellIndex = shellBrowserInstance.GetIndexOfShColumnID(p_Column);
            for (int i = 0; i < Columns.Count; i++)
                if (shellIndex >= 0 && Columns[i].Tag is int && (int)Columns[i].Tag == shellIndex)
                    return i;
            return -1;
        }

        /// <summary>Fills the columns again, e.g. after the display style changed.</summary>
        protected void ResetItemDetails()
        {
            if (View != View.Details)
                return;
            InitColumns();
            foreach (T item in Items)
                item.FillSubitems();
        }

        /// <summary>Creates the columns.</summary>
        protected virtual void InitColumns()
        {
        }

        /// <summary>Fills the details of a new item.</summary>
        protected virtual void CompleteDetails(T p_Item)
        {
        }

        /// <summary>Hides the column (and its texts); returns -1. The derived list shows columns.</summary>
        public virtual int SetColumnVisibility(SHCOLUMNID p_Column, bool p_Visible)
        {
            int index = GetIndexOfShColumnId(p_Column);
            if (p_Visible || index < 0)
                return index;
            StoreColumnWidths();
            m_UsedShColumnIds[(int)Columns[index].Tag] = SHCOLUMNID.ShellColumnInvalid;
            foreach (T item in Items)
                if (index < item.SubItems.Count)
                    item.SubItems.RemoveAt(index);
            Columns.RemoveAt(index);
            ColumnOrder = GetColumnOrder();
            return -1;
        }

        /// <summary>Shows the header menu at the mouse, with each column's entry checked when it is shown.</summary>
        protected virtual void DisplayHeaderContextMenu(object sender)
        {
            foreach (ToolStripItem entry in m_HeaderMenuStrip.Items)
                if (entry is ColumnMenuItem)
                    ((ColumnMenuItem)entry).Checked = IsColumnVisible(((ColumnMenuItem)entry).ColumnId);
            m_HeaderMenuStrip.Show(Cursor.Position);
        }

        /// <summary>Adds an entry to the header menu for each shell column but the parent folder.</summary>
        protected virtual void OnCreateColumns()
        {
            if (m_HeaderMenuStrip.Items.Count > 0)
                return;
            for (int i = 0; i < ShellBrowser.MAX_COLUMNS; i++)
            {
                string text = shellBrowserInstance.GetColumnText(i, true);
                var id = ShellBrowser.GetShColumnID(i);
                if (id.Equals(SHCOLUMNID.ShellColumnParentFolder))
                    continue;
                var entry = new ColumnMenuItem(text) { CheckOnClick = true };
                entry.SetColumnId(id);
                entry.Click += OnHeaderContextMenuClick;
                m_HeaderMenuStrip.Items.Add(entry);
            }
        }

        /// <summary>Shows or hides the column of the clicked header menu entry.</summary>
        protected void OnHeaderContextMenuClick(object sender, EventArgs e)
        {
            var entry = sender as ColumnMenuItem;
            if (entry != null)
                SetColumnVisibility(entry.ColumnId, entry.Checked);
        }

        /// <summary>Returns the saved width of the column with the shell index, or -1.</summary>
        protected int GetSavedColumnWidth(ShellFolder p_Folder, int p_ShellIndex)
        {
            int width;
            return m_SavedColumnWidths.TryGetValue(new KeyValuePair<ShellFolder, int>(p_Folder, p_ShellIndex), out width) ? width : -1;
        }

        /// <summary>Saves the width of the column with the shell index.</summary>
        protected void UpdateSavedColumnWidth(ShellFolder p_Folder, int p_ShellIndex, int p_Width)
        {
            m_SavedColumnWidths[new KeyValuePair<ShellFolder, int>(p_Folder, p_ShellIndex)] = p_Width;
        }

        /// <summary>Saves the widths of the shown shell columns.</summary>
        protected void StoreColumnWidths()
        {
            foreach (ColumnHeader column in Columns)
                if (column.Tag is int)
                    UpdateSavedColumnWidth(m_LastSpecialFolder, (int)column.Tag, column.Width);
        }

        /// <summary>Removes all columns; with p_ResetUsedColumns also forgets which shell columns are shown.</summary>
        protected void ClearColumns(bool p_ResetUsedColumns)
        {
            Columns.Clear();
            if (p_ResetUsedColumns)
                m_UsedShColumnIds = new SHCOLUMNID[ShellBrowser.MAX_COLUMNS];
        }

        /// <summary>Appends the shell column with its saved width.</summary>
        protected void AddShellColumn(int p_ShellIndex)
        {
            AddShellColumn(p_ShellIndex, 0, Columns.Count);
        }

        /// <summary>Appends the shell column with p_Width (the saved or default width if 0) and shows it at p_DisplayIndex.</summary>
        protected void AddShellColumn(int p_ShellIndex, int p_Width, int p_DisplayIndex)
        {
            int width = p_Width > 0 ? p_Width : GetSavedColumnWidth(m_LastSpecialFolder, p_ShellIndex);
            ColumnHeader column = Columns.Add(shellBrowserInstance.GetColumnText(p_ShellIndex, true), width > 0 ? width : DefaultColumnWidth);
            column.Tag = p_ShellIndex;
            column.DisplayIndex = Math.Min(p_DisplayIndex, Columns.Count - 1);
        }

        /// <summary>Returns the column indexes in display order.</summary>
        protected int[] GetColumnOrder()
        {
            var order = new int[Columns.Count];
            foreach (ColumnHeader column in Columns)
                order[column.DisplayIndex] = column.Index;
            return order;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            InitColumns();
        }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            CheckBoxHit(((T)e.Item).Path);
            base.OnItemChecked(e);
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            if (e.Column == m_SortColumn)
                m_Sorting = m_Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
                m_Sorting = SortOrder.Ascending;
            SortColumn = e.Column;
            base.OnColumnClick(e);
        }

        protected override void WndProc(ref Message m)
        {
            // a right click on the header reaches the list as WM_CONTEXTMENU from the header's window
            Control source = m.Msg == WM_CONTEXTMENU ? Control.FromHandle(m.WParam) : null;
            if (source != null && source != this && source.Parent == this && source.Top == 0 && View == View.Details)
            {
                if (HeaderRightClick != null)
                    HeaderRightClick(this);
                return;
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_ShellChangeNotifier.Dispose();
                m_HeaderMenuStrip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
