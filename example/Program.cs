using System;
using System.Windows.Forms;
using Cysaren.Shell;

namespace Cysaren.Shell.Example
{
    // A form that uses the library's controls as a program would.
    internal class ExampleForm : Form
    {
        private readonly PathEdit m_PathEdit = new PathEdit();
        private readonly Label m_ValidLabel = new Label();

        public ExampleForm()
        {
            Text = "Cysaren.Shell example";
            Width = 900;
            Height = 650;

            m_PathEdit.FolderMode = true;
            m_PathEdit.SetBounds(8, 8, 500, 21);
            m_PathEdit.Change += (s, e) => ShowFolder();
            m_ValidLabel.SetBounds(520, 10, 200, 20);
            Controls.Add(m_PathEdit);
            Controls.Add(m_ValidLabel);

            m_PathEdit.Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        private void ShowFolder()
        {
            m_ValidLabel.Text = m_PathEdit.IsValidPath ? "valid folder" : "no folder";
        }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
