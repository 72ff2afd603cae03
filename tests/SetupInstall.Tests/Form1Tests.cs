using System.Windows.Forms;
using Xunit;

namespace SetupInstall.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void InstallEndsTheDialogAfterProgramsShowHideShowDialog()
        {
            Form1 form1 = new Form1();
            // Mirrors Program's sequence: the button is disabled, the form shown and hidden, then
            // re-enabled before ShowDialog must still end with OK.
            form1.button1.Enabled = false;
            form1.Show();
            form1.Hide();
            form1.button1.Enabled = true;
            // The tick runs inside ShowDialog's message loop, once the dialog is up.
            Timer timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                // A disabled form can't be clicked, nor closed under Mono: end it so that the test fails instead of hanging
                if (form1.Enabled)
                {
                    form1.button1.PerformClick();
                }
                else
                {
                    form1.DialogResult = DialogResult.Abort;
                }
            };
            timer.Start();

            Assert.Equal(DialogResult.OK, form1.ShowDialog());
            form1.Dispose();
        }
    }
}
