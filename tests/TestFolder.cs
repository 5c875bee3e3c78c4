using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

// The controls share one X connection: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Cysaren.Shell.Tests
{
    // Posts to the thread that creates it, through its message loop, as a WinForms program's context does
    // (Mono's WindowsFormsSynchronizationContext posts to the first thread that used it).
    internal class ThreadContext : SynchronizationContext
    {
        private readonly Control m_Control = new Control();

        public ThreadContext()
        {
            m_Control.CreateControl();
        }

        public override void Post(SendOrPostCallback p_Callback, object p_State)
        {
            m_Control.BeginInvoke(p_Callback, p_State);
        }
    }

    // Makes empty folders for the tests and pumps the message loop.
    internal static class TestFolder
    {
        public static string Create()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cysaren-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        private static extern int rename(string p_Old, string p_New);

        // Renames as a file manager does (Mono's File.Move links the new name and unlinks the old one).
        public static void Rename(string p_Old, string p_New)
        {
            if (rename(p_Old, p_New) != 0)
                throw new IOException("rename failed");
        }

        // Clicks p_Control at the client point with the mouse button (1 left, 3 right), as a user does.
        public static void Click(Control p_Control, int p_X, int p_Y, int p_Button)
        {
            var point = p_Control.PointToScreen(new System.Drawing.Point(p_X, p_Y));
            System.Diagnostics.Process.Start("xdotool", "mousemove " + point.X + " " + point.Y + " click " + p_Button).WaitForExit();
            PumpUntil(() => false, 300);
        }

        // Pumps the message loop until the condition holds or the time runs out.
        public static bool PumpUntil(Func<bool> p_Condition, int p_Milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(p_Milliseconds);
            while (!p_Condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }
    }
}
