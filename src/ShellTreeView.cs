/*
 * A TreeView that reads folder nodes from disk only when they are first expanded, can keep loaded
 * nodes current from a change notifier, draws its own check boxes and accepts files dropped onto
 * folder nodes. RefreshNodeSafe is the one place where children are read: expanding, dropping and
 * the notifier's folder events all end there, and it merges the disk's subfolders into the
 * existing children instead of rebuilding them. The notifier watches the root nodes' folders,
 * which WatchRoots sets before the notifier is enabled and checks again on each refresh. Check
 * boxes are a state image list drawn in code, and a click on that image inverts the node's state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// A tree of folders made of ShellTreeNodes. Expanding a node loads its subfolders from disk.
    /// </summary>
    [Description("A tree of folders made of ShellTreeNodes. Expanding a node loads its subfolders from disk.")]
    public class ShellTreeView : TreeView
    {
        private readonly ShellBrowser m_Browser = new ShellBrowser(new ItemIdList(string.Empty));
        private readonly ShellChangeNotifier m_Notifier = new ShellChangeNotifier();
        private ShellControlConnector m_ShellControlConnector;
        private TreeNode m_ActiveNode;
        private bool m_CheckBoxes;
        private bool m_ShowErrorMessages = true;

        /// <summary>Creates an empty tree.</summary>
        public ShellTreeView()
        {
            AllowDrop = true;
            // Every Change event goes to OnShellChanged, which reacts only to folder creates,
            // deletes and renames.
            m_Notifier.Change += OnShellChanged;
        }

        /// <summary>True if the tree refreshes a folder's node by itself when the folder changes on disk.</summary>
        [Category("ShellBrowser"), DefaultValue(false)]
        public bool AutomaticRefresh
        {
            get { return m_Notifier.Enabled; }
            set
            {
                // The directories are set before Enabled so that enabling finds the roots' folders
                // already listed; turning it off leaves the list as it is.
                if (value)
                    WatchRoots();
                m_Notifier.Enabled = value;
            }
        }

        /// <summary>True if errors are shown in a message box.</summary>
        [Category("ShellBrowser"), DefaultValue(true)]
        public bool ShowErrorMessages
        {
            get { return m_ShowErrorMessages; }
            set { m_ShowErrorMessages = value; }
        }

        /// <summary>Shows a check box before each node that shows its CheckState.</summary>
        [Category("ShellBrowser"), DefaultValue(false)]
        public new bool CheckBoxes
        {
            get { return m_CheckBoxes; }
            set
            {
                m_CheckBoxes = value;
                // This hides TreeView.CheckBoxes, so the native check boxes are not used. True
                // draws a new image list and recomputes every node's state; false drops the images
                // and sets every node to None.
                StateImageList = value ? CreateCheckBoxImages() : null;
                foreach (ShellTreeNode node in AllNodes(Nodes))
                {
                    if (value)
                        node.RefreshCheckState();
                    else
                        node.CheckState = CheckState.None;
                }
            }
        }

        /// <summary>The connector whose selection the check boxes show.</summary>
        [Category("ShellBrowser"), DefaultValue(null)]
        public ShellControlConnector ShellControlConnector
        {
            get { return m_ShellControlConnector; }
            set { m_ShellControlConnector = value; }
        }

        /// <summary>Re-reads p_Node's subfolders from disk, keeping the nodes that still exist; with p_Recursive also in its expanded children.</summary>
        internal void RefreshNodeSafe(ShellTreeNode p_Node, bool p_Recursive)
        {
            // Non-folders and nodes whose item id is invalid are left untouched: nothing is read
            // or removed.
            if (!p_Node.IsFolder || p_Node.GetAbsoluteItemId().IsInvalid)
                return;
            // Checked on each refresh, so that roots added after AutomaticRefresh was turned on
            // get watched too.
            if (AutomaticRefresh)
                WatchRoots();
            // EndUpdate runs in the finally block, so the tree repaints again even when reading
            // the folder throws.
            BeginUpdate();
            try
            {
                if (m_CheckBoxes)
                    p_Node.RefreshCheckState();
                var folders = new List<string>(Directory.GetDirectories(p_Node.FullPath));
                folders.Sort(StringComparer.CurrentCultureIgnoreCase);
                // Walks backwards so that RemoveAt(i) shifts only children already visited.
                // Example: children A, B, C and disk folders A, C: C is found and taken from
                // folders, B is removed, A is found; folders ends empty and nothing is added. A
                // child that is not a ShellTreeNode, or a second child with the same path, is
                // removed too.
                for (int i = p_Node.Nodes.Count - 1; i >= 0; i--)
                {
                    var child = p_Node.Nodes[i] as ShellTreeNode;
                    if (child == null || !folders.Remove(child.FullPath))
                        p_Node.Nodes.RemoveAt(i);
                    else if (p_Recursive && child.IsExpanded)
                        RefreshNodeSafe(child, true);
                }
                // Whatever is left in folders has no node yet; each new node is inserted at its
                // sorted place rather than appended.
                foreach (string folder in folders)
                {
                    var idl = new ItemIdList(folder);
                    var child = new ShellTreeNode(idl, idl.Caption, null, true);
                    child.ImageIndex = SystemImageListHelper.GetIndexFromItemIdList(idl, false, SystemImageListSize.SmallIcons);
                    child.SelectedImageIndex = SystemImageListHelper.GetIndexFromItemIdList(idl, true, SystemImageListSize.SmallIcons);
                    p_Node.Nodes.Insert(InsertIndex(p_Node, child.Text), child);
                    try
                    {
                        // A folder whose subfolders can't be listed keeps the HasChildren value
                        // the constructor gave it; any other exception ends the whole refresh in
                        // the outer catch, with only some of the children added.
                        child.HasChildren = Directory.GetDirectories(folder).Length > 0;
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    if (m_CheckBoxes)
                        child.RefreshCheckState();
                }
                // Marks the children as read: OnBeforeExpand then no longer reads them, and
                // RefreshLoadedNode refreshes only nodes marked so. It is not reached when reading
                // throws, so the next expand tries again.
                p_Node.loadChildren = false;
            }
            catch (Exception e)
            {
                ShellBrowser.ShowError(e.Message, m_ShowErrorMessages, e);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Returns the first index whose text is not less than p_Text, comparing by culture and
        /// ignoring case. Example: children "apple", "Cherry" and p_Text "banana" give 1. A child
        /// with equal text gets the new node in front of it.
        /// </summary>
        private static int InsertIndex(ShellTreeNode p_Parent, string p_Text)
        {
            int index = 0;
            while (index < p_Parent.Nodes.Count && string.Compare(p_Parent.Nodes[index].Text, p_Text, StringComparison.CurrentCultureIgnoreCase) < 0)
                index++;
            return index;
        }

        /// <summary>Refreshes the check states of the node's ancestors and descendants after its own changed.</summary>
        internal void OnCheckStateChanged(ShellTreeNode p_Node, CheckState p_OldState)
        {
            p_Node.RefreshCheckState(ShellTreeNode.RefreshDirection.BOTH);
        }

        /// <summary>Returns the browser that works on the tree's items.</summary>
        internal ShellBrowser GetBrowser()
        {
            return m_Browser;
        }

        /// <summary>Returns the node that was selected before a drag went over the tree.</summary>
        internal TreeNode GetActiveNode()
        {
            return m_ActiveNode;
        }

        /// <summary>Sets the node that was selected before a drag went over the tree.</summary>
        internal void SetActiveNode(TreeNode p_Node)
        {
            m_ActiveNode = p_Node;
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            var node = e.Node as ShellTreeNode;
            // Reads only the first time; later expansions show the kept nodes. It runs before base
            // so that the subfolders are in place when the node opens.
            if (node != null && node.loadChildren)
                RefreshNodeSafe(node, false);
            base.OnBeforeExpand(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node as ShellTreeNode;
            // the check box is the state image left of the node's text
            if (node != null && m_CheckBoxes && e.X < e.Node.Bounds.Left && e.X >= e.Node.Bounds.Left - StateImageList.ImageSize.Width)
                node.InvertCheckState();
            base.OnNodeMouseClick(e);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            var node = e.Item as ShellTreeNode;
            // A node that gives no data object starts no drag.
            var data = node == null ? null : node.GetDataObject();
            if (data != null)
                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
            base.OnItemDrag(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            var node = DropNode(e);
            // KeyState bit 8 is the Ctrl key and forces Copy; otherwise the allowed effects are
            // cut down to Move and Copy, which can leave both set.
            e.Effect = node == null ? DragDropEffects.None : (e.KeyState & 8) != 0 ? DragDropEffects.Copy : e.AllowedEffect & (DragDropEffects.Move | DragDropEffects.Copy);
            if (node != null)
                node.SetSelectedState(true);
            base.OnDragOver(e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            if (SelectedNode is ShellTreeNode)
                ((ShellTreeNode)SelectedNode).SetSelectedState(false);
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            var node = DropNode(e);
            if (node != null)
            {
                node.SetSelectedState(true);
                try
                {
                    // Drop gets the effect that the last OnDragOver chose. With AutomaticRefresh
                    // on, the notifier's folder events are left to update the tree.
                    node.CreateDropTarget().Drop(e.Data, e.Effect);
                    if (!AutomaticRefresh)
                        RefreshNodeSafe(node, false);
                }
                catch (Exception ex)
                {
                    ShellBrowser.ShowError(ex.Message, m_ShowErrorMessages, ex);
                }
                finally
                {
                    // In the finally block, so the highlight is cleared even when the drop throws.
                    node.SetSelectedState(false);
                }
            }
            base.OnDragDrop(e);
        }

        // the folder node under the drop point, if files are dragged
        private ShellTreeNode DropNode(DragEventArgs e)
        {
            // Only FileDrop data is accepted; anything else gives the None effect in OnDragOver
            // and no drop here.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
                return null;
            // e.X and e.Y are screen coordinates, so they are turned into client coordinates for
            // GetNodeAt.
            var node = GetNodeAt(PointToClient(new Point(e.X, e.Y))) as ShellTreeNode;
            return node != null && node.IsFolder ? node : null;
        }

        // watches the folders of the root nodes; registers again only when they changed, as that loses events
        private void WatchRoots()
        {
            // Roots with an empty FullPath are skipped both here and in the watched list, so the
            // two lists compare alike.
            var folders = new List<string>();
            foreach (TreeNode node in Nodes)
                if (node is ShellTreeNode && ((ShellTreeNode)node).FullPath.Length > 0)
                    folders.Add(((ShellTreeNode)node).FullPath);
            var watched = new List<string>();
            for (int i = 0; i < m_Notifier.Directories.Count; i++)
                if (m_Notifier.Directories[i].Length > 0)
                    watched.Add(m_Notifier.Directories[i]);
            // The comparison is ordinal and keeps order: roots /a, /b against watched /b, /a
            // register again.
            if (watched.SequenceEqual(folders))
                return;
            m_Notifier.Directories.Clear();
            foreach (string folder in folders)
                m_Notifier.Directories.Add(folder);
        }

        private void OnShellChanged(object sender, ChangeNotificationEventArgs e)
        {
            // The tree holds only folders, so any event without one of the three folder bits is
            // ignored.
            if ((e.Event & (NotificationEvents.FolderCreate | NotificationEvents.FolderDelete | NotificationEvents.FolderRename)) == 0)
                return;
            // The parent of each path is refreshed. Example: renaming /a/x to /b/y refreshes /a
            // and /b; a rename inside one folder refreshes that folder twice.
            foreach (string path in new[] { e.Path1, e.Path2 })
                if (!string.IsNullOrEmpty(path))
                    RefreshLoadedNode(Path.GetDirectoryName(path), false);
            // the loaded children of a renamed folder are read again at its new path
            if (e.Event == NotificationEvents.FolderRename)
                RefreshLoadedNode(e.Path2, true);
        }

        // refreshes the node of p_Path if its children are loaded
        private void RefreshLoadedNode(string p_Path, bool p_Recursive)
        {
            // Searches depth first with an ordinal, case-sensitive comparison and refreshes only
            // the first matching node whose children are loaded.
            foreach (ShellTreeNode node in AllNodes(Nodes))
                if (node.FullPath == p_Path && !node.loadChildren)
                {
                    RefreshNodeSafe(node, p_Recursive);
                    return;
                }
        }

        /// <summary>
        /// Pre-order and recursive; a node that is not a ShellTreeNode is skipped with its whole
        /// subtree.
        /// </summary>
        private static IEnumerable<ShellTreeNode> AllNodes(TreeNodeCollection p_Nodes)
        {
            foreach (TreeNode node in p_Nodes)
            {
                var shellNode = node as ShellTreeNode;
                if (shellNode == null)
                    continue;
                yield return shellNode;
                foreach (ShellTreeNode child in AllNodes(shellNode.Nodes))
                    yield return child;
            }
        }

        // draws the images of the check states: none, unchecked, checked and grayed
        private static ImageList CreateCheckBoxImages()
        {
            // Four images in the order of the comment above: index 0 blank, 1 a white box, 2 a
            // white box with a black tick, 3 a gray box with a gray tick. Which index a node shows
            // is left to ShellTreeNode.
            var images = new ImageList { ImageSize = new Size(16, 16) };
            for (int state = 0; state < 4; state++)
            {
                var bitmap = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (state > 0)
                    {
                        g.FillRectangle(state == 3 ? Brushes.LightGray : Brushes.White, 2, 2, 12, 12);
                        g.DrawRectangle(Pens.Black, 2, 2, 12, 12);
                    }
                    if (state >= 2)
                        g.DrawLines(new Pen(state == 2 ? Color.Black : Color.Gray, 2), new[] { new Point(4, 8), new Point(7, 11), new Point(12, 4) });
                }
                images.Images.Add(bitmap);
            }
            return images;
        }

        protected override void Dispose(bool disposing)
        {
            // The notifier is disposed only on an explicit Dispose, not from a finalizer.
            if (disposing)
                m_Notifier.Dispose();
            base.Dispose(disposing);
        }
    }
}
