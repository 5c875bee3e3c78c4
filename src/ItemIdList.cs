using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Cysaren.Shell
{
    /// <summary>
    /// One item of the shell namespace, held as a PIDL: native memory with the item's full path as a
    /// NUL-terminated UTF-16 string. The empty string is the desktop, the root of the namespace.
    /// </summary>
    public class ItemIdList : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>Creates the item of an existing file or folder; a path that does not exist gives an invalid list, "" the desktop.</summary>
        public ItemIdList(string p_Path) : base(true)
        {
            if (p_Path == null)
                return;
            if (p_Path.Length == 0)
            {
                SetPath(p_Path);
                return;
            }
            if (!File.Exists(p_Path) && !Directory.Exists(p_Path))
                return;

            string full = System.IO.Path.GetFullPath(p_Path);
            if (full.Length > 1 && full != System.IO.Path.GetPathRoot(full))
                full = full.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            SetPath(full);
        }

        /// <summary>Creates a copy of the given PIDL.</summary>
        public ItemIdList(IntPtr p_Pidl) : base(true)
        {
            if (p_Pidl != IntPtr.Zero)
                SetPath(Marshal.PtrToStringUni(p_Pidl));
        }

        /// <summary>Creates a copy of the given item.</summary>
        public ItemIdList(ItemIdList p_Other) : base(true)
        {
            if (p_Other != null && !p_Other.IsInvalid)
                SetPath(p_Other.Path);
        }

        private void SetPath(string p_Path)
        {
            SetHandle(Marshal.StringToHGlobalUni(p_Path));
        }

        /// <summary>Frees the PIDL.</summary>
        protected override bool ReleaseHandle()
        {
            Marshal.FreeHGlobal(handle);
            return true;
        }

        /// <summary>Returns the PIDL, which stays owned by this item.</summary>
        public IntPtr GetAbsolutePidl()
        {
            return handle;
        }

        /// <summary>The full path of the item; empty for the desktop and for an invalid list.</summary>
        public string Path
        {
            get { return IsInvalid || IsClosed ? string.Empty : Marshal.PtrToStringUni(handle); }
        }

        /// <summary>The display name: the file name, or the path of a drive.</summary>
        public string Caption
        {
            get
            {
                if (IsRootOfNamespace)
                    return "Desktop";
                string path = Path;
                return PathCollection.IsDrive(path) ? path : System.IO.Path.GetFileName(path);
            }
        }

        /// <summary>Returns the item's own last part, its name within its parent folder.</summary>
        public ItemIdList LastPart()
        {
            var last = new ItemIdList((string)null);
            if (!IsInvalid)
                last.SetPath(IsRootOfNamespace || PathCollection.IsDrive(Path) ? Path : System.IO.Path.GetFileName(Path));
            return last;
        }

        /// <summary>True if this is the desktop, the root of the namespace.</summary>
        public bool IsRootOfNamespace
        {
            get { return !IsInvalid && Path.Length == 0; }
        }

        /// <summary>The special folder that this item is, or ShellFolder.None.</summary>
        public ShellFolder SpecialFolder
        {
            get
            {
                if (IsRootOfNamespace)
                    return ShellFolder.Desktop;
                if (!IsInvalid && Path == new ItemIdList(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).Path)
                    return ShellFolder.Personal;
                return ShellFolder.None;
            }
        }
    }
}
