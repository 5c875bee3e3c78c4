// Stand-in for the shell's autocompletion (shlwapi SHAutoComplete), which does not exist under Mono:
// the TextBox's own AutoCompleteMode and AutoCompleteSource do the work.
using System.Windows.Forms;

namespace Cysaren.Shell.AutoCompleteHelpers
{
    /// <summary>
    /// Stand-ins for the Windows shell calls that the controls make.
    /// </summary>
    internal static partial class AutoCompleteBinder
    {
        /// <summary>Lets p_TextBox complete file-system paths, URLs, both or nothing.</summary>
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
