using System;
using System.Runtime.InteropServices;

namespace Cysaren.Shell
{
    /// <summary>The SHCNE_* event mask of the native change notification calls; the values of NotificationEvents.</summary>
    [Flags]
    internal enum NativeEventType
    {
        FileRename = 0x1,
        FileCreate = 0x2,
        FileDelete = 0x4,
        FolderCreate = 0x8,
        FolderDelete = 0x10,
        MediaInsert = 0x20,
        MediaRemove = 0x40,
        DriveRemove = 0x80,
        DriveAdd = 0x100,
        NetShare = 0x200,
        NetUnshare = 0x400,
        AttributesChange = 0x800,
        FolderUpdate = 0x1000,
        FileChange = 0x2000,
        ServerDisconnect = 0x4000,
        ImageListChange = 0x8000,
        ShellDriveAdd = 0x10000,
        FolderRename = 0x20000,
        DriveSpaceChange = 0x40000,
        AssociationChange = 0x8000000
    }

    /// <summary>The SHCNRF_* sources that a registration listens to.</summary>
    [Flags]
    internal enum WatchFlags
    {
        InterruptLevel = 0x1,
        ShellLevel = 0x2,
        RecursiveInterrupt = 0x1000
    }

    /// <summary>The SHCNF_* kind of item that SHChangeNotify is given.</summary>
    internal enum NotifyPathFlags
    {
        PathW = 0x5
    }

    /// <summary>The item that a registration watches (SHChangeNotifyEntry).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ChangeNotifyEntry
    {
        public IntPtr Pidl;
        [MarshalAs(UnmanagedType.Bool)]
        public bool WatchSubtree;
    }
}
