/*
 * Drives ShellChangeNotifier against real temp folders and checks which
 * ChangeNotificationEventArgs reach its Change event. Each test makes fresh folders with
 * TestFolder.Create, collects events through Listen, adds folders to Directories and sets Enabled.
 * Changes made on disk or sent with SendChangeNotify are delivered through the message loop.
 * WaitFor therefore pumps the loop with TestFolder.PumpUntil until a matching event shows up or
 * the time runs out. Checks that expect no event pass a short timeout and assert false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Shell.Tests
{
    public class ShellChangeNotifierTests
    {
        /// <summary>
        /// Records every event the notifier raises. The handler stays attached for the notifier's
        /// whole life, and the list only fills while the message loop is pumped.
        /// </summary>
        private static List<ChangeNotificationEventArgs> Listen(ShellChangeNotifier p_Notifier)
        {
            var events = new List<ChangeNotificationEventArgs>();
            p_Notifier.Change += (s, e) => events.Add(e);
            return events;
        }

        /// <summary>
        /// Returns true once an event with exactly this kind and both paths is in the list.
        /// Single-path events are matched with the default empty p_Path2. With the default of 5000
        /// ms a miss is slow, so checks that expect no event pass 1000.
        /// </summary>
        private static bool WaitFor(List<ChangeNotificationEventArgs> p_Events, NotificationEvents p_Event, string p_Path1, string p_Path2 = "", int p_Milliseconds = 5000)
        {
            return TestFolder.PumpUntil(() => p_Events.Exists(e => e.Event == p_Event && e.Path1 == p_Path1 && e.Path2 == p_Path2), p_Milliseconds);
        }

        [Fact]
        public void ReportsCreateDeleteAndRenameOfFilesAndFolders()
        {
            string dir = TestFolder.Create();
            using (var notifier = new ShellChangeNotifier())
            {
                var events = Listen(notifier);
                // The folder is added before Enabled is set; a later test shows that folders added
                // while enabled are watched too.
                notifier.Directories.Add(dir);
                notifier.Enabled = true;

                string file = Path.Combine(dir, "a.txt"), renamed = Path.Combine(dir, "b.txt");
                string folder = Path.Combine(dir, "sub"), renamedFolder = Path.Combine(dir, "sub2");
                File.WriteAllText(file, "x");
                Assert.True(WaitFor(events, NotificationEvents.FileCreate, file));
                // TestFolder.Rename calls rename directly, so the change happens as one rename
                // rather than a link plus an unlink.
                TestFolder.Rename(file, renamed);
                // A rename is a single event with the old path as Path1 and the new path as Path2.
                Assert.True(WaitFor(events, NotificationEvents.FileRename, file, renamed));
                File.Delete(renamed);
                Assert.True(WaitFor(events, NotificationEvents.FileDelete, renamed));
                Directory.CreateDirectory(folder);
                Assert.True(WaitFor(events, NotificationEvents.FolderCreate, folder));
                // Folders are moved with Directory.Move and must still give one FolderRename
                // carrying both paths.
                Directory.Move(folder, renamedFolder);
                Assert.True(WaitFor(events, NotificationEvents.FolderRename, folder, renamedFolder));
                Directory.Delete(renamedFolder);
                Assert.True(WaitFor(events, NotificationEvents.FolderDelete, renamedFolder));
            }
        }

        [Fact]
        public void MovedAndNewSubfoldersReportTheirOwnPathsOnce()
        {
            // outside is a second temp folder that is never watched; it only serves as a target
            // for moving a folder out.
            string dir = TestFolder.Create(), outside = TestFolder.Create();
            string sub2 = Directory.CreateDirectory(Path.Combine(dir, "sub2")).FullName, sub2b = Path.Combine(dir, "sub2b");
            string sub3 = Directory.CreateDirectory(Path.Combine(dir, "sub3")).FullName;
            using (var notifier = new ShellChangeNotifier())
            {
                var events = Listen(notifier);
                notifier.Directories.Add(dir);
                notifier.Enabled = true;
                // After a watched subfolder is renamed, a file created under the new name must be
                // reported with the new path, so the watch has to follow the rename.
                TestFolder.Rename(sub2, sub2b);
                Assert.True(WaitFor(events, NotificationEvents.FolderRename, sub2, sub2b));
                File.WriteAllText(Path.Combine(sub2b, "after.txt"), "x");
                Assert.True(WaitFor(events, NotificationEvents.FileCreate, Path.Combine(sub2b, "after.txt")));

                // Moving sub3 out of the watched tree is reported as a FolderDelete of its old
                // path.
                TestFolder.Rename(sub3, Path.Combine(outside, "sub3"));
                Assert.True(WaitFor(events, NotificationEvents.FolderDelete, sub3));
                File.WriteAllText(Path.Combine(outside, "sub3", "out.txt"), "x");
                // A full second passes with no event for out.txt, so nothing under the moved-out
                // folder is still watched.
                Assert.False(TestFolder.PumpUntil(() => events.Exists(e => e.Path1.EndsWith("out.txt")), 1000));

                // Each of twenty new folders gets a file right away, so a new folder must be
                // watched quickly enough to see its first file.
                for (int i = 0; i < 20; i++)
                    File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "new" + i)).FullName, "f.txt"), "x");
                Func<string[]> created = () => events.Where(e => e.Event == NotificationEvents.FileCreate && e.Path1.EndsWith("f.txt")).Select(e => e.Path1).ToArray();
                // The condition never holds, so this pumps for a fixed second and lets every
                // pending event arrive before counting.
                TestFolder.PumpUntil(() => false, 1000);
                // 20 distinct paths means every file was reported. A total of 20 means no file was
                // reported twice.
                Assert.Equal(20, created().Distinct().Count());
                Assert.Equal(20, created().Length);
            }
        }

        [Fact]
        public void RecursiveDecidesWhetherSubfoldersAreWatched()
        {
            string dir = TestFolder.Create();
            string sub = Directory.CreateDirectory(Path.Combine(dir, "sub")).FullName;
            using (var notifier = new ShellChangeNotifier())
            {
                var events = Listen(notifier);
                notifier.Directories.Add(dir);
                // Recursive is set before enabling; with false, only direct children of dir are
                // reported.
                notifier.Recursive = false;
                notifier.Enabled = true;
                File.WriteAllText(Path.Combine(sub, "flat.txt"), "x");
                File.WriteAllText(Path.Combine(dir, "top.txt"), "x");
                Assert.True(WaitFor(events, NotificationEvents.FileCreate, Path.Combine(dir, "top.txt")));
                // flat.txt was written before top.txt, and top.txt has already arrived. If
                // flat.txt is still missing after another second, the subfolder is not watched,
                // rather than its event still being on the way.
                Assert.False(WaitFor(events, NotificationEvents.FileCreate, Path.Combine(sub, "flat.txt"), "", 1000));

                // Turning Recursive on while the notifier is enabled must take effect without
                // toggling Enabled.
                notifier.Recursive = true;
                File.WriteAllText(Path.Combine(sub, "deep.txt"), "x");
                Assert.True(WaitFor(events, NotificationEvents.FileCreate, Path.Combine(sub, "deep.txt")));
            }
        }

        [Fact]
        public void EventFilterKeepsOutTheOtherEvents()
        {
            string dir = TestFolder.Create();
            using (var notifier = new ShellChangeNotifier())
            {
                var events = Listen(notifier);
                notifier.Directories.Add(dir);
                // Only FileDelete may pass, so the create of the same file must not be raised at
                // all.
                notifier.EventFilter = NotificationEvents.FileDelete;
                notifier.Enabled = true;
                string file = Path.Combine(dir, "a.txt");
                File.WriteAllText(file, "x");
                File.Delete(file);
                Assert.True(WaitFor(events, NotificationEvents.FileDelete, file));
                // Every recorded event is checked, which catches a FileCreate that got past the
                // filter.
                Assert.All(events, e => Assert.Equal(NotificationEvents.FileDelete, e.Event));
            }
        }

        [Fact]
        public void DisablingStopsAndChangingDirectoriesOrRestartRegistersAgain()
        {
            string dir = TestFolder.Create(), other = TestFolder.Create();
            using (var notifier = new ShellChangeNotifier())
            {
                var events = Listen(notifier);
                notifier.Directories.Add(dir);
                notifier.Enabled = true;
                // Enabled is switched on and straight off again to check that disabling removes
                // the registration.
                notifier.Enabled = false;
                File.WriteAllText(Path.Combine(dir, "off.txt"), "x");
                Assert.False(WaitFor(events, NotificationEvents.FileCreate, Path.Combine(dir, "off.txt"), "", 1000));

                notifier.Enabled = true;
                // A folder added while enabled is watched at once, without toggling Enabled.
                notifier.Directories.Add(other);
                File.WriteAllText(Path.Combine(other, "added.txt"), "x");
                Assert.True(WaitFor(events, NotificationEvents.FileCreate, Path.Combine(other, "added.txt")));

                // After Restart, a file written in dir must still be reported, so the first folder
                // survives the new registration.
                notifier.Restart();
                File.WriteAllText(Path.Combine(dir, "restarted.txt"), "x");
                Assert.True(WaitFor(events, NotificationEvents.FileCreate, Path.Combine(dir, "restarted.txt")));
            }
        }

        [Fact]
        public void SendChangeNotifyReachesTheWatchersOfThePath()
        {
            string dir = TestFolder.Create(), elsewhere = TestFolder.Create();
            string file = Path.Combine(dir, "sent.txt");
            // There are three notifiers: one watches dir, one has an empty Directories list, and
            // one watches an unrelated folder.
            using (var watching = new ShellChangeNotifier())
            using (var whole = new ShellChangeNotifier())
            using (var other = new ShellChangeNotifier())
            {
                var watchingEvents = Listen(watching);
                var wholeEvents = Listen(whole);
                var otherEvents = Listen(other);
                watching.Directories.Add(dir);
                other.Directories.Add(elsewhere);
                watching.Enabled = whole.Enabled = other.Enabled = true;

                // SendChangeNotify is static and reports a change without touching the disk;
                // sent.txt is never created.
                ShellChangeNotifier.SendChangeNotify(NotificationEvents.AttributesChange, file);
                Assert.True(WaitFor(watchingEvents, NotificationEvents.AttributesChange, file));
                // whole has no directories at all, yet it still receives the notification for
                // file.
                Assert.True(WaitFor(wholeEvents, NotificationEvents.AttributesChange, file));
                // This is checked after the two waits above have pumped the loop, so other had the
                // same chance to receive the event.
                Assert.Empty(otherEvents);
                // An empty path is refused with ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => ShellChangeNotifier.SendChangeNotify(NotificationEvents.AttributesChange, ""));
            }
        }

        [Fact]
        public void TheSameEventForTheSameItemWithinASecondIsReportedOnce()
        {
            string dir = TestFolder.Create();
            string file = Path.Combine(dir, "twice.txt"), next = Path.Combine(dir, "next.txt");
            using (var notifier = new ShellChangeNotifier())
            {
                var events = Listen(notifier);
                notifier.Directories.Add(dir);
                notifier.Enabled = true;
                // The same event for the same path is sent twice in a row and must be reported
                // once, while a different path still comes through.
                ShellChangeNotifier.SendChangeNotify(NotificationEvents.AttributesChange, file);
                ShellChangeNotifier.SendChangeNotify(NotificationEvents.AttributesChange, file);
                ShellChangeNotifier.SendChangeNotify(NotificationEvents.AttributesChange, next);
                // Waiting for next, which was sent last, gives the earlier two time to arrive
                // before counting.
                Assert.True(WaitFor(events, NotificationEvents.AttributesChange, next));
                Assert.Single(events, e => e.Path1 == file);
            }
        }
    }
}
