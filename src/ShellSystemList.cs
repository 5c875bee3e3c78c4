using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// Shows the files and subfolders of one folder in a list view.
    /// </summary>
    [Description("Shows the files and subfolders of one folder in a list view.")]
    public class ShellSystemList : UserControl
    {
        private readonly ListView m_ListView = new ListView();
        private readonly ShellSystemListItemCollection m_Items;
        private string m_Folder = string.Empty;

        /// <summary>Creates an empty list.</summary>
        public ShellSystemList()
        {
            m_Items = new ShellSystemListItemCollection(this);
            m_ListView.View = View.List;
            m_ListView.Dock = DockStyle.Fill;
            Controls.Add(m_ListView);
        }

        /// <summary>The folder whose items are shown.</summary>
        [Category("ShellBrowser"), DefaultValue("")]
        public string Folder
        {
            get { return m_Folder; }
            set
            {
                m_Folder = value ?? string.Empty;
                FillList();
            }
        }

        /// <summary>The shown items, one per row.</summary>
        [Browsable(false)]
        public ShellSystemListItemCollection Items
        {
            get { return m_Items; }
        }

        /// <summary>Returns the handle of the list view, or IntPtr.Zero before it exists.</summary>
        public IntPtr GetListViewHandle()
        {
            return m_ListView.IsHandleCreated ? m_ListView.Handle : IntPtr.Zero;
        }

        private void FillList()
        {
            m_Items.ClearItems();
            m_ListView.BeginUpdate();
            try
            {
                m_ListView.Items.Clear();
                if (!Directory.Exists(m_Folder))
                    return;
                // the folders first, then the files, each by name
                var paths = new List<string>(Directory.GetDirectories(m_Folder));
                var files = Directory.GetFiles(m_Folder);
                paths.Sort(StringComparer.CurrentCultureIgnoreCase);
                Array.Sort(files, StringComparer.CurrentCultureIgnoreCase);
                paths.AddRange(files);
                foreach (string path in paths)
                {
                    var item = new ShellSystemListItem(this, new ItemIdList(path), m_ListView.Items.Count);
                    m_ListView.Items.Add(item.Caption);
                    m_Items.AppendItem(item);
                }
            }
            finally
            {
                m_ListView.EndUpdate();
            }
        }
    }
}
