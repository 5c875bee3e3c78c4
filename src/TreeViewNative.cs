using System;
using System.Runtime.InteropServices;

namespace Cysaren.Shell
{
    /// <summary>The TVIF_* fields of a TVITEMEX that are valid.</summary>
    internal enum TVIF
    {
        STATE = 0x8
    }

    /// <summary>The TVIS_* states of a tree view item.</summary>
    internal enum TVIS
    {
        CUT = 0x4,
        OVERLAYMASK = 0xF00
    }

    /// <summary>The TVM_* tree view messages.</summary>
    internal enum TVM
    {
        SELECTITEM = 0x110B,
        SETITEM = 0x113F
    }

    /// <summary>The TVGN_* targets of TVM_SELECTITEM.</summary>
    internal enum TVGN
    {
        DROPHILITE = 0x8
    }

    /// <summary>The part of a tree view item (TVITEMEX) that the tree sets.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TVITEMEX
    {
        public TVIF mask;
        public IntPtr hItem;
        public int state;
        public TVIS stateMask;
    }
}
