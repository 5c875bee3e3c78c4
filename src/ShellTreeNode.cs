/*
 * Makes a Windows Forms tree node stand for one shell namespace item inside a ShellTreeView,
 * keeping its absolute item ID list and caching the last part as the relative ID. Operations such
 * as rename, folder creation, data-object and drop-target creation go through a ShellBrowser built
 * for that ID, or the view's shared one. Check boxes are stored as the node's state image index,
 * which is cast to and from the CheckState enum, and Checked or UnChecked changes are mirrored
 * into the connector's selection list. Cut and overlay state are sent straight to the native tree
 * control, and drop-highlight selection temporarily saves and restores the view's selected node
 * through its active node.
 */
using Microsoft.Win32;
using System.Windows.Forms;
using System;
using System.Diagnostics;
namespace Cysaren.Shell
{
    [DebuggerDisplay("FullPath={FullPath} IsFolder={IsFolder}")]
    public class ShellTreeNode : TreeNode, IShellItem
    {
        private bool cut;
        /// <summary>
        /// Kept even when no tree view is attached; only the setter pushes it to the control.
        /// </summary>
        private int overlayImage;
        /// <summary>
        /// Absolute ID of the item; the relative ID below is always derived from it in
        /// SetAbsoluteItemId.
        /// </summary>
        private ItemIdList absoluteItemIdList;
        private ItemIdList relativeItemIdList;
        private bool isFolder = true;
        internal bool loadChildren = true;
        /// <summary>
        /// Adding to the parent's Nodes happens last, after the ID and folder flag are set, so the
        /// node is complete when it joins the tree.
        /// </summary>
        public ShellTreeNode(ItemIdList p_AbsoluteItemIdList, string p_Text, ShellTreeNode Parent, bool p_IsFolder) : base(p_Text)
        {
            SetAbsoluteItemId(p_AbsoluteItemIdList);
            isFolder = p_IsFolder;
            if (Parent != null)
            {
                Parent.Nodes.Add(this);
            }
        }
        public void Refresh(bool p_Recursive)
        {
            TreeView.RefreshNodeSafe(this, p_Recursive);
        }
        public bool Rename(string p_NewName)
        {
            // A short-lived browser bound to this item performs the rename and reports the item's
            // new ID.
            using (ShellBrowser browser = new ShellBrowser(GetAbsoluteItemId()))
            {
                bool renamed;
                // The caller's setting is saved here and restored in the finally block, so forcing
                // errors on for the rename does not leak out even when an exception is thrown.
                bool showErrorMessages = browser.ShowErrorMessages;
                try
                {
                    browser.ShowErrorMessages = true;
                    // Text takes the returned name before the result is checked, so it is updated
                    // even when the rename did not happen.
                    Text = browser.RenameItem(p_NewName, out renamed);
                    if (!renamed)
                    {
                        return false;
                    }
                    // The ID must be refreshed before the icon lookup below, which uses the new
                    // ID.
                    SetAbsoluteItemId(browser.AbsoluteItemIdList);
                    // The icon may change with the name, for example when the extension changes;
                    // the selected image is only replaced when the node is selected.
                    int imageIndex = SystemImageListHelper.GetIndexFromItemIdList(GetAbsoluteItemId(), IsSelected, SystemImageListSize.SmallIcons);
                    if (ImageIndex != imageIndex)
                    {
                        if (IsSelected)
                        {
                            SelectedImageIndex = imageIndex;
                        }
                        ImageIndex = imageIndex;
                    }
                    // When the view does not refresh itself, the node and its subtree are reloaded
                    // so they reflect the new ID.
                    if (!TreeView.AutomaticRefresh)
                    {
                        Refresh(true);
                    }
                    EnsureVisible();
                    return true;
                }
                finally
                {
                    browser.ShowErrorMessages = showErrorMessages;
                }
            }
        }
        public bool CreateFolder(string p_FolderName)
        {
            if (!IsFolder)
            {
                return false;
            }
            // Non-folders return false before anything is created; the new path is the folder's
            // path joined with the name.
            Interop.NativeMethods.CreateFolder(System.IO.Path.Combine(FullPath, p_FolderName), TreeView.ShowErrorMessages);
            // A placeholder child gives a childless node an expand button so the new folder can be
            // reached.
            if (Nodes.Count == 0)
            {
                Nodes.Add(new PlaceholderTreeNode());
            }
            return true;
        }
        public void InvertCheckState()
        {
            if (TreeView == null)
            {
                return;
            }
            // Nothing happens without check boxes or a connector, since check state is kept in the
            // connector's selection list.
            if (!TreeView.CheckBoxes || TreeView.ShellControlConnector == null)
            {
                return;
            }
            Cysaren.Shell.CheckState oldCheckState = this.CheckState;
            // UnChecked and Grayed both become Checked and Checked becomes UnChecked; None matches
            // no case, so it stays None and no event is raised.
            switch (this.CheckState)
            {
            case Cysaren.Shell.CheckState.UnChecked:
            case Cysaren.Shell.CheckState.Grayed:
                this.CheckState = Cysaren.Shell.CheckState.Checked;
                break;
            case Cysaren.Shell.CheckState.Checked:
                this.CheckState = Cysaren.Shell.CheckState.UnChecked;
                break;
            }
            if (oldCheckState != this.CheckState)
            {
                TreeView.OnCheckStateChanged(this, oldCheckState);
            }
        }
        /// <summary>
        /// Reads the state from the connector's selection list by absolute ID, so the node shows
        /// what the selection holds rather than what it set itself.
        /// </summary>
        public void RefreshCheckState()
        {
            if (TreeView.CheckBoxes && TreeView.ShellControlConnector != null)
            {
                SetCheckStateImage(TreeView.ShellControlConnector.SelectionList.GetCheckState(GetAbsoluteItemId()));
            }
        }
        /// <summary>
        /// Refreshes this node first, then walks according to the direction; descending only visits
        /// children of expanded nodes.
        /// </summary>
        public void RefreshCheckState(RefreshDirection refreshDirection)
        {
            RefreshCheckState();
            switch (refreshDirection)
            {
            default:
                return;
            case RefreshDirection.ASCEND:
                // The walk up continues until it reaches a node with no parent.
                if (Parent != null)
                {
                    Parent.RefreshCheckState(refreshDirection);
                    return;
                }
                break;
            case RefreshDirection.DESCEND:
                if (IsExpanded)
                {
                    foreach (ShellTreeNode child in Nodes)
                    {
                        child.RefreshCheckState(refreshDirection);
                    }
                }
                break;
            // BOTH is split into an upward walk and a downward walk so neither revisits this node.
            case RefreshDirection.BOTH:
                if (Parent != null)
                {
                    Parent.RefreshCheckState(RefreshDirection.ASCEND);
                }
                if (IsExpanded)
                {
                    foreach (ShellTreeNode child in Nodes)
                    {
                        child.RefreshCheckState(RefreshDirection.DESCEND);
                    }
                }
                break;
            }
        }
        public DataObject GetDataObject()
        {
            // The namespace root yields null, so callers must handle a missing data object.
            if (GetAbsoluteItemId().IsRootOfNamespace)
            {
                return null;
            }
            using (ShellBrowser browser = new ShellBrowser(GetAbsoluteItemId()))
            {
                return browser.GetDataObject();
            }
        }
        internal IOleDropTarget CreateDropTarget()
        {
            // The view's shared browser is re-pointed to this item first, so the drop target it
            // returns belongs to this node.
            TreeView.GetBrowser().AbsoluteItemIdList = GetAbsoluteItemId();
            return TreeView.GetBrowser().GetDropTarget();
        }
        public enum RefreshDirection
        {
            ASCEND,
            DESCEND,
            BOTH
        }
        public ShellTreeNode GetChildNode(string p_ChildNodeCaption)
        {
            foreach (ShellTreeNode child in Nodes)
            {
                // First case-insensitive match under the current culture wins; null means no child
                // has that caption.
                if (string.Equals(child.Text, p_ChildNodeCaption, StringComparison.CurrentCultureIgnoreCase))
                {
                    return child;
                }
            }
            return null;
        }
        public string FullPath
        {
            get
            {
                return GetAbsoluteItemId().Path;
            }
        }
        public new ShellTreeNode Parent
        {
            get
            {
                // The cast assumes the parent node is a ShellTreeNode; a root node returns null.
                return (ShellTreeNode)base.Parent;
            }
        }
        public bool IsFolder
        {
            get
            {
                return isFolder;
            }
        }
        public new bool HasChildren
        {
            get
            {
                // Counts the placeholder too, so it reports true for a node whose children have
                // not been loaded.
                return Nodes.Count > 0;
            }
            set
            {
                if (value)
                {
                    // A placeholder is added only when the node is empty, and an expanded node is
                    // collapsed so the new child is not shown as a real item.
                    if (Nodes.Count == 0)
                    {
                        Nodes.Add(new PlaceholderTreeNode());
                        if (IsExpanded)
                        {
                            Collapse();
                        }
                    }
                }
                else
                {
                    // Clears every child, loaded or placeholder, which also removes the expand
                    // button.
                    Nodes.Clear();
                }
            }
        }
        internal ItemIdList GetAbsoluteItemId()
        {
            return absoluteItemIdList;
        }
        private void SetAbsoluteItemId(ItemIdList value)
        {
            absoluteItemIdList = value;
            // A null ID leaves the previous relative ID in place.
            if (absoluteItemIdList != null)
            {
                relativeItemIdList = absoluteItemIdList.LastPart();
            }
        }
        internal ItemIdList GetRelativeItemId()
        {
            return relativeItemIdList;
        }
        public ShellFolder SpecialFolder
        {
            get
            {
                return GetAbsoluteItemId().SpecialFolder;
            }
        }
        public new ShellTreeView TreeView
        {
            get
            {
                return (ShellTreeView)base.TreeView;
            }
        }
        public bool Cut
        {
            get
            {
                return cut;
            }
            set
            {
                // With no tree view the call returns before storing, so the value is not kept for
                // later.
                if (cut == value || TreeView == null)
                {
                    return;
                }
                cut = value;
                TVITEMEX item = default(TVITEMEX);
                item.hItem = Handle;
                item.mask = TVIF.STATE;
                // Only the CUT bit is masked, so other item states on the native node stay
                // unchanged.
                item.stateMask = TVIS.CUT;
                item.state = cut ? (int)TVIS.CUT : 0;
                Interop.NativeMethods.SendMessage(TreeView.Handle, TVM.SETITEM, Index, ref item);
            }
        }
        public int OverlayImage
        {
            get
            {
                return overlayImage;
            }
            set
            {
                overlayImage = value;
                // The value is stored first, so the getter reflects it even when no tree view is
                // attached.
                if (TreeView == null)
                {
                    return;
                }
                TVITEMEX item = default(TVITEMEX);
                try
                {
                    item.hItem = Handle;
                }
                catch (NullReferenceException ex)
                {
                    ShellBrowser.ShowError(ex.Message, TreeView.ShowErrorMessages, ex);
                    return;
                }
                item.mask = TVIF.STATE;
                item.stateMask = TVIS.OVERLAYMASK;
                // The stored index is shifted by one before conversion, so the default 0 becomes 1
                // and -1 becomes 0.
                item.state = Interop.NativeMethods.OverlayIndexToStateImageMask(overlayImage + 1);
                Interop.NativeMethods.SendMessage(TreeView.Handle, TVM.SETITEM, Index, ref item);
            }
        }
        private void SetCheckStateImage(CheckState checkState)
        {
            // The check state is stored as the state image index, so the enum values must match
            // the order of images in the view's state image list.
            StateImageIndex = (int)checkState;
        }
        public bool Checked
        {
            get
            {
                return this.CheckState == Cysaren.Shell.CheckState.Checked;
            }
            set
            {
                this.CheckState = (value ? Cysaren.Shell.CheckState.Checked : Cysaren.Shell.CheckState.UnChecked);
            }
        }
        public CheckState CheckState
        {
            get
            {
                // A node with no state image, index -1, is first given the None image, so the
                // returned value is always a member of the enum.
                if (StateImageIndex == -1)
                {
                    SetCheckStateImage(Cysaren.Shell.CheckState.None);
                }
                return (CheckState)StateImageIndex;
            }
            set
            {
                // Returning on an unchanged value prevents repeated adds to or removals from the
                // selection list.
                if (StateImageIndex == (int)value)
                {
                    return;
                }
                SetCheckStateImage(value);
                if (TreeView != null && TreeView.ShellControlConnector != null)
                {
                    // None and Grayed only change the image; Checked adds and UnChecked removes
                    // this node's full path from the selection list, and any other value returns.
                    switch (value)
                    {
                    case Cysaren.Shell.CheckState.None:
                    case Cysaren.Shell.CheckState.Grayed:
                        break;
                    default:
                        return;
                    case Cysaren.Shell.CheckState.Checked:
                        TreeView.ShellControlConnector.SelectionList.AddPathToSelection(FullPath);
                        return;
                    case Cysaren.Shell.CheckState.UnChecked:
                        TreeView.ShellControlConnector.SelectionList.RemovePathFromSelection(FullPath);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Uses drop highlighting to show a node as selected without changing the real selection;
        /// the real selection is parked in the view's active node meanwhile.
        /// </summary>
        internal void SetSelectedState(bool value)
        {
            if (value)
            {
                // On the first highlight the view's current selection is saved as the active node
                // and any old highlight is cleared, so later calls only move the highlight.
                if (TreeView.GetActiveNode() == null)
                {
                    TreeView.SetActiveNode(TreeView.SelectedNode);
                    Interop.NativeMethods.SendMessage(TreeView.Handle, TVM.SELECTITEM, TVGN.DROPHILITE, IntPtr.Zero);
                }
                Interop.NativeMethods.SendMessage(TreeView.Handle, TVM.SELECTITEM, TVGN.DROPHILITE, Handle);
                return;
            }
            // Unhighlighting clears the highlight, then restores the saved selection and forgets
            // it, so a second call does nothing further.
            Interop.NativeMethods.SendMessage(TreeView.Handle, TVM.SELECTITEM, TVGN.DROPHILITE, IntPtr.Zero);
            if (TreeView.GetActiveNode() != null)
            {
                TreeView.SelectedNode = TreeView.GetActiveNode();
                TreeView.SetActiveNode(null);
            }
        }
    }
}
