/*
 * Installs the add-in by running itself elevated and driving a single form through two phases. If
 * the process is not elevated, it relaunches the entry assembly with the "runas" verb and the same
 * arguments, and the unelevated copy then returns. Once elevated, Form1 first serves as a progress
 * window while LookupInformation, LookupProcesses and LookupComponents gather data. It is then
 * shown modally for the user's choice. On OK, it runs process detection and registry and folder
 * removal, then launches the 32-bit or 64-bit setup.exe picked from
 * lookupinformation.int_setup3264.
 */
namespace SetupInstall
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Security.Principal;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;

    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // int_ShowOldVersions takes the parsed first argument. dialogResult starts as Yes so
            // the install branch below can run when no confirmation prompt is shown.
            int int_ShowOldVersions = 0;
            bool RemoveOldVersions = false;
            DialogResult dialogResult = DialogResult.Yes;

            // Only the elevated process does any work; the unelevated one just starts the elevated
            // copy and falls out of Main.
            if (!VerifyRunAsAdministrator())
            {
                ProcessStartInfo ProcessInfo = new ProcessStartInfo();
                ProcessInfo.UseShellExecute = true;
                ProcessInfo.WorkingDirectory = Environment.CurrentDirectory;
                // CodeBase gives the entry assembly's location as a URI, which shell execution
                // accepts as the file to launch.
                ProcessInfo.FileName = Assembly.GetEntryAssembly().CodeBase;
                // Arguments are joined with one trailing space each and trimmed below, so
                // {"1","x"} becomes "1 x " and then "1 x".
                foreach (string strTemp in args)
                {
                    ProcessInfo.Arguments += String.Format("{0} ", strTemp);
                }
                ProcessInfo.Arguments = ProcessInfo.Arguments.TrimEnd();

                // The following properties run the new process as administrator 
                ProcessInfo.Verb = "runas";

                // Start the new process 
                try
                {
                    Process.Start(ProcessInfo);
                }
                catch (Exception)
                {
                    // The user did not allow the application to run as administrator 
                }
            }
            else
            {
                // Only a first argument that parses to exactly 1 sets the flag; a missing,
                // non-numeric or other numeric argument leaves it false.
                if (args.Length > 0)
                {
                    if (Int32.TryParse(args[0], out int_ShowOldVersions))
                    {
                        if (int_ShowOldVersions == 1)
                        {
                            RemoveOldVersions = true;
                        }
                        else
                        {
                            RemoveOldVersions = false;
                        }
                    }
                    else
                    {
                        RemoveOldVersions = false;
                    }
                }
                else
                {
                    RemoveOldVersions = false;
                }

                RemoveOldVersions = true;

                // Configured and started only if the install branch is reached; it is closed right
                // after starting.
                Process processFindSetup = new Process();

                // Ready to run the Windows Application    
                //---------------------------------------
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // The same form instance is used first as a non-modal progress display, then as
                // the modal choice dialog, then as progress again.
                Form1 form1 = new Form1();

                // Initialize dialog variables
                //-----------------------------
                LookupInformation lookupinformation = new LookupInformation();
                LookupProcesses lookupprocesses = new LookupProcesses();
                LookupComponents lookupcomponents = new LookupComponents();

                // Dialog 1: System Informations
                //------------------------------
                lookupinformation.InitializeAllData();
                // Buttons stay disabled while the checks run, so no choice can be made before the
                // labels are filled.
                form1.button1.Enabled = false;
                form1.button2.Enabled = false;
                form1.progressBar1.Value = 1;
                form1.progressBar1.Maximum = 7;
                form1.Show();
                form1.progressBar1.PerformStep();
                // Main runs no message loop before ShowDialog, so explicit Refresh calls are what
                // repaint the form while the UI thread is busy with the checks.
                form1.Refresh();

                // The checks feed the dialog strings read below, so these calls must finish before
                // the labels are assigned.
                lookupinformation.CheckSystemInfo();
                form1.progressBar1.PerformStep();
                Thread.Sleep(10);

                lookupinformation.CheckOfficeInfo();
                form1.progressBar1.PerformStep();
                Thread.Sleep(10);

                lookupinformation.CheckAddinInfo();
                form1.progressBar1.PerformStep();
                Thread.Sleep(10);

                lookupinformation.CheckAccessRights();
                form1.progressBar1.PerformStep();
                Thread.Sleep(10);

                lookupinformation.TargetInstall();
                form1.progressBar1.PerformStep();
                Thread.Sleep(10);

                form1.label1.Text = lookupinformation.strdlg_Text1_version;
                form1.label2.Text = lookupinformation.strdlg_Text2_choice;
                form1.label3.Text = lookupinformation.strdlg_Text3_location;
                form1.label4.Text = lookupinformation.strdlg_Text4_permissions;
                form1.label5.Text = lookupinformation.strdlg_Text5_advice;

                // Dialog 5: Detect Processes
                //---------------------------
                lookupprocesses.InitializeAllData();
                form1.progressBar1.PerformStep();
                Thread.Sleep(10);

                // Dialog 6: Detect Components
                //----------------------------
                lookupcomponents.InitializeAllData();
                form1.progressBar1.PerformStep();
                Thread.Sleep(10);

                form1.Refresh();
                Thread.Sleep(10);
                // The form must be hidden first because ShowDialog throws on a form that is
                // already visible.
                form1.Hide();

                form1.button1.Enabled = true;
                form1.button2.Enabled = true;
                // The bar is reset for the second phase, which has its own range and sequence of
                // steps.
                form1.progressBar1.Value = 0;
                form1.progressBar1.Maximum = 8;

                form1.ShowDialog();
                // Any result other than OK skips every removal and install step and goes straight
                // to closing the form.
                if (form1.DialogResult == DialogResult.OK)
                {
                    // ShowDialog leaves the form hidden when it returns, so it is shown again to
                    // display install progress.
                    form1.Show();
                    form1.progressBar1.PerformStep();
                    form1.Refresh();

                    // The flag and message text both come from the earlier access-rights and
                    // target checks on lookupinformation.
                    if (lookupinformation.bl_displaymessage)
                    {
                        MessageBox.Show(lookupinformation.str_PermissionsMessage, "QUARANIA Systems Inc - What'sBest!® - Installation", MessageBoxButtons.OK);
                    }

                    lookupprocesses.DetectInstallShieldProcess();
                    form1.progressBar1.PerformStep();
                    Thread.Sleep(10);

                    lookupprocesses.DetectWhatsBestProcess();
                    form1.progressBar1.PerformStep();
                    Thread.Sleep(10);

                    lookupprocesses.DetectExcelProcess();
                    form1.progressBar1.PerformStep();
                    Thread.Sleep(10);

                    // Remaining Folders
                    //-----------------------
                    lookupcomponents.DetectAddinRegistryKeys(RemoveOldVersions);
                    form1.progressBar1.PerformStep();
                    Thread.Sleep(10);

                    // The first DetectAddinDirectoriesFiles call runs with false, and its
                    // ItemsFoundDirectory result decides whether to ask the user. The flag is
                    // reset beforehand so it reflects only this call.
                    RemoveOldVersions = false;
                    lookupcomponents.ItemsFoundDirectory = false;
                    // The folder list gathered by lookupinformation is handed over here, so the
                    // directory scans work on the same folders.
                    lookupcomponents.lst_FolderQuaraniaWB_Components = lookupinformation.lst_FolderQuaraniaWB_Information;

                    lookupcomponents.DetectAddinDirectoriesFiles(RemoveOldVersions);
                    if (lookupcomponents.ItemsFoundDirectory)
                    {
                        // str_Display_Folders, filled by the preceding scan, lists the folders
                        // found. No exits the install path without removing anything.
                        dialogResult = MessageBox.Show("Existing version or files found in the What'sBest! folders.\n" +
                                                            "\n- Click 'Yes' to remove default files, except the license file,\n  then install.\n- Click 'No' to exit and manually remove." +
                                                            "\n\nFolders:\n\n" + lookupcomponents.str_Display_Folders,
                                                            "QUARANIA Systems Inc - What'sBest!® - Installation",
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Question);
                    }
                    // When nothing was found, no prompt was shown and dialogResult is still Yes.
                    // Either way, removal proceeds only after a Yes or when nothing was found.
                    if ((dialogResult == DialogResult.Yes) || (!lookupcomponents.ItemsFoundDirectory))
                    {
                        // The second scan repeats the directory pass with true, after the user has
                        // agreed or nothing was found.
                        RemoveOldVersions = true;
                        lookupcomponents.DetectAddinDirectoriesFiles(RemoveOldVersions);
                        form1.progressBar1.PerformStep();
                        Thread.Sleep(10);

                        // Remove Registries
                        //--------------------
                        lookupcomponents.DetectInstallationRegistryKeys(RemoveOldVersions);
                        form1.progressBar1.PerformStep();
                        Thread.Sleep(10);

                        // Remove Folders
                        //-----------------------
                        lookupcomponents.DetectInstallationDirectoriesFiles(RemoveOldVersions);
                        form1.progressBar1.PerformStep();
                        Thread.Sleep(10);

                        // Install 32 or 64 bits Excel
                        //----------------------------
                        if (lookupinformation.int_setup3264 == 32)
                        {
                            lookupinformation.str_setup3264pathfile = @"Excel32bit\setup.exe";
                        }
                        else if (lookupinformation.int_setup3264 == 64)
                        {
                            lookupinformation.str_setup3264pathfile = @"Excel64bit\setup.exe";
                        }
                        else
                        {
                            // With an empty file name, Start throws, so the catch below reports
                            // the failure and tells the user to run setup.exe by hand.
                            lookupinformation.str_setup3264pathfile = "";
                            lookupinformation.int_setup3264 = 0;
                        }

                        try
                        {
                            // The relative path is resolved against the working directory the
                            // program was started in, and "runas" asks for elevation for the setup
                            // process.
                            processFindSetup.StartInfo.FileName = lookupinformation.str_setup3264pathfile;
                            processFindSetup.StartInfo.Verb = "runas";
                            processFindSetup.Start();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("The 'setup.exe' file couldn't be run.\n" +
                                                ex.Message + ".\nRun the 'setup.exe' file from the \\Excel32bit or \\Excel64bit folder.",
                                            "QUARANIA Systems Inc - What'sBest!® - Installation",
                                            MessageBoxButtons.OK);
                        }
                        if (processFindSetup != null)
                        {
                            // Close releases the Process component's resources; it neither waits
                            // for nor stops the setup program it launched.
                            processFindSetup.Close();
                        }
                    }
                    else
                    {
                        // exit
                    }
                    // This final step runs whether the install branch was taken or the user
                    // declined removal.
                    form1.progressBar1.PerformStep();
                    Thread.Sleep(10);
                }
                // Main ends after this, without waiting for the launched setup to finish.
                form1.Close();
                form1.Dispose();
            }
        }

        /// <summary>
        /// Checks whether the current Windows token is in the built-in Administrators role; under
        /// UAC an unelevated administrator's filtered token fails this test, so it effectively
        /// tests for elevation.
        /// </summary>
        private static bool VerifyRunAsAdministrator()
        {
            WindowsIdentity identify = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identify);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
