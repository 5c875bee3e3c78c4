using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// The data of a change that ShellChangeNotifier reports.
    /// </summary>
    public class ChangeNotificationEventArgs : EventArgs
    {
        private readonly NotificationEvents m_Event;
        private readonly string m_Path1;
        private readonly string m_Path2;

        /// <summary>Creates the data of one change.</summary>
        public ChangeNotificationEventArgs(NotificationEvents p_Event, string p_Path1, string p_Path2)
        {
            m_Event = p_Event;
            m_Path1 = p_Path1;
            m_Path2 = p_Path2;
        }

        /// <summary>The kind of change.</summary>
        public NotificationEvents Event
        {
            get { return m_Event; }
        }

        /// <summary>The item that changed; the old path on a rename.</summary>
        public string Path1
        {
            get { return m_Path1; }
        }

        /// <summary>The new path on a rename, else empty.</summary>
        public string Path2
        {
            get { return m_Path2; }
        }
    }
}
