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
            // Under Mono the form comes back disabled from Program's Show, Hide and ShowDialog: keep it usable while visible
            if (Visible) Enabled = true;
        }
    }
}
