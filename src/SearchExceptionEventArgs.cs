using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// An exception on one item of a search. Unless Handled is set, it ends the search.
    /// </summary>
    public class SearchExceptionEventArgs : EventArgs
    {
        private readonly Exception m_Exception;
        private bool m_Handled;

        /// <summary>Creates the data of p_Exception.</summary>
        public SearchExceptionEventArgs(Exception p_Exception)
        {
            m_Exception = p_Exception;
        }

        /// <summary>The exception.</summary>
        public Exception Exception
        {
            get { return m_Exception; }
        }

        /// <summary>Set to true to go on with the search.</summary>
        public bool Handled
        {
            get { return m_Handled; }
            set { m_Handled = value; }
        }
    }
}
