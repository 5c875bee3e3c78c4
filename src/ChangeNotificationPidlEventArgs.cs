using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// The data of a change that ShellChangeNotifier reports, with the items as ItemIdLists.
    /// </summary>
    public class ChangeNotificationPidlEventArgs : EventArgs
    {
        private readonly NotificationEvents m_Event;
        private readonly ItemIdList m_Item1;
        private readonly ItemIdList m_Item2;

        /// <summary>Creates the data of one change.</summary>
        public ChangeNotificationPidlEventArgs(NotificationEvents p_Event, ItemIdList p_Item1, ItemIdList p_Item2)
        {
            m_Event = p_Event;
            m_Item1 = p_Item1;
            m_Item2 = p_Item2;
        }

        /// <summary>The kind of change.</summary>
        public NotificationEvents Event
        {
            get { return m_Event; }
        }

        /// <summary>The item that changed; the old item on a rename.</summary>
        public ItemIdList Item1
        {
            get { return m_Item1; }
        }

        /// <summary>The new item on a rename, else null.</summary>
        public ItemIdList Item2
        {
            get { return m_Item2; }
        }
    }
}
