/*
 * Exercises ShellTreeView and ShellTreeNode on a shown form, over a temp folder holding a/deep, B
 * and file.txt. xUnit creates a new instance for each test and calls Dispose afterwards, so every
 * test starts from a freshly built and expanded tree. The tests cover lazy loading, manual and
 * automatic refresh, renaming and creating folders, and checkbox selection kept in a
 * ShellControlConnector. They also cover drag data, dropping files and node flags. DropTree
 * exposes a drop so it can be simulated without a real drag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Shell.Tests
{
    public class ShellTreeViewTests : IDisposable
    {
        /// <summary>
        /// A subclass that calls the protected OnDragDrop with a point inside p_Node.
        /// </summary>
        private class DropTree : ShellTreeView
        {
            public void DropOn(TreeNode p_Node, IDataObject p_Data)
            {
                // The point is two pixels inside the node's top-left corner. It is turned into
                // screen coordinates because DragEventArgs carries screen positions.
                var point = PointToScreen(new System.Drawing.Point(p_Node.Bounds.Left + 2, p_Node.Bounds.Top + 2));
                OnDragDrop(new DragEventArgs(p_Data, 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            }
        }

        private readonly Form m_Form = new Form();
        private readonly DropTree m_Tree = new DropTree { Dock = DockStyle.Fill };
        private readonly string m_Dir = TestFolder.Create();
        /// <summary>
        /// Assigned in the constructor, after the form is shown.
        /// </summary>
        private readonly ShellTreeNode m_Root;

        // dir holds a/deep, B and file.txt; the root is expanded
        public ShellTreeViewTests()
        {
            Directory.CreateDirectory(Path.Combine(m_Dir, "a", "deep"));
            Directory.CreateDirectory(Path.Combine(m_Dir, "B"));
            File.WriteAllText(Path.Combine(m_Dir, "file.txt"), "x");
            m_Form.Controls.Add(m_Tree);
            m_Form.Show();
            m_Root = new ShellTreeNode(new ItemIdList(m_Dir), "root", null, true);
            m_Root.HasChildren = true;
            m_Tree.Nodes.Add(m_Root);
            m_Root.Expand();
        }

        public void Dispose()
        {
            m_Form.Dispose();
        }

        private static string[] Texts(TreeNode p_Node)
        {
            return p_Node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void ExpandingLoadsTheSubfolders()
        {
            // Only folders become nodes; file.txt does not appear.
            Assert.Equal(new[] { "a", "B" }, Texts(m_Root));
            // Lookup by name ignores case: "A" finds a, and "b" below finds B.
            var a = m_Root.GetChildNode("A");
            // A folder that has not been expanded but has subfolders holds a single
            // PlaceholderTreeNode, which keeps it expandable before its children are read.
            Assert.IsType<PlaceholderTreeNode>(Assert.Single(a.Nodes.Cast<TreeNode>()));
            Assert.True(a.HasChildren);
            // B is empty, so HasChildren is false.
            Assert.False(m_Root.GetChildNode("b").HasChildren);
            // Expanding replaces the placeholder with the real subfolder node.
            a.Expand();
            Assert.Equal(new[] { "deep" }, Texts(a));
            Assert.Equal(Path.Combine(m_Dir, "a", "deep"), a.GetChildNode("deep").FullPath);
            Assert.Same(a, a.GetChildNode("deep").Parent);
            Assert.True(a.IsFolder);
            Assert.Equal(ShellFolder.None, a.SpecialFolder);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // A node for the Personal folder path reports ShellFolder.Personal, while ordinary
            // folders report None.
            Assert.Equal(ShellFolder.Personal, new ShellTreeNode(new ItemIdList(home), "home", null, true).SpecialFolder);
        }

        [Fact]
        public void RefreshShowsTheChangesOnDisk()
        {
            var a = m_Root.GetChildNode("a");
            a.Expand();
            Directory.Delete(Path.Combine(m_Dir, "B"));
            Directory.CreateDirectory(Path.Combine(m_Dir, "c"));
            Directory.CreateDirectory(Path.Combine(m_Dir, "a", "new"));
            // Refresh(false) updates only the node's own children: B goes and c arrives. The
            // already expanded a keeps its old list and does not yet show new.
            m_Root.Refresh(false);
            Assert.Equal(new[] { "a", "c" }, Texts(m_Root));
            Assert.Equal(new[] { "deep" }, Texts(a));
            // Refresh(true) also reloads the expanded descendants, so new now appears under a.
            m_Root.Refresh(true);
            Assert.Equal(new[] { "deep", "new" }, Texts(a));

            // With AutomaticRefresh on, changes on disk reach the tree through the message loop
            // without any call to Refresh.
            m_Tree.AutomaticRefresh = true;
            Directory.CreateDirectory(Path.Combine(m_Dir, "auto"));
            Directory.Delete(Path.Combine(m_Dir, "a", "new"));
            // auto must appear under the root, and a must drop back to its single child, deep.
            Assert.True(TestFolder.PumpUntil(() => m_Root.GetChildNode("auto") != null && a.Nodes.Count == 1));

            // the loaded children of a renamed folder follow it
            Assert.True(a.Rename("moved"));
            Assert.True(TestFolder.PumpUntil(() => a.GetChildNode("deep") != null && a.GetChildNode("deep").FullPath == Path.Combine(m_Dir, "moved", "deep")));
        }

        [Fact]
        public void AutomaticRefreshWatchesTheRootsAddedAfterIt()
        {
            // The tree is emptied and AutomaticRefresh is turned on before any root exists, so the
            // root added next must still be watched.
            m_Tree.Nodes.Clear();
            m_Tree.AutomaticRefresh = true;
            var root = new ShellTreeNode(new ItemIdList(m_Dir), "root", null, true);
            m_Tree.Nodes.Add(root);
            root.Refresh(false);
            root.Expand();
            Directory.CreateDirectory(Path.Combine(m_Dir, "z"));
            // z is created after the root was added, so only a watch registered for that root can
            // make the node appear.
            Assert.True(TestFolder.PumpUntil(() => root.GetChildNode("z") != null));
        }

        [Fact]
        public void RenameRenamesTheFolderOnDiskAndAFailedRenameKeepsTheName()
        {
            var a = m_Root.GetChildNode("a");
            // A successful rename updates Text, FullPath and the folder on disk.
            Assert.True(a.Rename("renamed"));
            Assert.Equal("renamed", a.Text);
            Assert.Equal(Path.Combine(m_Dir, "renamed"), a.FullPath);
            Assert.True(Directory.Exists(a.FullPath));

            bool renamed;
            // ShowErrorMessages is switched off because the rename below is expected to fail.
            using (var browser = new ShellBrowser(new ItemIdList(a.FullPath)) { ShowErrorMessages = false })
            {
                // Renaming the folder to file.txt collides with the file of that name beside it,
                // so the rename fails. The returned name stays renamed, the out flag is false, and
                // the browser still points at the same folder.
                Assert.Equal("renamed", browser.RenameItem("file.txt", out renamed));
                Assert.False(renamed);
                Assert.Equal(a.FullPath, browser.AbsoluteItemIdList.Path);
            }
            // The folder is still on disk under its name after the failed rename.
            Assert.True(Directory.Exists(a.FullPath));
        }

        [Fact]
        public void CreateFolderCreatesItOnDiskOnlyInAFolder()
        {
            var b = m_Root.GetChildNode("B");
            // CreateFolder on the empty B creates the folder on disk and turns on B's HasChildren.
            Assert.True(b.CreateFolder("x"));
            Assert.True(Directory.Exists(Path.Combine(m_Dir, "B", "x")));
            Assert.True(b.HasChildren);
            // For a node built for file.txt with false as its last argument, CreateFolder returns
            // false.
            var file = new ShellTreeNode(new ItemIdList(Path.Combine(m_Dir, "file.txt")), "file.txt", b, false);
            Assert.False(file.CreateFolder("y"));
        }

        [Fact]
        public void CheckBoxesShowAndChangeTheConnectorsSelection()
        {
            // The connector holds the selection, and the tree's checkboxes show and change it.
            var connector = new ShellControlConnector();
            m_Tree.ShellControlConnector = connector;
            m_Tree.CheckBoxes = true;
            var a = m_Root.GetChildNode("a");
            a.Expand();
            var deep = a.GetChildNode("deep");
            Assert.Equal(CheckState.UnChecked, a.CheckState);

            // The left button clicks eight pixels left of a's label, where its checkbox is
            // expected.
            TestFolder.Click(m_Tree, a.Bounds.Left - 8, a.Bounds.Top + a.Bounds.Height / 2, 1);
            // Checking a also stores it in the connector and checks deep below it. The root above
            // turns grayed because only part of it is selected.
            Assert.Equal(CheckState.Checked, a.CheckState);
            Assert.Equal(CheckState.Checked, connector.SelectionList.GetCheckState(new ItemIdList(a.FullPath)));
            Assert.Equal(CheckState.Grayed, m_Root.CheckState);
            Assert.Equal(CheckState.Checked, deep.CheckState);

            // Inverting a checked node unchecks it, and both the root above and deep below return
            // to unchecked.
            a.InvertCheckState();
            Assert.Equal(CheckState.UnChecked, connector.SelectionList.GetCheckState(new ItemIdList(a.FullPath)));
            Assert.Equal(CheckState.UnChecked, m_Root.CheckState);
            Assert.Equal(CheckState.UnChecked, deep.CheckState);

            var b = m_Root.GetChildNode("B");
            // Both Checked and CheckState write through to the connector's selection.
            b.Checked = true;
            Assert.Equal(CheckState.Checked, connector.SelectionList.GetCheckState(new ItemIdList(b.FullPath)));
            b.CheckState = CheckState.UnChecked;
            Assert.Equal(CheckState.UnChecked, connector.SelectionList.GetCheckState(new ItemIdList(b.FullPath)));
        }

        [Fact]
        public void SelectionRulesCheckWhatIsBelowAndGrayWhatIsAbove()
        {
            // This selection list is used without any tree, so the rules depend only on paths.
            var selection = new ShellControlConnector().SelectionList;
            string a = Path.Combine(m_Dir, "a");
            selection.AddPathToSelection(a);
            // A path below a selected path counts as checked. A path above it counts as grayed,
            // and this includes the empty path.
            Assert.Equal(CheckState.Checked, selection.GetCheckState(new ItemIdList(Path.Combine(a, "deep"))));
            Assert.Equal(CheckState.Grayed, selection.GetCheckState(new ItemIdList(m_Dir)));
            Assert.Equal(CheckState.Grayed, selection.GetCheckState(new ItemIdList("")));
            // A sibling of the selected folder stays unchecked.
            Assert.Equal(CheckState.UnChecked, selection.GetCheckState(new ItemIdList(Path.Combine(m_Dir, "B"))));
            // The folder named "ab" begins with the same text as a but is not inside it. It stays
            // unchecked, so the rule compares whole path parts, not string prefixes.
            Directory.CreateDirectory(a + "b");
            Assert.Equal(CheckState.UnChecked, selection.GetCheckState(new ItemIdList(a + "b")));
        }

        [Fact]
        public void DataObjectHoldsThePathAndDroppedFilesAreCopiedIntoTheFolder()
        {
            var a = m_Root.GetChildNode("a");
            // The data object carries the node's full path in the FileDrop format.
            Assert.Equal(new[] { a.FullPath }, (string[])a.GetDataObject().GetData(DataFormats.FileDrop));
            // A node for the empty path returns no data object.
            Assert.Null(new ShellTreeNode(new ItemIdList(""), "Desktop", null, true).GetDataObject());

            string file = Path.Combine(m_Dir, "file.txt");
            var data = new DataObject(DataFormats.FileDrop, new[] { file });
            // Dropping FileDrop data onto B copies the file into B, and the source file stays
            // where it was.
            m_Tree.DropOn(m_Root.GetChildNode("B"), data);
            Assert.True(File.Exists(Path.Combine(m_Dir, "B", "file.txt")));
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void CutAndOverlayImageKeepTheirValues()
        {
            var a = m_Root.GetChildNode("a");
            // Cut and OverlayImage on a tree node keep the values they are given, just as on list
            // items.
            a.Cut = true;
            a.OverlayImage = 3;
            Assert.True(a.Cut);
            Assert.Equal(3, a.OverlayImage);
        }
    }
}
