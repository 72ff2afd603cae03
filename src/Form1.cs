using System;
using System.Windows.Forms;

namespace SetupInstall
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_VisibleChanged(object sender, EventArgs e)
        {
            // Program shows, hides and then shows the form as a dialog: keep it usable each time it appears
            if (Visible) Enabled = true;
        }
    }
}
