using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// The dummy child that makes a node expandable before its children are loaded.
    /// </summary>
    public class PlaceholderTreeNode : TreeNode
    {
    }
}
