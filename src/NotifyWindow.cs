using System;
using System.Windows.Forms;

namespace Cysaren.Shell
{
    /// <summary>
    /// The hidden window that receives the shell's change notifications for a ShellChangeNotifier.
    /// </summary>
    internal class NotifyWindow : NativeWindow, IDisposable
    {
        private readonly ShellChangeNotifier m_Owner;

        public NotifyWindow(ShellChangeNotifier p_Owner)
        {
            m_Owner = p_Owner;
            // Mono needs a caption for the window
            CreateHandle(new CreateParams { Caption = "ShellChangeNotifier" });
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == ShellChangeNotifier.CallbackMessage)
                m_Owner.ProcessMessage(ref m);
            else
                base.WndProc(ref m);
        }

        public void Dispose()
        {
            // the window is no control's: release it before it is destroyed
            IntPtr window = Handle;
            ReleaseHandle();
            Interop.NativeMethods.DestroyWindow(window);
        }
    }
}
