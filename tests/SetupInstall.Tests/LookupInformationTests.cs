/*
 * Checks what the detection pass reports for seeded installations: the setup bitness, the version
 * and choice lines, the permissions message and the add-in folder list. Every test goes through
 * Detect, so its assertions see the combined result of the whole check sequence on a fresh object.
 * Fake executables differ only in their machine field. A test with nothing seeded covers the case
 * where no installation is found.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace SetupInstall.Tests
{
    public class LookupInformationTests : TestSeed
    {
        /// <summary>
        /// Several tests seed a Path value here, written as the folder plus a trailing slash.
        /// </summary>
        private const string InstallRoot16 = @"SOFTWARE\Microsoft\Office\16.0\Excel\InstallRoot";

        // The calls of Program.Main's first dialog, in its order
        private static LookupInformation Detect()
        {
            LookupInformation lookupinformation = new LookupInformation();
            lookupinformation.InitializeAllData();
            lookupinformation.CheckSystemInfo();
            lookupinformation.CheckOfficeInfo();
            lookupinformation.CheckAddinInfo();
            lookupinformation.CheckAccessRights();
            lookupinformation.TargetInstall();
            return lookupinformation;
        }

        /// <summary>
        /// Each case pairs a machine value written into the fake executable with the setup bitness
        /// expected back.
        /// </summary>
        [Theory]
        [InlineData((ushort)0x8664, 64)]
        [InlineData((ushort)0x014C, 32)]
        public void RegisteredExcelChoosesTheSetupOfItsBitness(ushort machine, int expectedSetup)
        {
            string folder = Folder("Office16");
            WriteExcel(folder, machine);
            SetValue(Registry.LocalMachine, InstallRoot16, "Path", folder + "/");

            LookupInformation lookupinformation = Detect();

            Assert.Equal(expectedSetup, lookupinformation.int_setup3264);
            Assert.Contains("'1' Excel®", lookupinformation.strdlg_Text1_version);
        }

        [Fact]
        public void LeftoverKeyOfAnUninstalledNewerOfficeKeepsTheOlderExcelsBitness()
        {
            // Only the 15.0 folder gets an executable; the 16.0 key points at an empty folder.
            string folder = Folder("Office15");
            WriteExcel(folder, 0x8664);
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Office\15.0\Excel\InstallRoot", "Path", folder + "/");
            SetValue(Registry.LocalMachine, InstallRoot16, "Path", Folder("Office16") + "/");

            LookupInformation lookupinformation = Detect();

            // Both the bitness and the '2013' version come from the 15.0 install, so a key whose
            // folder has no executable is expected to be passed over.
            Assert.Equal(64, lookupinformation.int_setup3264);
            Assert.EndsWith("'1' Excel®: '2013'.", lookupinformation.strdlg_Text1_version);
        }

        [Fact]
        public void NoExcelStillReachesTheDialogWithAPermissionsMessage()
        {
            // Nothing is seeded, yet the dialog strings must still be filled: a count of zero and
            // a null marker in the choice line.
            LookupInformation lookupinformation = Detect();

            Assert.True(lookupinformation.bl_displaymessage);
            Assert.NotEmpty(lookupinformation.str_PermissionsMessage);
            Assert.Contains("'0' Excel®", lookupinformation.strdlg_Text1_version);
            Assert.Contains("'- null -'", lookupinformation.strdlg_Text2_choice);
        }

        [Theory]
        [InlineData(null, "'2016'")]
        [InlineData("o365proplusretail", "'o365'")]
        [InlineData("standard2019volume", "'2019'")]
        public void Office16EditionFollowsTheLicensingNextValues(string licensingValueName, string expectedEdition)
        {
            string folder = Folder("Office16");
            WriteExcel(folder, 0x8664);
            SetValue(Registry.LocalMachine, InstallRoot16, "Path", folder + "/");
            // With no LicensingNext value the 16.0 install reads as '2016'. With one, its name
            // decides the edition: standard2019volume gives '2019'. The data is "2" in each case.
            if (licensingValueName != null)
            {
                SetValue(Registry.CurrentUser, @"SOFTWARE\Microsoft\Office\16.0\Common\Licensing\LicensingNext", licensingValueName, "2");
            }

            LookupInformation lookupinformation = Detect();

            Assert.EndsWith(": " + expectedEdition + ".", lookupinformation.strdlg_Text1_version);
        }

        [Fact]
        public void AppPathsFallbackFindsTheVersionFromTheOfficeFolder()
        {
            string folder = Folder("Office15");
            WriteExcel(folder, 0x014C);
            // The parent folder is joined with backslashes, so the string carries the Office15
            // folder name the version is expected to come from. The location shown is this string
            // with the library subfolder appended.
            string excelPath = Path.GetDirectoryName(folder) + @"\Office15\";
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\excel.exe", "Path", excelPath);

            LookupInformation lookupinformation = Detect();

            Assert.EndsWith(": '2013'.", lookupinformation.strdlg_Text1_version);
            Assert.Equal(excelPath + @"Library\QuaraniaWB", lookupinformation.strdlg_Text3_location);
        }

        [Fact]
        public void AppPathsOutsideAnOfficeFolderIsShownAsNotSupported()
        {
            // The folder name carries no Office version, so the executable is counted but its
            // version reads as not supported.
            string folder = Folder("Excel");
            WriteExcel(folder, 0x014C);
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\excel.exe", "Path", folder + "/");

            LookupInformation lookupinformation = Detect();

            Assert.EndsWith("'1' Excel®: - not supported/too old -.", lookupinformation.strdlg_Text1_version);
        }

        [Fact]
        public void AddinFoldersComeFromOptionsAndLoadTimesOnceEach()
        {
            const string Excel16 = @"SOFTWARE\Microsoft\Office\16.0\Excel";
            SetValue(Registry.CurrentUser, Excel16 + @"\Options", "OPEN", "\"/addins/Library/QuaraniaWB\\WBA.XLAM\"");
            SetValue(Registry.CurrentUser, Excel16 + @"\AddInLoadTimes", "/other/QuaraniaWB\\wba.xlam", new byte[] { 0 });
            SetValue(Registry.CurrentUser, Excel16 + @"\AddInLoadTimes", "/ADDINS/Library/QuaraniaWB\\wba.xlam", new byte[] { 0 });

            LookupInformation lookupinformation = Detect();

            // The Options folder comes first in its own spelling, followed by the /other folder.
            // The upper-case load-time name matches the Options folder without regard to case and
            // adds nothing.
            Assert.Equal(new List<string> { "/addins/Library/QuaraniaWB", "/other/QuaraniaWB" }, lookupinformation.lst_FolderQuaraniaWB_Information);
        }
    }
}
