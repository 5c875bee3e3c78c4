// Stand-in for a folder's IDropTarget (shell32): copies the dropped FileDrop paths into the folder,
// and moves them when the effect is Move.
using System.IO;
using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// The drop target of a folder on disk.
    /// </summary>
    internal class FolderDropTarget : IOleDropTarget
    {
        private readonly string m_Folder;

        public FolderDropTarget(string p_Folder)
        {
            m_Folder = p_Folder;
        }

        public DragDropEffects Drop(IDataObject p_Data, DragDropEffects p_Effect)
        {
            var paths = p_Data.GetData(DataFormats.FileDrop) as string[];
            if (paths == null || !Directory.Exists(m_Folder))
                return DragDropEffects.None;
            // With both Move and Copy set this stub copies, whereas the Windows shell's folder
            // drop target moves by default when the source is on the same volume.
            bool move = (p_Effect & DragDropEffects.Move) != 0 && (p_Effect & DragDropEffects.Copy) == 0;
            foreach (string path in paths)
            {
                string target = Path.Combine(m_Folder, Path.GetFileName(path));
                if (Directory.Exists(path))
                {
                    if (move)
                        Directory.Move(path, target);
                    else
                        CopyFolder(path, target);
                }
                else if (move)
                    File.Move(path, target);
                else
                    File.Copy(path, target);
            }
            return move ? DragDropEffects.Move : DragDropEffects.Copy;
        }

        private static void CopyFolder(string p_Source, string p_Target)
        {
            Directory.CreateDirectory(p_Target);
            foreach (string file in Directory.GetFiles(p_Source))
                File.Copy(file, Path.Combine(p_Target, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(p_Source))
                CopyFolder(folder, Path.Combine(p_Target, Path.GetFileName(folder)));
        }
    }
}
