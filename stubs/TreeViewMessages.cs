// Stand-ins for the tree view's native messages (user32 SendMessage with TVM_*) and for the shell's
// folder creation (shell32 SHCreateDirectoryEx). Mono's TreeView has no cut, overlay or drop states,
// so SendMessage changes nothing and returns IntPtr.Zero.
using System;
using System.IO;

namespace Cysaren.Shell.Interop
{
    internal static partial class NativeMethods
    {
        /// <summary>Sends a TVM_SETITEM-like message; changes nothing.</summary>
        public static IntPtr SendMessage(IntPtr p_Window, TVM p_Message, int p_WParam, ref TVITEMEX p_Item)
        {
            return IntPtr.Zero;
        }

        /// <summary>Sends a TVM_SELECTITEM-like message; changes nothing.</summary>
        public static IntPtr SendMessage(IntPtr p_Window, TVM p_Message, TVGN p_WParam, IntPtr p_LParam)
        {
            return IntPtr.Zero;
        }

        /// <summary>Creates the folder p_Path with its parents; on failure shows the error if p_ShowErrors. Returns 0 on success.</summary>
        public static int CreateFolder(string p_Path, bool p_ShowErrors)
        {
            try
            {
                Directory.CreateDirectory(p_Path);
                return 0;
            }
            catch (Exception e)
            {
                ShellBrowser.ShowError(e.Message, p_ShowErrors, e);
                return e.HResult;
            }
        }
    }
}
