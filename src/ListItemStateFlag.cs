using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// The LVIS_* states of a list view item.
    /// </summary>
    [Flags]
    public enum ListItemStateFlag
    {
        /// <summary>The item is marked for a cut and paste.</summary>
        CUT = 0x4,
        /// <summary>The bits of the item's overlay image.</summary>
        OVERLAYMASK = 0xF00
    }
}
