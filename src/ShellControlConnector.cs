using System.ComponentModel;

namespace Cysaren.Shell
{
    /// <summary>
    /// Connects shell controls so that they share one selection of checked paths.
    /// </summary>
    [Description("Connects shell controls so that they share one selection of checked paths.")]
    public class ShellControlConnector : Component
    {
        private readonly SelectionList m_SelectionList = new SelectionList();

        /// <summary>The checked paths that the connected controls share.</summary>
        [Browsable(false)]
        public SelectionList SelectionList
        {
            get { return m_SelectionList; }
        }
    }
}
