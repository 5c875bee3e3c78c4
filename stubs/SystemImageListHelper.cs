// Stand-in for the system image list (shell32 SHGetFileInfo with SHGFI_SYSICONINDEX): gives distinct
// indexes for a file, a folder and an open folder.
using System.IO;

namespace Cysaren.Shell
{
    /// <summary>The size of the system image list's icons.</summary>
    internal enum SystemImageListSize
    {
        LargeIcons = 0,
        SmallIcons = 1
    }

    /// <summary>
    /// Finds an item's image in the system image list.
    /// </summary>
    internal static class SystemImageListHelper
    {
        private const int FileImage = 0, FolderImage = 1, OpenFolderImage = 2;

        /// <summary>Returns the index of the item's image; p_Selected gives the open folder.</summary>
        public static int GetIndexFromItemIdList(ItemIdList p_Item, bool p_Selected, SystemImageListSize p_Size)
        {
            if (!p_Item.IsRootOfNamespace && !Directory.Exists(p_Item.Path))
                return FileImage;
            return p_Selected ? OpenFolderImage : FolderImage;
        }
    }
}
