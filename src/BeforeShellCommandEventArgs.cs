using System.ComponentModel;

namespace Cysaren.Shell
{
    /// <summary>
    /// The data of a shell command that is about to be carried out; setting Cancel stops it.
    /// </summary>
    public class BeforeShellCommandEventArgs : CancelEventArgs
    {
        private readonly string m_Command;

        /// <summary>Creates the data of the command p_Command.</summary>
        public BeforeShellCommandEventArgs(string p_Command)
        {
            m_Command = p_Command;
        }

        /// <summary>The command, such as "rename".</summary>
        public string Command
        {
            get { return m_Command; }
        }
    }
}
