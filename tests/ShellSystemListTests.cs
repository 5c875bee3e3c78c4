/*
 * Checks ShellSystemList. Setting Folder fills Items with that folder's entries, Items refuses any
 * change, and Cut and OverlayImage keep the values they are given. MakeFolder builds a fresh temp
 * folder with a subfolder named sub plus the given files, so the expected contents are known.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Shell.Tests
{
    public class ShellSystemListTests
    {
        /// <summary>
        /// Every folder gets sub, so each list starts with one folder ahead of its files.
        /// </summary>
        private static string MakeFolder(params string[] p_Files)
        {
            string dir = TestFolder.Create();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            foreach (string file in p_Files)
                File.WriteAllText(Path.Combine(dir, file), "x");
            return dir;
        }

        [Fact]
        public void SettingTheFolderShowsItsItemsAndAnotherReplacesThem()
        {
            string dir = MakeFolder("a.txt", "b.txt"), other = MakeFolder("c.md");
            using (var list = new ShellSystemList())
            {
                list.Folder = dir;
                // The folder comes first, followed by the files in name order.
                Assert.Equal(new[] { "sub", "a.txt", "b.txt" }, list.Items.Select(i => i.Caption));
                for (int i = 0; i < list.Items.Count; i++)
                {
                    // Each item knows its position, its owning list, and a full path made of the
                    // folder and its caption.
                    Assert.Equal(i, list.Items[i].Index);
                    Assert.Same(list, list.Items[i].ShellSystemList);
                    Assert.Equal(Path.Combine(dir, list.Items[i].Caption), list.Items[i].FullPath);
                }

                // Setting a second folder replaces the items rather than adding to them.
                list.Folder = other;
                Assert.Equal(new[] { Path.Combine(other, "sub"), Path.Combine(other, "c.md") }, list.Items.Select(i => i.FullPath));
            }
        }

        [Fact]
        public void TheCollectionIsReadOnly()
        {
            using (var list = new ShellSystemList())
            {
                list.Folder = MakeFolder("a.txt");
                // The same collection object is used for every check below.
                var items = list.Items;
                var first = items[0];
                // Add fails with an exception carrying exactly this message; the other changing
                // members only need to throw.
                Assert.Equal("QQBuACAAaQB0AGUAbQAgAGMAYQBuAG4AbwB0ACAAYgBlACAAYQBkAGQAZQBkACAAdABvACAAYQAgAFMAaABlAGwAbABTAHkAcwB0AGUAbQBMAGkAcwB0AFYAaQBlAHcASQB0AGUAbQBDAG8AbABsAGUAYwB0AGkAbwBuAA==",
                    Assert.Throws<Exception>(() => items.Add(first)).Message);
                Assert.Throws<Exception>(() => items.Insert(0, first));
                Assert.Throws<Exception>(() => items.RemoveAt(0));
                Assert.Throws<Exception>(() => items.Remove(first));
                Assert.Throws<Exception>(() => items.Clear());
                Assert.Throws<Exception>(() => items[0] = first);

                // The reading members still work. There are two items, sub and a.txt. CopyTo
                // honours its start index, so copy[0] stays empty and first lands in copy[1].
                Assert.True(items.IsReadOnly);
                Assert.Equal(2, items.Count);
                Assert.Equal(1, items.IndexOf(items[1]));
                Assert.Contains(first, items);
                var copy = new ShellSystemListItem[3];
                items.CopyTo(copy, 1);
                Assert.Same(first, copy[1]);
                Assert.Equal(2, ((System.Collections.IEnumerable)items).Cast<object>().Count());
            }
        }

        [Fact]
        public void CutAndOverlayImageKeepTheirValuesOnAShownList()
        {
            using (var form = new Form())
            {
                var list = new ShellSystemList { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                list.Folder = MakeFolder("a.txt");
                // The form is shown, so a native list view exists while the values below are set
                // and read.
                Assert.NotEqual(IntPtr.Zero, list.GetListViewHandle());
                var item = list.Items[1];
                // A fresh item has no overlay, which is given as -1.
                Assert.Equal(-1, item.OverlayImage);
                item.Cut = true;
                item.OverlayImage = 2;
                Assert.True(item.Cut);
                Assert.Equal(2, item.OverlayImage);
                // Clearing Cut is checked as well, so a flag that could only be set would fail.
                item.Cut = false;
                Assert.False(item.Cut);

                // an item of no list keeps its values too
                var loose = new ShellSystemListItem(new ItemIdList(item.FullPath)) { Cut = true, OverlayImage = 1 };
                Assert.True(loose.Cut);
                Assert.Equal(1, loose.OverlayImage);
            }
        }
    }
}
