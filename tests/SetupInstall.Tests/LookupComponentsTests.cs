/*
 * Exercises the cleanup side of the installer against registry keys and temp folders seeded
 * through TestSeed. Each Detect method takes a flag: with false the assertions require findings to
 * be reported and nothing removed, and with true the seeded keys, files or folders must be gone.
 * Seeding always comes before InitializeAllData. The add-in test also passes the folder list found
 * by the information lookup to the component lookup before detecting.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace SetupInstall.Tests
{
    public class LookupComponentsTests : TestSeed
    {
        /// <summary>
        /// Root of the per-user keys. The first test seeds three subkeys under it and expects the
        /// true pass to delete the root itself, not only those subkeys.
        /// </summary>
        private const string Quarania = @"SOFTWARE\QUARANIA Systems, Inc.";

        [Fact]
        public void AddinRegistryKeysAreRemovedOnlyWhenAsked()
        {
            SetValue(Registry.CurrentUser, Quarania + @"\CheckUpdate", "WhatsBestCheckUpdate", "1");
            SetValue(Registry.CurrentUser, Quarania + @"\Language", "WhatsBestLanguage", "English");
            SetValue(Registry.CurrentUser, Quarania + @"\Registration", "Name", "User");
            LookupComponents lookupcomponents = new LookupComponents();
            lookupcomponents.InitializeAllData();

            lookupcomponents.DetectAddinRegistryKeys(false);
            Assert.True(KeyExists(Registry.CurrentUser, Quarania + @"\CheckUpdate"));
            Assert.True(KeyExists(Registry.CurrentUser, Quarania + @"\Language"));
            Assert.True(KeyExists(Registry.CurrentUser, Quarania + @"\Registration"));

            // The root is expected gone. If TestSeed recorded this path, its later delete passes
            // false for throwOnMissingSubKey, so the key being removed already does not make
            // Dispose throw.
            lookupcomponents.DetectAddinRegistryKeys(true);
            Assert.False(KeyExists(Registry.CurrentUser, Quarania));
        }

        [Fact]
        public void OldAddinFilesAreShownThenRemovedKeepingLicences()
        {
            string keptFolder = Folder("Kept");
            // Two licence files sit beside the add-in file. The dry run must keep all three, and
            // the true pass must keep only user.lic, whose serial lacks the DEMO prefix.
            File.WriteAllText(Path.Combine(keptFolder, "demo.lic"), "<key>\n<serial>DEMO-1234</serial>\n");
            File.WriteAllText(Path.Combine(keptFolder, "user.lic"), "<serial>WB-1234</serial>\n");
            File.WriteAllText(Path.Combine(keptFolder, "WBA.XLAM"), "addin");
            // This folder holds only the add-in file, so removing that file is expected to remove
            // the folder as well.
            string emptiedFolder = Folder("Emptied");
            File.WriteAllText(Path.Combine(emptiedFolder, "WBA.XLAM"), "addin");
            // OPEN is quoted and OPEN1 is not; both spellings must lead to their folder.
            SetValue(Registry.CurrentUser, @"SOFTWARE\Microsoft\Office\16.0\Excel\Options", "OPEN", "\"" + keptFolder + "\\WBA.XLAM\"");
            SetValue(Registry.CurrentUser, @"SOFTWARE\Microsoft\Office\16.0\Excel\Options", "OPEN1", emptiedFolder + "\\WBA.XLAM");

            // Program.Main's order: the add-in folders found by LookupInformation are handed to LookupComponents
            LookupInformation lookupinformation = new LookupInformation();
            lookupinformation.InitializeAllData();
            lookupinformation.CheckAddinInfo();
            LookupComponents lookupcomponents = new LookupComponents();
            lookupcomponents.InitializeAllData();
            // Reset so that the assertion after the false pass shows that the call itself set the
            // flag.
            lookupcomponents.ItemsFoundDirectory = false;
            lookupcomponents.lst_FolderQuaraniaWB_Components = lookupinformation.lst_FolderQuaraniaWB_Information;

            lookupcomponents.DetectAddinDirectoriesFiles(false);
            Assert.True(lookupcomponents.ItemsFoundDirectory);
            // Each folder in the display text is followed by a newline.
            Assert.Contains(keptFolder + "\n", lookupcomponents.str_Display_Folders);
            Assert.Equal(3, Directory.GetFiles(keptFolder).Length);

            lookupcomponents.DetectAddinDirectoriesFiles(true);
            Assert.Equal(new[] { Path.Combine(keptFolder, "user.lic") }, Directory.GetFiles(keptFolder));
            Assert.False(Directory.Exists(emptiedFolder));
        }

        [Fact]
        public void InstallationKeysAndProductIconFoldersAreRemoved()
        {
            // The product codes differ with the operating system's bitness, and the test seeds the
            // pair chosen for the machine it runs on.
            string windowsCode = Environment.Is64BitOperatingSystem ? "6B15EA4F6F186EF4EBFD44A9E4A6F5F3" : "34F1A1BE25441C049BF703345E07EE2F";
            string installShieldCode = Environment.Is64BitOperatingSystem ? "{F4AE51B6-81F6-4FE6-BEDF-449A4E6A5F3F}" : "{EB1A1F43-4452-40C1-B97F-3043E570EEF2}";
            // Each folder is named after the code, holds an icon file, and is pointed at by a
            // ProductIcon value seeded below.
            string classesFolder = Folder(Path.Combine("Classes", installShieldCode));
            string localFolder = Folder(Path.Combine("Local", installShieldCode));
            File.WriteAllText(Path.Combine(classesFolder, "ARPPRODUCTICON.exe"), "icon");
            File.WriteAllText(Path.Combine(localFolder, "ARPPRODUCTICON.exe"), "icon");
            string classesProduct = @"Installer\Products\" + windowsCode;
            string localProduct = @"SOFTWARE\Classes\Installer\Products\" + windowsCode;
            string uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + installShieldCode;
            SetValue(Registry.ClassesRoot, classesProduct, "ProductIcon", classesFolder + @"\ARPPRODUCTICON.exe");
            SetValue(Registry.LocalMachine, localProduct, "ProductIcon", localFolder + @"\ARPPRODUCTICON.exe");
            SetValue(Registry.LocalMachine, uninstall, "DisplayName", "What'sBest!");
            LookupComponents lookupcomponents = new LookupComponents();
            lookupcomponents.InitializeAllData();

            // Keys are removed before directories, and both icon folders are still expected gone
            // after the second call, so this order must keep working.
            lookupcomponents.DetectInstallationRegistryKeys(true);
            lookupcomponents.DetectInstallationDirectoriesFiles(true);

            Assert.False(KeyExists(Registry.ClassesRoot, classesProduct));
            Assert.False(KeyExists(Registry.LocalMachine, localProduct));
            Assert.False(KeyExists(Registry.LocalMachine, uninstall));
            Assert.False(Directory.Exists(classesFolder));
            Assert.False(Directory.Exists(localFolder));
        }
    }
}
