/*
 * Wraps one shell item shown as a row of a native list view, holding its item ID list and row
 * index alongside the list that owns it. Path and caption are read straight from the item ID list.
 * The Cut and OverlayImage setters store the new value and, when an owning list with a live
 * list-view handle exists, push it into that row's state bits. An item built with only an item ID
 * list has no owner and row 0, so its setters only store values.
 */
using Microsoft.Win32;
using System;
namespace Cysaren.Shell
{
    public class ShellSystemListItem : IListBaseItem
    {
        private readonly ShellSystemList shellSystemList;
        private readonly ItemIdList itemIdList;
        private readonly int index;
        private bool cut;
        /// <summary>
        /// Starts at -1 so that, after the +1 offset in the setter, the state mask is built from
        /// index 0.
        /// </summary>
        private int overlayImage = -1;
        public ShellSystemListItem(ShellSystemList p_ShellSystemList, ItemIdList p_ItemIdList, int p_Index)
        {
            if (p_ShellSystemList == null)
            {
                throw new ArgumentNullException("p_ShellSystemList");
            }
            if (p_ItemIdList == null)
            {
                throw new ArgumentNullException("p_ItemIdList");
            }
            shellSystemList = p_ShellSystemList;
            itemIdList = p_ItemIdList;
            index = p_Index;
        }
        /// <summary>
        /// Leaves the owning list null and the index 0, so state changes are kept locally and never
        /// sent to a control.
        /// </summary>
        public ShellSystemListItem(ItemIdList p_ItemIdList)
        {
            if (p_ItemIdList == null)
            {
                throw new ArgumentNullException("p_ItemIdList");
            }
            itemIdList = p_ItemIdList;
        }
        public ShellSystemList ShellSystemList
        {
            get
            {
                return shellSystemList;
            }
        }
        public ItemIdList ItemIdList
        {
            get
            {
                return itemIdList;
            }
        }
        public int Index
        {
            get
            {
                return index;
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
                // Skipping an unchanged value avoids sending a state message that would change
                // nothing.
                if (cut == value)
                {
                    return;
                }
                cut = value;
                if (this.ShellSystemList != null && this.ShellSystemList.GetListViewHandle() != IntPtr.Zero)
                {
                    // Only the CUT bit is masked, so other state bits of the row are left as they
                    // are.
                    NativeListView.NativeMethods.SetItemState(this.ShellSystemList.GetListViewHandle(), Index, ListItemStateFlag.CUT, cut ? ListItemStateFlag.CUT : ((ListItemStateFlag)0));
                }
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
                if (this.ShellSystemList != null && this.ShellSystemList.GetListViewHandle() != IntPtr.Zero)
                {
                    // The stored value is shifted by one before conversion; for example the
                    // default -1 becomes 0 and 2 becomes 3, and only the overlay bits are
                    // replaced.
                    NativeListView.NativeMethods.SetItemState(this.ShellSystemList.GetListViewHandle(), Index, ListItemStateFlag.OVERLAYMASK, (ListItemStateFlag)Interop.NativeMethods.OverlayIndexToStateImageMask(overlayImage + 1));
                }
            }
        }
        public string FullPath
        {
            get
            {
                return itemIdList.Path;
            }
        }
        public string Caption
        {
            get
            {
                return this.ItemIdList.Caption;
            }
        }
    }
}
