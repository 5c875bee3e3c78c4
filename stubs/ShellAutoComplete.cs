// Stand-in for the shell's autocompletion (shlwapi SHAutoComplete), which does not exist under Mono:
// it sets the TextBox's own AutoCompleteMode and AutoCompleteSource, which complete under .NET on Windows;
// Mono's TextBox completes only from a custom source, so under Mono nothing is completed.
using System.Windows.Forms;

namespace Cysaren.Shell.Interop
{
    /// <summary>
    /// Stand-ins for the Windows shell calls that the controls make.
    /// </summary>
    internal static partial class NativeMethods
    {
        /// <summary>Sets p_TextBox's own autocompletion to file-system paths, URLs, both or nothing.</summary>
        public static void SetShellAutoComplete(TextBox p_TextBox, bool p_FileSystem, bool p_Url)
        {
            AutoCompleteSource source = AutoCompleteSource.None;
            if (p_FileSystem && p_Url)
                source = AutoCompleteSource.AllSystemSources;
            else if (p_FileSystem)
                source = AutoCompleteSource.FileSystem;
            else if (p_Url)
                source = AutoCompleteSource.AllUrl;

            p_TextBox.AutoCompleteSource = source;
            p_TextBox.AutoCompleteMode = source == AutoCompleteSource.None ? AutoCompleteMode.None : AutoCompleteMode.SuggestAppend;
        }
    }
}
