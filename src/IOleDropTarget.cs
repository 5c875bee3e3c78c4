using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// The drop target of a folder (IDropTarget): takes the items dropped on it.
    /// </summary>
    public interface IOleDropTarget
    {
        /// <summary>Takes the dropped p_Data with p_Effect and returns the effect carried out.</summary>
        DragDropEffects Drop(IDataObject p_Data, DragDropEffects p_Effect);
    }
}
