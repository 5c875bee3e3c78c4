using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// The kinds of change that the shell reports (the SHCNE_* values).
    /// </summary>
    [Flags]
    public enum NotificationEvents
    {
        /// <summary>A file was renamed.</summary>
        FileRename = 0x1,
        /// <summary>A file was created.</summary>
        FileCreate = 0x2,
        /// <summary>A file was deleted.</summary>
        FileDelete = 0x4,
        /// <summary>A folder was created.</summary>
        FolderCreate = 0x8,
        /// <summary>A folder was deleted.</summary>
        FolderDelete = 0x10,
        /// <summary>A medium was inserted.</summary>
        MediaInsert = 0x20,
        /// <summary>A medium was removed.</summary>
        MediaRemove = 0x40,
        /// <summary>A drive was removed.</summary>
        DriveRemove = 0x80,
        /// <summary>A drive was added.</summary>
        DriveAdd = 0x100,
        /// <summary>A folder was shared on the network.</summary>
        NetShare = 0x200,
        /// <summary>A folder is no longer shared.</summary>
        NetUnshare = 0x400,
        /// <summary>The attributes of an item changed.</summary>
        AttributesChange = 0x800,
        /// <summary>The contents of a folder changed.</summary>
        FolderUpdate = 0x1000,
        /// <summary>A file changed.</summary>
        FileChange = 0x2000,
        /// <summary>The computer was disconnected from a server.</summary>
        ServerDisconnect = 0x4000,
        /// <summary>An image of the system image list changed.</summary>
        ImageListChange = 0x8000,
        /// <summary>A drive was added through the shell.</summary>
        ShellDriveAdd = 0x10000,
        /// <summary>A folder was renamed.</summary>
        FolderRename = 0x20000,
        /// <summary>The free space of a drive changed.</summary>
        DriveSpaceChange = 0x40000,
        /// <summary>A file type association changed.</summary>
        AssociationChange = 0x8000000
    }
}
