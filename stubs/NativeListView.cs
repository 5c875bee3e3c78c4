// Stand-in for the list view's native item states (comctl32 LVM_SETITEMSTATE) and the overlay mask macro
// INDEXTOOVERLAYMASK. Mono's ListView has no cut or overlay state, so SetItemState changes nothing.
using System;

namespace Cysaren.Shell.NativeListView
{
    /// <summary>
    /// The native list view calls.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>Sets the p_Mask bits of item p_Index's state to p_State; Mono's ListView has no such state.</summary>
        public static void SetItemState(IntPtr p_ListView, int p_Index, ListItemStateFlag p_Mask, ListItemStateFlag p_State)
        {
        }
    }
}

namespace Cysaren.Shell.Interop
{
    internal static partial class NativeMethods
    {
        /// <summary>Turns an overlay image index into the state bits that hold it (INDEXTOOVERLAYMASK).</summary>
        public static int OverlayIndexToStateImageMask(int p_Index)
        {
            return p_Index << 8;
        }
    }
}
