/*
 * Checks that SetCursor sets Cursor.Current only for the length of a using block, with the wait
 * cursor when none is given, and then puts back the cursor that was current before.
 */
using System.Windows.Forms;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Shell.Tests
{
    public class SetCursorTests
    {
        [Fact]
        public void SetsTheCursorAndPutsTheOldOneBack()
        {
            // Starting from a known cursor lets the later asserts tell a restored cursor from a
            // leftover one.
            Cursor.Current = Cursors.Default;
            using (new SetCursor())
                Assert.Same(Cursors.WaitCursor, Cursor.Current);
            Assert.Same(Cursors.Default, Cursor.Current);
            using (new SetCursor(Cursors.Hand))
                Assert.Same(Cursors.Hand, Cursor.Current);
            Assert.Same(Cursors.Default, Cursor.Current);
        }
    }
}
