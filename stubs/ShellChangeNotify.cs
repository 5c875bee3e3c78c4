// Stand-in for the shell's change notification (shell32 SHChangeNotifyRegister, SHChangeNotifyDeregister,
// SHChangeNotify and the desktop folder's IShellFolder.CompareIDs), which does not exist under Mono.
// A registration watches its folder on disk with Linux's inotify, which tells a folder from a file
// even once it is deleted, and posts each change as the registered message to the registered window,
// which then handles it on its own thread, as on Windows. A new folder's watch first reports what the folder
// already holds, so that nothing made in it at once is lost; a folder moved out of the watched tree is no longer watched.
// WParam points at the two PIDLs of the change (old and new path), LParam is the event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Cysaren.Shell.Interop
{
    internal static partial class NativeMethods
    {
        private class Registration
        {
            public IntPtr Window;
            public uint Message;
            public NativeEventType Events;
            public string Path;
            public bool Subtree;
            public int Inotify = -1;
            public volatile bool Stopped;
            public readonly Dictionary<int, string> Watches = new Dictionary<int, string>();
            // what a new folder held when its watch was added, reported already: its own create event is not
            public readonly HashSet<string> Listed = new HashSet<string>();
        }

        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short ReturnedEvents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int inotify_init();

        [DllImport("libc", SetLastError = true)]
        private static extern int inotify_add_watch(int p_Fd, string p_Path, uint p_Mask);

        [DllImport("libc", SetLastError = true)]
        private static extern int inotify_rm_watch(int p_Fd, int p_Watch);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int p_Fd, byte[] p_Buffer, IntPtr p_Count);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollFd[] p_Fds, uint p_Count, int p_Timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int p_Fd);

        private const uint IN_MODIFY = 0x2, IN_ATTRIB = 0x4, IN_MOVED_FROM = 0x40, IN_MOVED_TO = 0x80, IN_CREATE = 0x100,
            IN_DELETE = 0x200, IN_IGNORED = 0x8000, IN_ISDIR = 0x40000000;

        private static readonly Dictionary<uint, Registration> s_Registrations = new Dictionary<uint, Registration>();
        private static uint s_NextRegistration = 1;
        private static readonly Queue<KeyValuePair<int, IntPtr>> s_Posted = new Queue<KeyValuePair<int, IntPtr>>();

        /// <summary>Registers p_Window to receive p_Message for the changes of p_Entry's folder; returns the registration id.</summary>
        public static uint SHChangeNotifyRegister(IntPtr p_Window, WatchFlags p_Flags, NativeEventType p_Events, uint p_Message, int p_Count, ref ChangeNotifyEntry p_Entry)
        {
            var reg = new Registration { Window = p_Window, Message = p_Message, Events = p_Events, Path = Marshal.PtrToStringUni(p_Entry.Pidl), Subtree = p_Entry.WatchSubtree };
            if (reg.Path.Length > 0 && Directory.Exists(reg.Path))
            {
                reg.Inotify = inotify_init();
                if (reg.Inotify >= 0)
                {
                    AddWatch(reg, reg.Path, false);
                    new Thread(() => ReadChanges(reg)) { IsBackground = true }.Start();
                }
            }
            lock (s_Registrations)
            {
                uint id = s_NextRegistration++;
                s_Registrations.Add(id, reg);
                return id;
            }
        }

        // watches p_Folder and, for a subtree, the folders below it; with p_Report, reports what they hold as created
        private static void AddWatch(Registration p_Registration, string p_Folder, bool p_Report)
        {
            int watch = inotify_add_watch(p_Registration.Inotify, p_Folder, IN_MODIFY | IN_ATTRIB | IN_MOVED_FROM | IN_MOVED_TO | IN_CREATE | IN_DELETE);
            if (watch >= 0)
                lock (p_Registration.Watches)
                    p_Registration.Watches[watch] = p_Folder;
            if (!p_Registration.Subtree)
                return;
            try
            {
                if (p_Report)
                    foreach (string entry in Directory.GetFileSystemEntries(p_Folder))
                    {
                        p_Registration.Listed.Add(entry);
                        Post(p_Registration, Directory.Exists(entry) ? NativeEventType.FolderCreate : NativeEventType.FileCreate, entry, null);
                    }
                foreach (string folder in Directory.GetDirectories(p_Folder))
                    if ((File.GetAttributes(folder) & FileAttributes.ReparsePoint) == 0)
                        AddWatch(p_Registration, folder, p_Report);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // a folder that can't be read is not watched
            }
        }

        // reads the registration's inotify events until it is deregistered
        private static void ReadChanges(Registration p_Registration)
        {
            var buffer = new byte[65536];
            var fds = new[] { new PollFd { Fd = p_Registration.Inotify, Events = 1 } };
            string movedFrom = null;
            uint movedCookie = 0;
            bool movedFolder = false;
            while (!p_Registration.Stopped)
            {
                // a move whose other half does not follow at once left the watched folders: a delete
                if (poll(fds, 1, movedFrom != null ? 20 : 200) <= 0)
                {
                    if (movedFrom != null)
                        MovedOut(p_Registration, movedFrom, movedFolder);
                    movedFrom = null;
                    // every create event of a listed item has been read
                    p_Registration.Listed.Clear();
                    continue;
                }
                int length = (int)read(p_Registration.Inotify, buffer, new IntPtr(buffer.Length));
                for (int offset = 0; offset + 16 <= length; )
                {
                    int watch = BitConverter.ToInt32(buffer, offset);
                    uint mask = BitConverter.ToUInt32(buffer, offset + 4);
                    uint cookie = BitConverter.ToUInt32(buffer, offset + 8);
                    int nameLength = BitConverter.ToInt32(buffer, offset + 12);
                    string name = Encoding.UTF8.GetString(buffer, offset + 16, nameLength).TrimEnd('\0');
                    offset += 16 + nameLength;

                    string folder;
                    lock (p_Registration.Watches)
                    {
                        if (!p_Registration.Watches.TryGetValue(watch, out folder))
                            continue;
                        if ((mask & IN_IGNORED) != 0)
                            p_Registration.Watches.Remove(watch);
                    }
                    if (name.Length == 0)
                        continue;
                    string path = System.IO.Path.Combine(folder, name);
                    bool isFolder = (mask & IN_ISDIR) != 0;
                    bool listed = p_Registration.Listed.Remove(path);
                    if (movedFrom != null && !((mask & IN_MOVED_TO) != 0 && cookie == movedCookie))
                    {
                        MovedOut(p_Registration, movedFrom, movedFolder);
                        movedFrom = null;
                    }

                    if ((mask & IN_MOVED_FROM) != 0)
                    {
                        movedFrom = path;
                        movedCookie = cookie;
                        movedFolder = isFolder;
                    }
                    else if ((mask & IN_MOVED_TO) != 0 && movedFrom != null)
                    {
                        Post(p_Registration, isFolder ? NativeEventType.FolderRename : NativeEventType.FileRename, movedFrom, path);
                        if (isFolder)
                            lock (p_Registration.Watches)
                                foreach (int key in new List<int>(p_Registration.Watches.Keys))
                                    if (IsAtOrBelow(p_Registration.Watches[key], movedFrom))
                                        p_Registration.Watches[key] = path + p_Registration.Watches[key].Substring(movedFrom.Length);
                        movedFrom = null;
                    }
                    else if ((mask & (IN_CREATE | IN_MOVED_TO)) != 0)
                    {
                        if (listed)
                            continue;
                        Post(p_Registration, isFolder ? NativeEventType.FolderCreate : NativeEventType.FileCreate, path, null);
                        if (isFolder && p_Registration.Subtree)
                            AddWatch(p_Registration, path, (mask & IN_CREATE) != 0);
                    }
                    else if ((mask & IN_DELETE) != 0)
                        Post(p_Registration, isFolder ? NativeEventType.FolderDelete : NativeEventType.FileDelete, path, null);
                    else if ((mask & IN_ATTRIB) != 0)
                        Post(p_Registration, NativeEventType.AttributesChange, path, null);
                    else if (!isFolder)
                        Post(p_Registration, NativeEventType.FileChange, path, null);
                }
            }
            close(p_Registration.Inotify);
        }

        // p_Path left the watched folders: reported as deleted; a folder's watches and those below it end
        private static void MovedOut(Registration p_Registration, string p_Path, bool p_Folder)
        {
            Post(p_Registration, p_Folder ? NativeEventType.FolderDelete : NativeEventType.FileDelete, p_Path, null);
            if (p_Folder)
                lock (p_Registration.Watches)
                    foreach (int key in new List<int>(p_Registration.Watches.Keys))
                        if (IsAtOrBelow(p_Registration.Watches[key], p_Path))
                        {
                            inotify_rm_watch(p_Registration.Inotify, key);
                            p_Registration.Watches.Remove(key);
                        }
        }

        private static bool IsAtOrBelow(string p_Path, string p_Folder)
        {
            return p_Path == p_Folder || p_Path.StartsWith(p_Folder + "/", StringComparison.Ordinal);
        }

        /// <summary>Ends a registration made by SHChangeNotifyRegister.</summary>
        public static bool SHChangeNotifyDeregister(uint p_Registration)
        {
            Registration reg;
            lock (s_Registrations)
            {
                if (!s_Registrations.TryGetValue(p_Registration, out reg))
                    return false;
                s_Registrations.Remove(p_Registration);
            }
            reg.Stopped = true;
            return true;
        }

        /// <summary>Reports a change of p_Path to every registration that covers it.</summary>
        public static void SHChangeNotify(NativeEventType p_Event, NotifyPathFlags p_Flags, string p_Path, IntPtr p_Item2)
        {
            string path = new ItemIdList(p_Path).Path;
            if (path.Length == 0)
                path = System.IO.Path.GetFullPath(p_Path);
            List<Registration> regs;
            lock (s_Registrations)
                regs = new List<Registration>(s_Registrations.Values);
            foreach (Registration reg in regs)
                if (Covers(reg, path))
                    Post(reg, p_Event, path, null);
        }

        /// <summary>Returns the desktop folder, which compares PIDLs.</summary>
        public static DesktopFolder GetDesktopFolder()
        {
            return new DesktopFolder();
        }

        private static bool Covers(Registration p_Registration, string p_Path)
        {
            if (p_Registration.Path.Length == 0 || p_Registration.Path == p_Path)
                return true;
            if (p_Registration.Subtree)
                return IsAtOrBelow(p_Path, p_Registration.Path.TrimEnd('/'));
            return System.IO.Path.GetDirectoryName(p_Path) == p_Registration.Path;
        }

        private static readonly Type s_XplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
        private static readonly Type s_Msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
        private static readonly MethodInfo s_PostMessage = s_XplatUI.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null,
            new[] { typeof(IntPtr), s_Msg, typeof(IntPtr), typeof(IntPtr) }, null);

        private static void Post(Registration p_Registration, NativeEventType p_Event, string p_Path1, string p_Path2)
        {
            if ((p_Registration.Events & p_Event) == 0 || p_Registration.Stopped)
                return;

            // the two PIDL pointers; each PIDL is allocated on its own
            IntPtr block = Marshal.AllocHGlobal(2 * IntPtr.Size);
            Marshal.WriteIntPtr(block, 0, Marshal.StringToHGlobalUni(p_Path1));
            Marshal.WriteIntPtr(block, IntPtr.Size, p_Path2 == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(p_Path2));
            // a posted message is handled long before a minute has passed: its data is freed then
            lock (s_Posted)
            {
                while (s_Posted.Count > 0 && Environment.TickCount - s_Posted.Peek().Key > 60000)
                    FreeNotifyData(s_Posted.Dequeue().Value);
                s_Posted.Enqueue(new KeyValuePair<int, IntPtr>(Environment.TickCount, block));
            }

            try
            {
                s_PostMessage.Invoke(null, new object[] { p_Registration.Window, Enum.ToObject(s_Msg, (int)p_Registration.Message), block, new IntPtr((int)p_Event) });
            }
            catch (TargetInvocationException)
            {
                // the window was destroyed while the change was read
            }
        }

        /// <summary>Destroys a window that no NativeWindow holds any more (user32 DestroyWindow).</summary>
        public static bool DestroyWindow(IntPtr p_Window)
        {
            s_XplatUI.GetMethod("DestroyWindow", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, new object[] { p_Window });
            return true;
        }

        private static void FreeNotifyData(IntPtr p_Block)
        {
            Marshal.FreeHGlobal(Marshal.ReadIntPtr(p_Block, 0));
            IntPtr second = Marshal.ReadIntPtr(p_Block, IntPtr.Size);
            if (second != IntPtr.Zero)
                Marshal.FreeHGlobal(second);
            Marshal.FreeHGlobal(p_Block);
        }
    }

    /// <summary>
    /// Stand-in for the desktop's IShellFolder: compares two PIDLs.
    /// </summary>
    internal class DesktopFolder
    {
        /// <summary>Returns 0 if both PIDLs name the same item, else their order.</summary>
        public int CompareIDs(int p_Param, IntPtr p_Pidl1, IntPtr p_Pidl2)
        {
            return Math.Sign(string.CompareOrdinal(Marshal.PtrToStringUni(p_Pidl1), Marshal.PtrToStringUni(p_Pidl2)));
        }
    }
}
