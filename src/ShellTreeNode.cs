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
        private int overlayImage;
        private ItemIdList absoluteItemIdList;
        private ItemIdList relativeItemIdList;
        private bool isFolder = true;
        internal bool loadChildren = true;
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
            using (ShellBrowser b = new ShellBrowser(GetAbsoluteItemId()))
            {
                bool c;
                bool e = b.ShowErrorMessages;
                try
                {
                    b.ShowErrorMessages = true;
                    Text = b.RenameItem(p_NewName, out c);
                    if (!c)
                    {
                        return false;
                    }
                    SetAbsoluteItemId(b.AbsoluteItemIdList);
                    int i = SystemImageListHelper.GetIndexFromItemIdList(GetAbsoluteItemId(), IsSelected, SystemImageListSize.SmallIcons);
                    if (ImageIndex != i)
                    {
                        if (IsSelected)
                        {
                            SelectedImageIndex = i;
                        }
                        ImageIndex = i;
                    }
                    if (!TreeView.AutomaticRefresh)
                    {
                        Refresh(true);
                    }
                    EnsureVisible();
                    return true;
                }
                finally
                {
                    b.ShowErrorMessages = e;
                }
            }
        }
        public bool CreateFolder(string p_FolderName)
        {
            if (!IsFolder)
            {
                return false;
            }
            AutoCompleteHelpers.AutoCompleteBinder.CreateFolder(System.IO.Path.Combine(FullPath, p_FolderName), TreeView.ShowErrorMessages);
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
            if (!TreeView.CheckBoxes || TreeView.ShellControlConnector == null)
            {
                return;
            }
            Cysaren.Shell.CheckState b = this.CheckState;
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
            if (b != this.CheckState)
            {
                TreeView.OnCheckStateChanged(this, b);
            }
        }
        public void RefreshCheckState()
        {
            if (TreeView.CheckBoxes && TreeView.ShellControlConnector != null)
            {
                SetCheckStateImage(TreeView.ShellControlConnector.SelectionList.GetCheckState(GetAbsoluteItemId()));
            }
        }
        public void RefreshCheckState(RefreshDirection refreshDirection)
        {
            RefreshCheckState();
            RefreshDirection e = refreshDirection;
            switch (e)
            {
            default:
                return;
            case RefreshDirection.ASCEND:
                if (Parent != null)
                {
                    Parent.RefreshCheckState(refreshDirection);
                    return;
                }
                break;
            case RefreshDirection.DESCEND:
                if (IsExpanded)
                {
                    foreach (ShellTreeNode b in Nodes)
                    {
                        b.RefreshCheckState(refreshDirection);
                    }
                }
                break;
            case RefreshDirection.BOTH:
                if (Parent != null)
                {
                    Parent.RefreshCheckState(RefreshDirection.ASCEND);
                }
                if (IsExpanded)
                {
                    foreach (ShellTreeNode c in Nodes)
                    {
                        c.RefreshCheckState(RefreshDirection.DESCEND);
                    }
                }
                break;
            }
        }
        public DataObject GetDataObject()
        {
            if (GetAbsoluteItemId().IsRootOfNamespace)
            {
                return null;
            }
            using (ShellBrowser b = new ShellBrowser(GetAbsoluteItemId()))
            {
                return b.GetDataObject();
            }
        }
        internal IOleDropTarget CreateDropTarget()
        {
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
            foreach (ShellTreeNode b in Nodes)
            {
                if (string.Equals(b.Text, p_ChildNodeCaption, StringComparison.CurrentCultureIgnoreCase))
                {
                    return b;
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
                return Nodes.Count > 0;
            }
            set
            {
                if (value)
                {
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
                if (cut == value || TreeView == null)
                {
                    return;
                }
                cut = value;
                TVITEMEX b;
                b = default(TVITEMEX);
                b.hItem = Handle;
                b.mask = TVIF.STATE;
                b.stateMask = TVIS.CUT;
                b.state = cut ? 4 : 0;
                AutoCompleteHelpers.AutoCompleteBinder.SendMessage(TreeView.Handle, TVM.SETITEM, Index, ref b);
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
                if (TreeView == null)
                {
                    return;
                }
                TVITEMEX b;
                b = default(TVITEMEX);
                try
                {
                    b.hItem = Handle;
                }
                catch (NullReferenceException c)
                {
                    ShellBrowser.ShowError(c.Message, TreeView.ShowErrorMessages, c);
                    return;
                }
                b.mask = TVIF.STATE;
                b.stateMask = TVIS.OVERLAYMASK;
                b.state = AutoCompleteHelpers.AutoCompleteBinder.OverlayIndexToStateImageMask(overlayImage + 1);
                AutoCompleteHelpers.AutoCompleteBinder.SendMessage(TreeView.Handle, TVM.SETITEM, Index, ref b);
            }
        }
        private void SetCheckStateImage(CheckState b)
        {
            StateImageIndex = (int)b;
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
                if (StateImageIndex == -1)
                {
                    SetCheckStateImage(Cysaren.Shell.CheckState.None);
                }
                return (CheckState)StateImageIndex;
            }
            set
            {
                if (StateImageIndex == (int)value)
                {
                    return;
                }
                SetCheckStateImage(value);
                if (TreeView != null && TreeView.ShellControlConnector != null)
                {
                    Cysaren.Shell.CheckState b = value;
                    switch (b)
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
        internal void SetSelectedState(bool value)
        {
            if (value)
            {
                if (TreeView.GetActiveNode() == null)
                {
                    TreeView.SetActiveNode(TreeView.SelectedNode);
                    AutoCompleteHelpers.AutoCompleteBinder.SendMessage(TreeView.Handle, TVM.SELECTITEM, TVGN.DROPHILITE, IntPtr.Zero);
                }
                AutoCompleteHelpers.AutoCompleteBinder.SendMessage(TreeView.Handle, TVM.SELECTITEM, TVGN.DROPHILITE, Handle);
                return;
            }
            AutoCompleteHelpers.AutoCompleteBinder.SendMessage(TreeView.Handle, TVM.SELECTITEM, TVGN.DROPHILITE, IntPtr.Zero);
            if (TreeView.GetActiveNode() != null)
            {
                TreeView.SelectedNode = TreeView.GetActiveNode();
                TreeView.SetActiveNode(null);
            }
        }
    }
}
