namespace Cysaren.Shell
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Globalization;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Reflection;
    /// <summary>
    /// Use this component to get information about changes in the file system (copy, move or delete operations) and
    /// other  changes relevant for shell operations. <br />
    /// The <see cref="Directories" />  property decides which part of the shell
    /// namespace will be watched for  changes.
    /// </summary>
    [ToolboxBitmap(typeof(Resfinder), "Cysaren.Shell.Resources.CysarenShellChangeNotifier16.gif"),
    Description("Use this component to get information about changes in the file system " +
    "(copy, move or delete operations) and other changes relevant for shell operations. " +
    "The Directory property decides which part of the shell namespace will be watched for changes."),
    DefaultEvent("Change")]
    public class ShellChangeNotifier : Component
    {
        private struct NotifyData
        {
            public IntPtr FirstPidl;
            public IntPtr SecondPidl;
        }
        internal const int CallbackMessage = 2011;
        NotifyWindow notifyWindow;
        // enabled state
        bool enabled = false;
        // if any register call was done
        bool started = false;
        // avoid reacting to our own changes of the directories
        bool updatingDirectories = false;
        // notification handle for the single root item
        int rootNotifyHandle = 0;
        // shell notification object for one directory
        ItemIdList rootItem = null;
        // notification mask
        NotificationEvents eventFilter = NotificationEvents.AssociationChange | NotificationEvents.AttributesChange | NotificationEvents.DriveAdd | NotificationEvents.DriveRemove | NotificationEvents.FileChange | NotificationEvents.FileCreate | NotificationEvents.FileDelete | NotificationEvents.FileRename | NotificationEvents.ShellDriveAdd | NotificationEvents.DriveSpaceChange | NotificationEvents.MediaInsert | NotificationEvents.MediaRemove | NotificationEvents.FolderCreate | NotificationEvents.FolderDelete | NotificationEvents.FolderRename | NotificationEvents.FolderUpdate | NotificationEvents.NetShare | NotificationEvents.NetUnshare | NotificationEvents.ServerDisconnect | NotificationEvents.ImageListChange;
        // the last change event
        NotificationEvents lastEvent;
        // last event info
        ItemIdList lastItem = null;
        // time of last event
        int lastEventTime = 0;
        // notification masks for multiple directories
        PathCollection directories = new PathCollection();
        // watch subfolders as well
        bool recursive = true;
        System.EventHandler<ChangeNotificationPidlEventArgs> pidlChange;
        System.EventHandler<ChangeNotificationEventArgs> change;

        /// <summary>create the shell notification object</summary>
        public ShellChangeNotifier()
        {
            if (!DesignMode)
                // Create our fake window
                notifyWindow = new NotifyWindow(this);
            directories.Change += new EventHandler(HandleDirectoriesChange);
            directories.Changing += new EventHandler(HandleDirectoriesChanging);
            if (DesignMode)
                Enabled = true;
        }

        /// <summary>Gets the version of this assembly.</summary>
        [Description("The current version of the ShellBrowser."),
        Category("ShellBrowser"), Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)]
        public string Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        /// <summary>clean up the shell notification object</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                Enabled = false;
                if (lastItem != null)
                    lastItem.Dispose();

                if (disposing)
                {
                    if (notifyWindow != null)
                        notifyWindow.Dispose();

                    notifyWindow = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        internal void HandleDirectoriesChanging(object sender, EventArgs e)
        {
            // stop listening for the moment
            Stop();
        }

        internal void HandleDirectoriesChange(object sender, EventArgs e)
        {
            if (updatingDirectories)
                // do not react to our own changes
                return;

            Stop();

            // drop the placeholder for the whole namespace once real directories are given
            if (directories.Count > 1 && string.IsNullOrEmpty(directories[0]))
            {
                try
                {
                    updatingDirectories = true;
                    directories.Delete(0);
                }
                finally
                {
                    updatingDirectories = false;
                }
            }

            if (Enabled)
                Start();
        }

        /// <summary>
        /// Registers a subtree of the shell namespace for change notification.
        /// </summary>
        /// <param name="IdList">Specifies the folder to be watched. May not be null.</param>
        /// <param name="WatchSubTree">Specifies whether the immediate subfolders
        /// to the directory specified by the first parameter should be watched for
        /// changes, or the entire subtree, including child folders of the
        /// immediate subfolders.</param>
        /// <returns>Notification ID. Zero, if registration fails.</returns>
        /// <exception cref="ArgumentNullException">If IdList is null.</exception>
        protected int ShellNotifyRegister(ItemIdList IdList, bool WatchSubTree)
        {
            if (IdList == null)
                throw new ArgumentNullException("IdList");
            else if (IdList.IsInvalid)
                return 0;
            else if (DesignMode || !Enabled)
                return 0;

            ChangeNotifyEntry Pidl = new ChangeNotifyEntry();
            Pidl.Pidl = IdList.GetAbsolutePidl();
            Pidl.WatchSubtree = WatchSubTree;

            NativeEventType Events = (NativeEventType)EventFilter;
            // listen to interrupt and shell level events
            WatchFlags SHCNRF = WatchFlags.InterruptLevel | WatchFlags.ShellLevel;
            if (WatchSubTree)
                SHCNRF |= WatchFlags.RecursiveInterrupt;	// recursive notification events

            return (int)Interop.NativeMethods.SHChangeNotifyRegister(notifyWindow.Handle,
                SHCNRF,
                Events,
                (uint)CallbackMessage, 1, ref Pidl);
        }

        /// <summary>
        /// Unregister a shell change notification
        /// </summary>
        /// <param name="NotifyHandle">The notification handle returned by an earlier call to ShellNotifyRegister</param>
        protected static void ShellNotifyUnregister(int NotifyHandle)
        {
            if (NotifyHandle == 0)
                return;

            Interop.NativeMethods.SHChangeNotifyDeregister((uint)NotifyHandle);
        }

        /// <summary>Start listening to notifications</summary>
        protected void Start()
        {
            if (!Enabled || DesignMode)
                return;

            try
            {
                updatingDirectories = true;
                if (directories.Count == 0 && rootItem == null && pidlChange == null)
                {
                    directories.Add(string.Empty);
                    recursive = true;
                }
                if (rootItem != null)
                    rootNotifyHandle = ShellNotifyRegister(rootItem, Recursive);

                for (int i = 0; i < directories.Count; i++)
                    if (directories.Objects(i) == null)
                        directories.Update(i, ShellNotifyRegister(new ItemIdList(directories[i]), Recursive));
            }
            finally
            {
                updatingDirectories = false;
            }
            started = true;
        }

        /// <summary>Stop listening to notifications</summary>
        protected void Stop()
        {
            if (!started)
                return;

            started = false;
            try
            {
                if (rootNotifyHandle != 0)
                {
                    ShellNotifyUnregister(rootNotifyHandle);
                    rootNotifyHandle = 0;
                }
                updatingDirectories = true;
                for (int i = 0; i < directories.Count; i++)
                    if (directories.Objects(i) != null)
                    {
                        ShellNotifyUnregister((int)directories.Objects(i));
                        directories.Update(i, null);
                    }
            }
            finally
            {
                updatingDirectories = false;
            }
        }

        /// <summary>
        /// Fires the Change event. You may override this method if you want to change its behaviour.
        /// </summary>
        /// <param name="Event">The change event being reported</param>
        /// <param name="Path1">First path for the event (see shell help)</param>
        /// <param name="Path2">Second path for the event (see shell help)</param>
        protected void OnChange(NotificationEvents Event, string Path1, string Path2)
        {
            if (change != null)
                change(this, new ChangeNotificationEventArgs(Event, Path1, Path2));
        }

        /// <summary>Fires the ChangePIDL event.</summary>
        /// <param name="Event">The change event being reported</param>
        /// <param name="Pidl1">The first involved item, may be null</param>
        /// <param name="Pidl2">The second involved item, may be null</param>
        protected void OnChangePIDL(NotificationEvents Event, ItemIdList Pidl1, ItemIdList Pidl2)
        {
            if (pidlChange != null)
                pidlChange(this, new ChangeNotificationPidlEventArgs(Event, Pidl1, Pidl2));
        }

        // handle the shell notification message
        internal void ProcessMessage(ref Message m)
        {
            if (!Enabled)
                return;

            NotificationEvents Event = (NotificationEvents)m.LParam.ToInt32();
            NotifyData SN = (NotifyData)Marshal.PtrToStructure(m.WParam, typeof(NotifyData));

            // filter repeated events for the same item within a second
            if ((Event & (NotificationEvents.AssociationChange | NotificationEvents.ImageListChange)) == 0 && lastEvent == Event
                && Interop.NativeMethods.GetDesktopFolder().CompareIDs(0, SN.FirstPidl, lastItem.GetAbsolutePidl()) == 0
                && Environment.TickCount - lastEventTime < 1000)
                return;

            ItemIdList item1 = new ItemIdList(SN.FirstPidl);
            ItemIdList item2 = SN.SecondPidl == IntPtr.Zero ? null : new ItemIdList(SN.SecondPidl);
            string Path1 = string.Empty, Path2 = string.Empty;
            switch (Event)
            {
                case NotificationEvents.ImageListChange:
                    Path1 = SN.SecondPidl.ToInt32().ToString(CultureInfo.InvariantCulture);
                    break;
                case NotificationEvents.AssociationChange:
                    break;
                default:
                    Path1 = item1.Path;
                    if (item2 != null)
                        Path2 = item2.Path;
                    break;
            }
            lastEvent = Event;
            if (lastItem != null)
                lastItem.Dispose();
            lastItem = new ItemIdList(item1);
            lastEventTime = Environment.TickCount;

            OnChange(Event, Path1, Path2);
            OnChangePIDL(Event, item1, item2);

            m.Result = IntPtr.Zero;
        }

        /// <summary>Stops, and then restarts the notification service.</summary>
        public void Restart()
        {
            if (!started)
                return;

            Stop();
            Start();
        }
        /// <summary>Notify the system about changes.</summary>
        /// <param name="p_Event">The kind of shell change notification event.</param>
        /// <param name="p_Path">A string containing the change path</param>
        /// <exception cref="ArgumentNullException">If p_Path is null or empty.</exception>
        public static void SendChangeNotify(NotificationEvents p_Event, string p_Path)
        {
            if (string.IsNullOrEmpty(p_Path))
                throw new ArgumentNullException("p_Path");

            Interop.NativeMethods.SHChangeNotify((NativeEventType)p_Event, NotifyPathFlags.PathW, p_Path, IntPtr.Zero);
        }

        #region IDE Properties

        internal void SetRootItem(ItemIdList value)
        {
            Stop();
            if (directories.Count == 1 && string.IsNullOrEmpty(directories[0]))
            {
                try
                {
                    updatingDirectories = true;
                    directories.Delete(0);
                }
                finally
                {
                    updatingDirectories = false;
                }
            }
            rootItem = value;
            Start();
        }

        /// <summary>true if change notifications are currently being listened for. Default value is false.</summary>
        [Category("ShellBrowser"),
        Description("Set to true to enable listening to change notifications.")]
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value == enabled) return;
                enabled = value;
                if (value) Start();
                else Stop();
            }
        }
        /// <summary>true if subfolders are to be watched. Default value is true.</summary>
        [Category("ShellBrowser"),
        Description("Set to true, if change notifications for subfolders are desired as well.")]
        public bool Recursive
        {
            get { return recursive; }
            set
            {
                if (recursive == value) return;
                recursive = value;
                Restart();
            }
        }
        /// <summary>Defines a subset of system change notifications to react to, and ignores all others. This property allows filtering of change events that will be received.</summary>
        [Category("ShellBrowser"),
        Description("Allows to define which shell change events should be reported.")]
        public NotificationEvents EventFilter
        {
            get { return eventFilter; }
            set
            {
                if (eventFilter == value) return;
                eventFilter = value;
                Restart();
            }
        }

        /// <summary>provides ability to watch more than one shell object for activity.</summary>
        [Category("ShellBrowser"), Browsable(false),
        Description("The directories to receive change notifications for. " +
        "Leave empty to receive change notifications for the whole file system.")]
        public PathCollection Directories
        { get { return directories; } }

        #endregion

        #region Custom Events

        internal event System.EventHandler<ChangeNotificationPidlEventArgs> PidlChange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { pidlChange += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { pidlChange -= value; }
        }

        /// <summary>Fires when any of the directories being watched by this object have changed.</summary>
        [Category("ShellBrowser")]
        public event System.EventHandler<ChangeNotificationEventArgs> Change
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { change += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { change -= value; }
        }
        #endregion
    }
}
