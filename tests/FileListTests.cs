/*
 * Exercises FileList on a shown form, over a fresh folder of small files that the constructor
 * writes. Each test starts a search, adds paths or sends clicks, then waits through
 * TestFolder.PumpUntil until the event or state it expects has appeared. It then checks the listed
 * names, columns, totals or raised events. Handlers wired in the constructor record every
 * SearchProgressChanged and SearchCompleted argument into two lists. The Search helper clears the
 * items and the completion list before each run, so each run is judged by its own completion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Cysaren.Shell;
using Cysaren.Shell.Columns;
using Xunit;

namespace Cysaren.Shell.Tests
{
    /// <summary>
    /// xUnit builds one instance per test, so every test gets its own form, list and folder, and
    /// Dispose closes the form afterwards.
    /// </summary>
    public class FileListTests : IDisposable
    {
        /// <summary>
        /// A fixed size and position give the docked list a known area, which the coordinates of
        /// the header and item clicks depend on.
        /// </summary>
        private readonly Form m_Form = new Form { Width = 600, Height = 400, StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(0, 0) };
        private readonly FileList m_List;
        private readonly string m_Dir = TestFolder.Create();
        private readonly List<SearchProgressChangedEventArgs> m_Progress = new List<SearchProgressChangedEventArgs>();
        private readonly List<SearchCompletedEventArgs> m_Completed = new List<SearchCompletedEventArgs>();

        // dir holds a.txt (10 bytes), big.txt (5000), b.md, .hidden.txt and sub/c.txt (30)
        public FileListTests()
        {
            // The ThreadContext becomes this thread's synchronization context before the FileList
            // below is created.
            SynchronizationContext.SetSynchronizationContext(new ThreadContext());
            File.WriteAllText(Path.Combine(m_Dir, "a.txt"), new string('a', 10));
            File.WriteAllText(Path.Combine(m_Dir, "big.txt"), new string('b', 5000));
            File.WriteAllText(Path.Combine(m_Dir, "b.md"), "b");
            // The leading-dot file is expected in results only when IncludeHidden is set, as
            // SearchOptionsDecideWhatIsListed checks.
            File.WriteAllText(Path.Combine(m_Dir, ".hidden.txt"), "h");
            Directory.CreateDirectory(Path.Combine(m_Dir, "sub"));
            File.WriteAllText(Path.Combine(m_Dir, "sub", "c.txt"), new string('c', 30));
            m_List = new FileList { Dock = DockStyle.Fill };
            m_List.SearchProgressChanged += (s, e) => m_Progress.Add(e);
            m_List.SearchCompleted += (s, e) => m_Completed.Add(e);
            m_Form.Controls.Add(m_List);
            // Showing the form gives the list a handle and on-screen bounds, which the click-based
            // tests use.
            m_Form.Show();
        }

        public void Dispose()
        {
            m_Form.Dispose();
        }

        /// <summary>
        /// Builds a path under the test folder; for example, Sub("sub", "c.txt") gives
        /// m_Dir/sub/c.txt.
        /// </summary>
        private string Sub(params string[] p_Parts)
        {
            return Path.Combine(new[] { m_Dir }.Concat(p_Parts).ToArray());
        }

        private string[] Names()
        {
            return m_List.Items.Select(i => i.Text).ToArray();
        }

        // searches with p_Options and returns the sorted names of what is listed
        private string[] Search(SearchOptions p_Options, params string[] p_Paths)
        {
            // Both the items and the recorded completions are cleared first, so the returned names
            // and m_Completed.Single() refer only to this run.
            m_List.Items.Clear();
            m_Completed.Clear();
            m_List.SearchOptions = p_Options;
            // With no paths given, the helper searches the test folder itself.
            m_List.Search(p_Paths.Length == 0 ? new[] { m_Dir } : p_Paths);
            Assert.True(TestFolder.PumpUntil(() => m_Completed.Count > 0));
            // Ordinal order puts ".hidden.txt" before "a.txt" and "b.md" before "big.txt", because
            // '.' sorts below letters.
            return Names().OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The SearchFileMatches handler slows each check by 150 ms and turns down big.txt by
        /// and-ing FileMatchesSearchCriterion with false. Under the *.txt filter, only a.txt and
        /// sub/c.txt should then be listed.
        /// </summary>
        [Fact]
        public void SearchListsTheMatchesWithTheirColumnsAndReportsProgress()
        {
            // each match is listed before the next one is found
            m_List.SearchFileMatches += (s, e) => { Thread.Sleep(150); e.FileMatchesSearchCriterion &= Path.GetFileName(e.FileName) != "big.txt"; };
            m_List.SearchOptions = new SearchOptions { Filter = "*.txt" };
            m_List.Search(m_Dir, true);
            Assert.True(TestFolder.PumpUntil(() => m_Completed.Count > 0));
            // The predicate never holds, so this only waits out its limit, giving any late second
            // completion time to show up before the Single check.
            TestFolder.PumpUntil(() => false, 200);
            Assert.Single(m_Completed);
            Assert.Null(m_Completed[0].Error);
            Assert.False(m_Completed[0].Cancelled);
            Assert.Equal(new[] { "a.txt", "c.txt" }, Names().OrderBy(n => n));
            // Columns are compared in display order, not collection order.
            Assert.Equal(new[] { "Name", "In Folder", "Size", "Type", "Date modified" },
                m_List.Columns.Cast<ColumnHeader>().OrderBy(c => c.DisplayIndex).Select(c => c.Text));
            var a = m_List.Items.Single(i => i.Text == "a.txt");
            // The 10-byte a.txt is expected to show its size as "1 KB", and its modified date in
            // the "g" format.
            Assert.Equal(new[] { "a.txt", m_Dir, "1 KB", "TXT File", File.GetLastWriteTime(a.Path).ToString("g") }, a.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Contains(m_Progress, p => p.MatchCount > 0 && p.LastFileSeen.Length > 0 && p.CurrentFolder == Sub("sub"));
            Assert.Equal(100, m_Progress.Max(p => p.PercentageEstimated));
            // The last progress report carries the final count of two matches: a.txt and c.txt.
            Assert.Equal(2, m_Progress.Last().MatchCount);

            // a new search cancels the one still running, whose events are then ignored
            m_List.Search(m_Dir);
            // The search started just above is not waited for; the helper starts another over sub
            // and a missing folder. This run lists only c.txt, so the missing folder is passed
            // over here.
            Assert.Equal(new[] { "c.txt" }, Search(m_List.SearchOptions, Sub("sub"), Sub("missing")));
            TestFolder.PumpUntil(() => false, 800);
            // After the 800 ms wait there is still one completion, and it is not cancelled: the
            // superseded search adds no events after the clear.
            Assert.False(m_Completed.Single().Cancelled);
            Assert.Equal(new[] { "c.txt" }, Names());
            Assert.Throws<ArgumentException>(() => m_List.Search(Sub("missing")));
            // With the trailing arguments false, true, a missing path in the array is expected to
            // throw, unlike the array call at 157.
            Assert.Throws<ArgumentException>(() => m_List.Search(new[] { m_Dir, Sub("missing") }, false, true));
        }

        [Fact]
        public void SearchOptionsDecideWhatIsListed()
        {
            // By default the search recurses, lists folders and leaves out .hidden.txt.
            Assert.Equal(new[] { "a.txt", "b.md", "big.txt", "c.txt", "sub" }, Search(new SearchOptions()));
            Assert.Equal(new[] { "a.txt", "b.md", "big.txt", "sub" }, Search(new SearchOptions { RecursiveSearch = false }));
            Assert.Equal(new[] { ".hidden.txt", "a.txt", "b.md", "big.txt", "c.txt" }, Search(new SearchOptions { FilesOnly = true, IncludeHidden = true }));
            // Only big.txt (5000 bytes) reaches 100 bytes, while sub stays listed, so the size
            // bounds are expected not to drop folders.
            Assert.Equal(new[] { "big.txt", "sub" }, Search(new SearchOptions { MinFileSize = 100 }));
            // a.txt is exactly 10 bytes and stays listed, so MaxFileSize is inclusive.
            Assert.Equal(new[] { "a.txt", "b.md", "sub" }, Search(new SearchOptions { MaxFileSize = 10, RecursiveSearch = false }));
            var past = new DateTimeInterval(DateTime.Now.AddDays(-3), DateTime.Now.AddDays(-2));
            // A last-write window days in the past leaves nothing, not even sub.
            Assert.Empty(Search(new SearchOptions { LastWriteInterval = past }));

            var now = new DateTimeInterval(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1));
            Assert.True(m_List.FileMatches(new SearchOptions { CreationInterval = now, AccessInterval = now, LastWriteInterval = now }, Sub("a.txt")));
            Assert.False(m_List.FileMatches(new SearchOptions { AccessInterval = past }, Sub("a.txt")));
            // A null file name is expected to give false rather than throw; only null options
            // throw.
            Assert.False(m_List.FileMatches(new SearchOptions { CreationInterval = now }, null));
            Assert.Throws<ArgumentNullException>(() => m_List.FileMatches(null, Sub("a.txt")));
        }

        [Fact]
        public void CancelEndsTheSearchAndDropsWhatIsNotListed()
        {
            // Cancelling from inside the first match check ends the search before anything is
            // listed.
            m_List.SearchFileMatches += (s, e) => m_List.SearchCancel();
            Assert.Empty(Search(new SearchOptions()));
            Assert.True(m_Completed.Single().Cancelled);
        }

        [Fact]
        public void AnExceptionOnOneItemIsReportedAndUnhandledEndsTheSearch()
        {
            var failure = new InvalidOperationException("unreadable");
            var reported = new List<Exception>();
            bool handle = true;
            // Only a.txt ends with "a.txt"; big.txt ends with "g.txt", so it passes.
            m_List.SearchFileMatches += (s, e) => { if (e.FileName.EndsWith("a.txt")) throw failure; };
            m_List.SearchExceptionOccurred += (s, e) => { reported.Add(e.Exception); e.Handled = handle; };
            // When the handler marks the exception handled, only a.txt is missing and the search
            // still completes without an Error.
            Assert.Equal(new[] { "b.md", "big.txt", "c.txt", "sub" }, Search(new SearchOptions()));
            Assert.Null(m_Completed.Single().Error);

            handle = false;
            Search(new SearchOptions());
            // Unhandled, the same exception object ends the search as its Error. Each search
            // reported it once, giving two entries in all.
            Assert.Same(failure, m_Completed.Single().Error);
            Assert.Equal(new[] { failure, failure }, reported);
        }

        [Fact]
        public void TotalsAddUpTheListedFilesAndClearingResetsThem()
        {
            int refreshed = 0;
            m_List.SizeOrCountRefreshed += (s, e) => refreshed++;
            // The second argument is false in both calls.
            m_List.Add(Sub("a.txt"), false);
            m_List.Add(Sub("sub"), false);
            // Without CountFolders, sub is left out of both totals: one file of 10 bytes.
            Assert.Equal(1, m_List.TotalFileCount);
            Assert.Equal(10, m_List.TotalFileSize);
            m_List.CountFolders = true;
            Assert.Equal(2, m_List.TotalFileCount);
            // With CountFolders, sub counts through its file: 2 files and 10 + 30 = 40 bytes.
            Assert.Equal(40, m_List.TotalFileSize);
            File.WriteAllText(Sub("a.txt"), new string('a', 100));
            File.WriteAllText(Sub("sub", "d.txt"), "d");
            Assert.Equal(3, m_List.TotalFileCount);
            // After the writes, a.txt is 100 bytes and sub gains d.txt of 1 byte: 3 files and 100
            // + 30 + 1 = 131 bytes, with no wait needed before the check.
            Assert.Equal(131, m_List.TotalFileSize);
            Assert.True(refreshed >= 2);

            m_List.Items.Clear();
            Assert.Equal(0, m_List.TotalFileCount);
            Assert.Equal(0, m_List.TotalFileSize);
        }

        [Fact]
        public void ClickingAColumnHeaderSortsByItAndAgainReverses()
        {
            // Distinct write times (a newest, big.txt oldest) give the Date modified column a
            // known order.
            File.SetLastWriteTime(Sub("a.txt"), DateTime.Now.AddDays(-1));
            File.SetLastWriteTime(Sub("big.txt"), DateTime.Now.AddDays(-3));
            File.SetLastWriteTime(Sub("sub", "c.txt"), DateTime.Now.AddDays(-2));
            Search(new SearchOptions { Filter = "*.txt" });
            // Gives an x inside a column's header: the widths of all columns displayed to its
            // left, plus 10. For example, left(0) is 10 when Name is displayed first.
            Func<int, int> left = index => m_List.Columns.Cast<ColumnHeader>().Where(c => c.DisplayIndex < m_List.Columns[index].DisplayIndex).Sum(c => c.Width) + 10;

            TestFolder.Click(m_List, left(0), 8, 1);
            Assert.Equal(new[] { "a.txt", "big.txt", "c.txt" }, Names());
            TestFolder.Click(m_List, left(0), 8, 1);
            Assert.Equal(new[] { "c.txt", "big.txt", "a.txt" }, Names());
            TestFolder.Click(m_List, left(2), 8, 1);
            // Size order follows the byte counts 10, 30 and 5000.
            Assert.Equal(new[] { "a.txt", "c.txt", "big.txt" }, Names());
            TestFolder.Click(m_List, left(4), 8, 1);
            // Date modified sorts oldest first: big.txt (3 days), c.txt (2), a.txt (1).
            Assert.Equal(new[] { "big.txt", "c.txt", "a.txt" }, Names());
            m_List.Sorting = SortOrder.Descending;
            // Under Descending, Compare of the oldest item against the newest is positive.
            Assert.True(m_List.Compare(m_List.Items[0], m_List.Items[2]) > 0);
        }

        [Fact]
        public void TheHeaderMenuHidesAndShowsColumnsAndDetailsBringsThemBack()
        {
            m_List.Add(Sub("a.txt"));
            // The header menu opens from this click at the start of the header.
            TestFolder.Click(m_List, 10, 8, 3);
            Assert.True(TestFolder.PumpUntil(() => m_List.HeaderMenuStrip.Visible));
            var entries = m_List.HeaderMenuStrip.Items.Cast<ColumnMenuItem>().ToList();
            // The menu offers eight columns, of which the first five are shown by default.
            Assert.Equal(new[] { "Name", "In Folder", "Size", "Type", "Date modified", "Date created", "Date accessed", "Attributes" }, entries.Select(e => e.Text));
            Assert.True(entries[2].Checked);
            m_List.HeaderMenuStrip.Close();

            entries[2].PerformClick();
            Assert.DoesNotContain("Size", m_List.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            // Hiding Size also removes its subitem, leaving four.
            Assert.Equal(4, m_List.Items[0].SubItems.Count);
            entries[2].PerformClick();
            // Once shown again, Size's position is looked up rather than assumed to be the third
            // subitem.
            int size = m_List.GetIndexOfShColumnId(SHCOLUMNID.ShellColumnSize);
            Assert.Equal("1 KB", m_List.Items[0].SubItems[size].Text);
            entries[5].PerformClick();
            Assert.Equal(File.GetCreationTime(Sub("a.txt")).ToString("g"), m_List.Items[0].SubItems[m_List.GetIndexOfShColumnId(SHCOLUMNID.ShellColumnCreateTime)].Text);

            m_List.ViewState = ViewState.List;
            Assert.Equal(View.List, m_List.View);
            m_List.ViewState = ViewState.Details;
            Assert.Equal(View.Details, m_List.View);
            // The five default columns plus Date created survive the switch to List and back.
            Assert.Equal(6, m_List.Columns.Count);
        }

        [Fact]
        public void DeletedAndRenamedFilesLeaveTheList()
        {
            Search(new SearchOptions { Filter = "*.txt" });
            File.Delete(Sub("a.txt"));
            TestFolder.Rename(Sub("big.txt"), Sub("bigger.txt"));
            // The list is expected to drop the deleted file and show the renamed one under its new
            // name; the message shows the names if the wait fails.
            Assert.True(TestFolder.PumpUntil(() => Names().OrderBy(n => n).SequenceEqual(new[] { "bigger.txt", "c.txt" })), string.Join(",", Names()));
        }

        [Fact]
        public void CheckedItemsGoIntoTheConnectorsSelection()
        {
            var connector = new ShellControlConnector();
            m_List.ShellControlConnector = connector;
            m_List.CheckBoxes = true;
            m_List.Add(Sub("a.txt"), true);
            m_List.Add(Sub("big.txt"), false);
            Assert.Equal(CheckState.Checked, connector.SelectionList.GetCheckState(new ItemIdList(Sub("a.txt"))));
            Assert.Equal(CheckState.UnChecked, connector.SelectionList.GetCheckState(new ItemIdList(Sub("big.txt"))));
            var a = m_List.Items[0];
            // Clicks 8 pixels into the item's row, where the check box is expected, unchecking
            // a.txt and clearing it in the connector.
            TestFolder.Click(m_List, a.Bounds.Left + 8, a.Bounds.Top + a.Bounds.Height / 2, 1);
            Assert.False(a.Checked);
            Assert.Equal(CheckState.UnChecked, connector.SelectionList.GetCheckState(new ItemIdList(Sub("a.txt"))));
        }

        [Fact]
        public void BeforeShellCommandCanStopARename()
        {
            // While the handler sets Cancel, RenameItem keeps and returns the old name and reports
            // no rename.
            bool cancel = true;
            m_List.BeforeShellCommand += (s, e) => e.Cancel = cancel;
            m_List.ShellBrowser.AbsoluteItemIdList = new ItemIdList(Sub("a.txt"));
            bool renamed;
            Assert.Equal("a.txt", m_List.ShellBrowser.RenameItem("x.txt", out renamed));
            Assert.False(renamed);
            cancel = false;
            Assert.Equal("x.txt", m_List.ShellBrowser.RenameItem("x.txt", out renamed));
            Assert.True(File.Exists(Sub("x.txt")));
        }
    }
}
