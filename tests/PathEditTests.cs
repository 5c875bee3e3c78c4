/*
 * Checks PathEdit through its text box and button: typing or setting Path raises the change
 * events. IsValidPath accepts a folder only in folder mode, a file only outside it, and never an
 * empty path. The auto-completion setting maps onto the text box's AutoComplete properties, and
 * the button's width follows its caption.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Shell.Tests
{
    public class PathEditTests
    {
        [Fact]
        public void TypingAndPathRaiseEventsAndIsValidPathFollowsTheMode()
        {
            string dir = TestFolder.Create();
            string file = Path.Combine(dir, "a.txt");
            File.WriteAllText(file, "x");
            using (var edit = new PathEdit())
            {
                var changed = new List<string>();
                int changes = 0;
                edit.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
                edit.Change += (s, e) => changes++;

                // Typing into the inner text box counts the same as setting Path: one "Path"
                // notification and one Change.
                edit.TextBox.Text = dir;
                Assert.Equal(new[] { "Path" }, changed);
                Assert.Equal(1, changes);
                // Outside folder mode, an existing directory is not a valid path.
                Assert.False(edit.IsValidPath);
                edit.FolderMode = true;
                Assert.True(edit.IsValidPath);

                // Setting Path mirrors into Text and raises Change again.
                edit.Path = file;
                Assert.Equal(file, edit.Text);
                Assert.Equal(2, changes);
                Assert.False(edit.IsValidPath);
                edit.FolderMode = false;
                Assert.True(edit.IsValidPath);

                edit.Path = "";
                Assert.False(edit.IsValidPath);
            }
        }

        [Fact]
        public void AutoCompletionModeSetsTheBoxAlsoWhenTheHandleComesLater()
        {
            using (var form = new Form())
            {
                var edit = new PathEdit();
                form.Controls.Add(edit);
                form.Show();
                Assert.Equal(AutoCompleteSource.FileSystem, edit.TextBox.AutoCompleteSource);
                // Url maps to AllUrl; both flags together map to AllSystemSources.
                edit.ShellAutoCompletionMode = PathEdit.ShellAutoComplete.Url;
                Assert.Equal(AutoCompleteSource.AllUrl, edit.TextBox.AutoCompleteSource);
                edit.ShellAutoCompletionMode = PathEdit.ShellAutoComplete.FileSystem | PathEdit.ShellAutoComplete.Url;
                Assert.Equal(AutoCompleteSource.AllSystemSources, edit.TextBox.AutoCompleteSource);
                edit.ShellAutoCompletionMode = PathEdit.ShellAutoComplete.Disabled;
                // Disabled turns the mode off instead of changing the source.
                Assert.Equal(AutoCompleteMode.None, edit.TextBox.AutoCompleteMode);
            }
        }

        [Fact]
        public void ButtonFitsItsCaptionAndTheBoxTakesTheRest()
        {
            using (var edit = new PathEdit())
            {
                int narrow = edit.Button.Width;
                // The button is wider than its default "..." caption's measured text.
                Assert.True(narrow > TextRenderer.MeasureText("...", edit.Button.Font).Width);
                edit.Button.Text = "Browse...";
                edit.Width = 300;
                Assert.True(edit.Button.Width > narrow);
                // The box takes what the button leaves: with a 300-pixel control and an 80-pixel
                // button, the box is 220 wide and the button starts at 220.
                Assert.Equal(300 - edit.Button.Width, edit.TextBox.Width);
                Assert.Equal(edit.TextBox.Width, edit.Button.Left);
            }
        }
    }
}
