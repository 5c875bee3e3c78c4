using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// Tells how a search ended: completed, cancelled, or with an error.
    /// </summary>
    public class SearchCompletedEventArgs : EventArgs
    {
        private readonly Exception m_Error;
        private readonly bool m_Cancelled;

        /// <summary>The search completed.</summary>
        public SearchCompletedEventArgs()
        {
        }

        /// <summary>The search ended with p_Error.</summary>
        public SearchCompletedEventArgs(Exception p_Error)
        {
            m_Error = p_Error;
        }

        /// <summary>The search was cancelled if p_Cancelled.</summary>
        public SearchCompletedEventArgs(bool p_Cancelled)
        {
            m_Cancelled = p_Cancelled;
        }

        /// <summary>The error that ended the search, or null.</summary>
        public Exception Error
        {
            get { return m_Error; }
        }

        /// <summary>True if the search was cancelled.</summary>
        public bool Cancelled
        {
            get { return m_Cancelled; }
        }
    }
}
