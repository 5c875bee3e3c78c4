/*
 * A window that ties a folder path editor to several shell views of that folder. When the edited
 * path changes, ShowFolder shows whether it is a valid folder; if it is, ShowFolder points the
 * system list and a fresh tree root at it and makes the notifier watch it. Changes the notifier
 * reports are added to the bottom list box. The Search button runs a file list search of the same
 * folder with the typed filter, and the search's progress and completion events write into the
 * status label.
 */
using System;
using System.Windows.Forms;
using Cysaren.Shell;

namespace Cysaren.Shell.Example
{
    // A form that uses the library's controls as a program would.
    internal class ExampleForm : Form
    {
        private readonly PathEdit m_PathEdit = new PathEdit();
        private readonly Label m_ValidLabel = new Label();
        private readonly ShellChangeNotifier m_Notifier = new ShellChangeNotifier();
        private readonly ListBox m_Changes = new ListBox();
        private readonly ShellSystemList m_SystemList = new ShellSystemList();
        /// <summary>
        /// The tree and the file list are both given this connector, and the file list writes its
        /// checked items into the connector's selection list.
        /// </summary>
        private readonly ShellControlConnector m_Connector = new ShellControlConnector();
        private readonly ShellTreeView m_Tree = new ShellTreeView();
        private readonly FileList m_FileList = new FileList();
        private readonly TextBox m_Filter = new TextBox { Text = "*" };
        private readonly Button m_Search = new Button { Text = "Search" };
        private readonly Button m_Cancel = new Button { Text = "Cancel" };
        private readonly Label m_Status = new Label();

        public ExampleForm()
        {
            Text = "Cysaren.Shell example";
            Width = 900;
            Height = 650;

            m_PathEdit.FolderMode = true;
            m_PathEdit.SetBounds(8, 8, 500, 21);
            m_PathEdit.Change += (s, e) => ShowFolder();
            m_ValidLabel.SetBounds(520, 10, 200, 20);
            Controls.Add(m_PathEdit);
            Controls.Add(m_ValidLabel);

            m_SystemList.SetBounds(8, 40, 280, 390);
            Controls.Add(m_SystemList);

            m_Tree.SetBounds(296, 40, 280, 390);
            m_Tree.ShellControlConnector = m_Connector;
            m_Tree.CheckBoxes = true;
            m_Tree.AutomaticRefresh = true;
            Controls.Add(m_Tree);

            m_Filter.SetBounds(584, 40, 120, 21);
            m_Search.SetBounds(710, 38, 80, 25);
            m_Cancel.SetBounds(796, 38, 80, 25);
            m_FileList.SetBounds(584, 70, 292, 330);
            m_FileList.ShellControlConnector = m_Connector;
            m_Status.SetBounds(584, 405, 292, 30);
            m_Search.Click += (s, e) => StartSearch();
            m_Cancel.Click += (s, e) => m_FileList.SearchCancel();
            m_FileList.SearchProgressChanged += (s, e) => m_Status.Text = e.CurrentFolder + " (" + e.MatchCount + " found)";
            // Cancelled takes precedence over an error, and both over Done; the totals follow in
            // every case.
            m_FileList.SearchCompleted += (s, e) => m_Status.Text = (e.Cancelled ? "Cancelled: " : e.Error != null ? e.Error.Message + ": " : "Done: ")
                + m_FileList.TotalFileCount + " files, " + m_FileList.TotalFileSize + " bytes";
            Controls.AddRange(new Control[] { m_Filter, m_Search, m_Cancel, m_FileList, m_Status });

            m_Changes.SetBounds(8, 440, 870, 160);
            Controls.Add(m_Changes);
            // Inserting at index 0 keeps the newest change on top; Path2 is empty except on a
            // rename.
            m_Notifier.Change += (s, e) => m_Changes.Items.Insert(0, e.Event + " " + e.Path1 + " " + e.Path2);

            // The path is set last, after every control and handler exists, so a Change raised
            // here can reach a fully built form.
            m_PathEdit.Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        private void ShowFolder()
        {
            m_ValidLabel.Text = m_PathEdit.IsValidPath ? "valid folder" : "no folder";
            if (!m_PathEdit.IsValidPath)
                return;
            m_SystemList.Folder = m_PathEdit.Path;
            var root = new ShellTreeNode(new ItemIdList(m_PathEdit.Path), m_PathEdit.Path, null, true);
            // Clearing first keeps exactly one root when the folder changes again.
            m_Tree.Nodes.Clear();
            m_Tree.Nodes.Add(root);
            root.Refresh(false);
            root.Expand();
            // Only the shown folder is watched, without subfolders; the previous folder is dropped
            // first.
            m_Notifier.Directories.Clear();
            m_Notifier.Directories.Add(m_PathEdit.Path);
            m_Notifier.Recursive = false;
            m_Notifier.Enabled = true;
        }

        private void StartSearch()
        {
            if (!m_PathEdit.IsValidPath)
                return;
            // Without clearing, the results of an earlier search would stay mixed in with the new
            // ones.
            m_FileList.Items.Clear();
            m_FileList.SearchOptions.Filter = m_Filter.Text;
            m_FileList.Search(m_PathEdit.Path, true);
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for COM-based features such as drag and
        /// drop and the clipboard.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
