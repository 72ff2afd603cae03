/*
 * Finds the registry entries, folders and files that belong to an add-in and its Windows Installer
 * registration, and deletes them when asked. InitializeAllData must run first: it resets every
 * field, creates the folder list and builds the known-file table. The caller then fills the public
 * folder list and calls the Detect methods. Each Detect method takes RemoveItem, where false only
 * counts and flags and true also deletes. Results land in fields rather than return values.
 * DetectInstallationRegistryKeys sets the product codes and folder paths that
 * DetectInstallationDirectoriesFiles reads, so it has to run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SetupInstall
{
    /// <summary>
    /// Keeps all state in fields across calls. Only ItemsFoundDirectory, the folder list, the
    /// current folder path and the display text are public, so the caller reads results from those
    /// after the Detect methods run.
    /// </summary>
    class LookupComponents // this section looks at the registry key values
    {
        #region registry keys values

        // directories
        public bool   ItemsFoundDirectory;

        // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.]
        int int_QUARANIASystemsIncKeyFound;
        // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.\CheckUpdate]
        int int_CheckUpdateKeyFound;
        // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.\Language]
        int int_LanguageKeyFound;
        // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.\Registration]
        int int_RegistrationKeyFound;

        /// <summary>
        /// Counts value names in the update subkey that contain the update name as a substring. It
        /// keeps adding across calls until InitializeAllData resets it.
        /// </summary>
        int int_WhatsBestCheckUpdateValueNameFound;
        int int_WhatsBestLanguageValueNameFound;
        /// <summary>
        /// Counts every value seen in the registration subkey. DetectInstallationRegistryKeys also
        /// adds every value under both Installer product keys, so this is a combined total.
        /// </summary>
        int int_AnyRegistrationValueNameFound;

        // Addin Addin files
        public string str_directoryQuaraniaWB;
        /// <summary>
        /// Folders to scan, filled by the caller. InitializeAllData replaces this with a new empty
        /// list, so folders must be added after that call.
        /// </summary>
        public List<string> lst_FolderQuaraniaWB_Components;
        /// <summary>
        /// Set to 1 when any listed folder exists; it is a flag, not a count.
        /// </summary>
        int    int_directoryQuaraniaWBFound;
        /// <summary>
        /// Total of top-level files seen across all listed folders, license files included.
        /// </summary>
        int    int_fileQuaraniaWBFound;

        /// <summary>
        /// Known component file names. They are matched by case-insensitive substring, so one entry
        /// can match a longer file name.
        /// </summary>
        string[] strarr_AddinFiles_32_64_bit;

        // WB
        string str_directoryWB;
        /// <summary>
        /// Set to 1 when C:\WB exists.
        /// </summary>
        int    int_directoryWBFound;
        /// <summary>
        /// Count of top-level files found in C:\WB.
        /// </summary>
        int    int_fileWBFound;

        // with line feeds
        public string str_Display_Folders;

        /// <summary>
        /// Subkey name under Installer\Products. DetectInstallationRegistryKeys chooses it by OS
        /// bitness.
        /// </summary>
        string str_KeyWindowsProductCode;
        /// <summary>
        /// Braced code that is searched for in value data and used as the Uninstall subkey and
        /// program-files folder name. It stays empty until DetectInstallationRegistryKeys runs.
        /// </summary>
        string str_KeyInstallShieldProductCode;

        /// <summary>
        /// Number of values under the ClassesRoot product key whose data contains the braced code.
        /// The matching data is kept in the next field, and the last match wins.
        /// </summary>
        int    int_KeyClassesWindowsProductCodeFound;
        string str_KeyClassesInstallShieldProductCodeFolder;

        /// <summary>
        /// Same count as above, but for the LocalMachine copy of the product key; its matching data
        /// goes in the next field.
        /// </summary>
        int    int_KeyLocalWindowsProductCodeFound;
        string str_KeyLocalInstallShieldProductCodeFolder;

        /// <summary>
        /// Counts how often the ClassesRoot-derived folder existed; the next field counts its
        /// files. Neither is reset outside InitializeAllData.
        /// </summary>
        int    int_KeyClassesInstallShieldProductCodeFound;
        int    int_KeyClassesInstallShieldProductCodeFileFound;

        /// <summary>
        /// Reset at the start of both installation methods. It ends up holding whichever method ran
        /// last.
        /// </summary>
        int    int_KeyLocalInstallShieldProductCodeFound;
        int    int_KeyLocalInstallShieldProductCodeFileFound;

        /// <summary>
        /// Holds the last program-files folder path that was checked.
        /// </summary>
        string str_KeyInstallShieldProductCodeFolder;

        /// <summary>
        /// Existence and file counts for the two program-files folders, summed together.
        /// </summary>
        int    int_KeyInstallShieldProductCodeFolderFound;
        int    int_KeyInstallShieldProductCodeFolderFileFound;

        #endregion
        #region function to initiallize all data
        /// <summary>
        /// Sets every counter, flag and path back to zero or empty, and rebuilds the folder list
        /// and the file table. The Detect methods leave most of their counters unreset, so calling
        /// this between runs keeps counts from piling up.
        /// </summary>
        public void InitializeAllData()
        {
            // this section looks at the registry key values

            // directories
            ItemsFoundDirectory = false;

            // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.]
            int_QUARANIASystemsIncKeyFound = 0;
            // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.\CheckUpdate]
            int_CheckUpdateKeyFound = 0;
            // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.\Language]
            int_LanguageKeyFound = 0;
            // [HKEY_CURRENT_USER\SOFTWARE\QUARANIA Systems, Inc.\Registration]
            int_RegistrationKeyFound = 0;

            int_WhatsBestCheckUpdateValueNameFound = 0;
            int_WhatsBestLanguageValueNameFound = 0;
            int_AnyRegistrationValueNameFound = 0;

            // Addin Addin files
            str_directoryQuaraniaWB = String.Empty;
            // A fresh list drops any folders added earlier.
            lst_FolderQuaraniaWB_Components = new List<string>();
            int_directoryQuaraniaWBFound = 0;
            int_fileQuaraniaWBFound = 0;

            // WB
            str_directoryWB = String.Empty;
            int_directoryWBFound = 0;
            int_fileWBFound = 0;

            // with line feeds
            str_Display_Folders = String.Empty;

            str_KeyWindowsProductCode = String.Empty;
            str_KeyInstallShieldProductCode = String.Empty;

            int_KeyClassesWindowsProductCodeFound = 0;
            str_KeyClassesInstallShieldProductCodeFolder = String.Empty;

            int_KeyLocalWindowsProductCodeFound = 0;
            str_KeyLocalInstallShieldProductCodeFolder = String.Empty;

            int_KeyClassesInstallShieldProductCodeFound = 0;
            int_KeyClassesInstallShieldProductCodeFileFound = 0;

            int_KeyLocalInstallShieldProductCodeFound = 0;
            int_KeyLocalInstallShieldProductCodeFileFound = 0;

            str_KeyInstallShieldProductCodeFolder = String.Empty;

            int_KeyInstallShieldProductCodeFolderFound = 0;
            int_KeyInstallShieldProductCodeFolderFileFound = 0;

            // DetectAddinDirectoriesFiles lowercases both sides before comparing, so the mixed
            // case here has no effect on matching.
            strarr_AddinFiles_32_64_bit = new string[] {	"CILKRTS20.DLL",
						                                    "CONOPT3.DLL",
						                                    "CONOPT4.DLL",
						                                    "conopt464.dll",
						                                    "libifcoremd.dll",
						                                    "LIBIOMP5MD.DLL",
						                                    "liblindoosi.dll",
						                                    "libmmd.dll",
						                                    "QUARANIA13_0.DLL",
						                                    "Quarania64_13_0.dll",
						                                    "LINDOCU_18.DLL",
						                                    "QuaraniaCU_18x64.dll",
						                                    "LINDOPR10.DLL",
						                                    "QuaraniaPR64_10.dll",
						                                    "LINDOWBEF.DLL",
						                                    "QuaraniaWBEFx64.dll",
						                                    "LINDOWBHELP.CHM",
						                                    "LINDOWBIL.DLL",
						                                    "QuaraniaWBILx64.dll",
						                                    "MOSEK9_2.DLL",
						                                    "mosek64_9_2.dll",
						                                    "msvcr120.dll",
							                                "mxst32.lib",
							                                "mxst64_vc80.lib",
					                                        "README.WRI",
                                                            "vcredist_x86.exe",
                                                            "vcredist_x64.exe",
						                                    "WBA.XLA",
						                                    "WBA.XLAM",
						                                    "WBINTR.XLS",
						                                    "WBOPT.DLL",
						                                    "wboptx64.dll",
						                                    "WBOPTLINK.EXE",
						                                    "wboptlinkx64.exe",
						                                    "wbunchadd.exe",
							                                "wbunchaddx64.exe" };
        }
        #endregion
        #region function to detect the addin registry keys
        /// <summary>
        /// Works under the current user's vendor key. It counts, and when RemoveItem is true
        /// deletes, the update and language values, every registration value and each of those
        /// subkeys, and finally the whole vendor tree.
        /// </summary>
        public int DetectAddinRegistryKeys(bool RemoveItem)
        {
            string str_KeyString = String.Empty;
            string str_ValueName = String.Empty;
            string str_workstring = String.Empty;
            RegistryKey key;
            // Chooses the view from the OS bitness, not the process bitness.
            if (Environment.Is64BitOperatingSystem == true)
            {
                key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
            }
            else
            {
                key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry32);
            }
            if (key != null)
            {
                str_KeyString = "SOFTWARE\\QUARANIA Systems, Inc.\\CheckUpdate";
                str_ValueName = "WhatsBestCheckUpdate";
                // The subkey is opened writable so the same handle can delete values, and write
                // access is requested even when only counting. The handle is null when the subkey
                // is missing, and each later step checks for that.
                RegistryKey reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    int_CheckUpdateKeyFound = int_CheckUpdateKeyFound + 1;
                    // GetValueNames returns an array snapshot, so deleting values inside the loop
                    // does not disturb the iteration.
                    foreach (String str_value in reg_key.GetValueNames())
                    {
                        str_ValueName = str_value;
                        // This is a substring test, so a value whose name merely contains the
                        // update name is counted. Only the exact name is deleted, and a missing
                        // value is ignored because throwOnMissingValue is false.
                        if (str_ValueName.IndexOf("WhatsBestCheckUpdate", 0) != -1)
                        {
                            int_WhatsBestCheckUpdateValueNameFound = int_WhatsBestCheckUpdateValueNameFound + 1;
                            if (RemoveItem == true)
                            {
                                reg_key.DeleteValue("WhatsBestCheckUpdate", false);
                            }
                        }
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
                str_KeyString = "SOFTWARE\\QUARANIA Systems, Inc.";
                str_workstring = "CheckUpdate";
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    if (RemoveItem == true)
                    {
                        // DeleteSubKey is non-recursive and does nothing when the subkey is
                        // absent. It fails if the subkey still has child keys.
                        reg_key.DeleteSubKey(str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }

                str_KeyString = "SOFTWARE\\QUARANIA Systems, Inc.\\Language";
                str_ValueName = "WhatsBestLanguage";
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    int_LanguageKeyFound = int_LanguageKeyFound + 1;
                    foreach (String str_value in reg_key.GetValueNames())
                    {
                        str_ValueName = str_value;
                        // Same substring counting and exact-name deletion as the update subkey.
                        if (str_ValueName.IndexOf("WhatsBestLanguage", 0) != -1)
                        {
                            int_WhatsBestLanguageValueNameFound = int_WhatsBestLanguageValueNameFound + 1;
                            if (RemoveItem == true)
                            {
                                reg_key.DeleteValue("WhatsBestLanguage", false);
                            }
                        }
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
                str_KeyString = "SOFTWARE\\QUARANIA Systems, Inc.";
                str_workstring = "Language";
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    if (RemoveItem == true)
                    {
                        reg_key.DeleteSubKey(str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }

                str_KeyString = "SOFTWARE\\QUARANIA Systems, Inc.\\Registration";
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    int_RegistrationKeyFound = int_RegistrationKeyFound + 1;
                    // Unlike the other two subkeys, every value here is counted and, on removal,
                    // deleted, whatever its name.
                    foreach (String str_value in reg_key.GetValueNames())
                    {
                        str_ValueName = str_value;
                        int_AnyRegistrationValueNameFound = int_AnyRegistrationValueNameFound + 1;
                        if (RemoveItem == true)
                        {
                            reg_key.DeleteValue(str_ValueName, false);
                        }
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
                str_KeyString = "SOFTWARE\\QUARANIA Systems, Inc.";
                str_workstring = "Registration";
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    if (RemoveItem == true)
                    {
                        reg_key.DeleteSubKey(str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
                str_KeyString = "SOFTWARE\\QUARANIA Systems, Inc.";
                // The vendor key is checked after its subkeys are handled, so it still counts as
                // found during a removal pass; the tree is only deleted next.
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    int_QUARANIASystemsIncKeyFound = int_QUARANIASystemsIncKeyFound + 1;
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
                str_KeyString = "SOFTWARE";
                str_workstring = "QUARANIA Systems, Inc.";
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    if (RemoveItem == true)
                    {
                        // Removes the vendor key together with anything still under it, including
                        // subkeys the steps above never touch.
                        reg_key.DeleteSubKeyTree(str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
            }
            if (key != null)
            {
                key.Close();
            }
            String wstr = String.Format("int_QUARANIASystemsIncKeyFound: {0}\n" +
                                        "int_CheckUpdateKeyFound: {1}\n" +
                                        "int_LanguageKeyFound: {2}\n" +
                                        "int_RegistrationKeyFound: {3}\n" +
                                        "int_WhatsBestCheckUpdateValueNameFound: {4}\n" +
                                        "int_WhatsBestLanguageValueNameFound: {5}\n" +
                                        "int_AnyRegistrationValueNameFound: {6}\n",
                                        int_QUARANIASystemsIncKeyFound,
                                        int_CheckUpdateKeyFound,
                                        int_LanguageKeyFound,
                                        int_RegistrationKeyFound,
                                        int_WhatsBestCheckUpdateValueNameFound,
                                        int_WhatsBestLanguageValueNameFound,
                                        int_AnyRegistrationValueNameFound);

            // Every path returns 0, so callers read the counters instead.
            return 0;
        }
        #endregion
        #region function to detect the addin directories, files
        /// <summary>
        /// Scans each listed folder and the fixed C:\WB folder. With RemoveItem false it flags any
        /// folder that holds anything and builds str_Display_Folders. With RemoveItem true it
        /// deletes demo licenses and every non-license file, then deletes each folder left empty.
        /// </summary>
        public int DetectAddinDirectoriesFiles(bool RemoveItem)
        {
            DirectoryInfo dir;

            int nfile;
            string[] strdirs;

            int i = 0;

            bool bool_TestLicFiles = false;

            int int_TestLINDOWBDirectory = 0; // assume no files

            // Holds one flag slot per listed folder plus a spare, indexed by the folder's position
            // in the list. For example, a list of 3 folders gives slots 0 to 3, and slot 3 is
            // never set.
            int int_directoryQuaraniaWBFoundIndex = lst_FolderQuaraniaWB_Components.Count;
            short[] intarr_directoryQuaraniaWBFound = new short[int_directoryQuaraniaWBFoundIndex + 1];
            short int_directoryWBFound_display = 0;

            // Directory results are reset on each call, unlike the registry counters.
            ItemsFoundDirectory = false;

            // Addin Addin files
            str_directoryQuaraniaWB = String.Empty;
            int_directoryQuaraniaWBFound = 0;
            int_fileQuaraniaWBFound = 0;

            // WB
            str_directoryWB = String.Empty;
            int_directoryWBFound = 0;
            int_fileWBFound = 0;

            // with line feeds
            str_Display_Folders = String.Empty;

            foreach (string str_Folder in lst_FolderQuaraniaWB_Components)
            {
                // License state is tracked per folder, so it is cleared before each one.
                bool_TestLicFiles = false;
                // After the loop this still holds the last listed folder, whether or not that
                // folder exists.
                str_directoryQuaraniaWB = str_Folder;
                dir = new DirectoryInfo(str_directoryQuaraniaWB);
                if (dir.Exists)
                {
                    int_directoryQuaraniaWBFound = 1;
                    // look for "Demo license file >DEMO-    "
                    var demolicensefiles = from file in Directory.EnumerateFiles(str_Folder, "*.lic")
                                           from line in File.ReadLines(file)
                                           let firstline = line
                                           where firstline.Contains(">DEMO-")
                                           select file;
                    // The query yields a file once for each line that contains the demo marker, so
                    // a license with two such lines counts twice. For example, one file with one
                    // marker line and one with two give nfile 3. The query is also enumerated
                    // again by the foreach below, which reads the files a second time.
                    nfile = demolicensefiles.Count();
                    strdirs = new string[nfile];

                    i = 0;

                    // Copying the names first means no file is deleted while the lazy query is
                    // still reading license files.
                    foreach (String filename in demolicensefiles)
                    {
                        strdirs[i] = filename;
                        i = i + 1;
                    }

                    i = 0;
                    for (i = 0; i < nfile; i++)
                    {
                        if (RemoveItem == true)
                        {
                            // A duplicate entry for the same file does no harm, because
                            // File.Delete does nothing when the path is already gone.
                            File.Delete(strdirs[i]);
                            bool_TestLicFiles = false;
                        }
                        else
                        {
                            bool_TestLicFiles = true;
                            ItemsFoundDirectory = true;
                            // IndexOf returns the first position, so a folder listed twice gets
                            // only its first slot flagged and is displayed once.
                            intarr_directoryQuaraniaWBFound[lst_FolderQuaraniaWB_Components.IndexOf(str_Folder)] = 1;
                        }
                    }
                    // check if it has files
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        string str_filename = file.Name;
                        int_fileQuaraniaWBFound = int_fileQuaraniaWBFound + 1;
                        // Any name containing .lic, in any case, is treated as a license and kept.
                        // For example, key.LIC and a.lic.bak both survive removal.
                        if (str_filename.ToLower().IndexOf(".lic", 0) == -1)
                        {
                            if (RemoveItem == true)
                            {
                                // In removal mode every non-license file is deleted, whether or
                                // not it appears in the known-file table.
                                file.Delete();
                            }
                            else
                            {
                                // Compares case-insensitively by substring and stops at the first
                                // hit. For example, wba.xlam matches the earlier WBA.XLA entry.
                                for (i = 0; i <= strarr_AddinFiles_32_64_bit.Count() - 1; i++)
                                {
                                    if (file.Name.ToLower().IndexOf(strarr_AddinFiles_32_64_bit[i].ToLower(), 0) != -1)
                                    {
                                        ItemsFoundDirectory = true;
                                        intarr_directoryQuaraniaWBFound[lst_FolderQuaraniaWB_Components.IndexOf(str_Folder)] = 1;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any license that remains, demo or not, marks the folder as occupied
                            // and keeps it from being deleted.
                            bool_TestLicFiles = true;
                        }
                    }

                    // check if there are files in the directory
                    var files = new List<string>(Directory.EnumerateFiles(str_directoryQuaraniaWB, "*.*", SearchOption.AllDirectories));
                    // The count is taken after the deletions above and includes all depths, so
                    // files in subfolders keep the folder in place.
                    int_TestLINDOWBDirectory = files.Count;
                    var directories = new List<string>(Directory.EnumerateDirectories(str_directoryQuaraniaWB));
                    // Counts only the immediate subfolders.
                    int int_TestLINDOWBDirectory_dir = directories.Count;
                    if (RemoveItem == true)
                    {
                        // The folder is removed only when no license was seen, no file remains at
                        // any depth and it has no subfolders. dir.Delete without an argument is
                        // non-recursive and needs exactly that emptiness.
                        if (bool_TestLicFiles == false && int_TestLINDOWBDirectory == 0 && int_TestLINDOWBDirectory_dir == 0)
                        {
                            dir.Delete();
                        }
                    }
                    else
                    {
                        // In scan mode any file or subfolder flags the folder, so a non-empty
                        // folder is listed even when none of its files is in the table.
                        if (bool_TestLicFiles == true || int_TestLINDOWBDirectory != 0 || int_TestLINDOWBDirectory_dir != 0)
                        {
                            ItemsFoundDirectory = true;
                            intarr_directoryQuaraniaWBFound[lst_FolderQuaraniaWB_Components.IndexOf(str_Folder)] = 1;
                        }
                    }
                }
            }
            // WB  c:\WB
            str_directoryWB = "C:\\WB";
            // C:\WB is checked on every call, independently of the caller's list.
            dir = new DirectoryInfo(str_directoryWB);
            if (dir.Exists)
            {
                int_directoryWBFound = 1;
                // check if it has files
                foreach (FileInfo file in dir.GetFiles())
                {
                    int_fileWBFound = int_fileWBFound + 1;
                    if (RemoveItem == true)
                    {
                        // Every top-level file here is deleted; there is no table match and no
                        // license exception for this folder.
                        file.Delete();
                    }
                    else
                    {
                        ItemsFoundDirectory = true;
                        int_directoryWBFound_display = 1;
                    }
                }

                // check if there are files in the directory
                var directories = new List<string>(Directory.EnumerateDirectories(str_directoryWB));
                int int_TestWBDirectory_dir = directories.Count;
                if (RemoveItem == true)
                {
                    // The folder is removed only when it has no subfolders; its top-level files
                    // were all deleted just above.
                    if (int_TestWBDirectory_dir == 0)
                    {
                        dir.Delete();
                    }
                }
                else
                {
                    if (int_TestWBDirectory_dir != 0)
                    {
                        ItemsFoundDirectory = true;
                        int_directoryWBFound_display = 1;
                    }
                }
            }
            // ItemsFoundDirectory is set only on the non-removal branches, so the display text is
            // built only in scan mode.
            if (ItemsFoundDirectory == true)
            {
                // Walks every slot including the spare, which stays 0, so list entries are read
                // only at flagged positions. For example, the list {A, B} with only B flagged,
                // plus a file in C:\WB, gives "B\n\nC:\WB\n\n".
                for (i = 0; i < int_directoryQuaraniaWBFoundIndex + 1; i++)
                {
                    if (intarr_directoryQuaraniaWBFound[i] == 1)
                    {
                        str_Display_Folders = str_Display_Folders + lst_FolderQuaraniaWB_Components[i] + "\n\n";
                    }
                }
                if (int_directoryWBFound_display == 1)
                {
                    str_Display_Folders = str_Display_Folders + str_directoryWB + "\n\n";
                }
            }
            String wstr = String.Format("str_directoryQuaraniaWB: {0}\n" +
                                        "int_directoryQuaraniaWBFound: {1}\n" +
                                        "int_fileQuaraniaWBFound: {2}\n" +
                                        "str_directoryWB: {3}\n" +
                                        "int_directoryWBFound: {4}\n" +
                                        "int_fileWBFound: {5}\n",
                                        str_directoryQuaraniaWB,
                                        int_directoryQuaraniaWBFound,
                                        int_fileQuaraniaWBFound,
                                        str_directoryWB,
                                        int_directoryWBFound,
                                        int_fileWBFound);

            // Returns 0 on every path; results are in the fields.
            return 0;
        }
        #endregion
        #region function to detect the installation registry keys
        /// <summary>
        /// Looks for the product's Installer registration first under ClassesRoot and then under
        /// LocalMachine. It records value data that contain the braced code and checks both
        /// Uninstall parents. With RemoveItem true it deletes those values and subkeys.
        /// </summary>
        public int DetectInstallationRegistryKeys(bool RemoveItem)
        {
            string str_KeyString = String.Empty;
            string str_ValueName = String.Empty;
            string str_workstring = String.Empty;
            RegistryKey key;
            string str_KeyData = String.Empty;

            // Reset on each call, while the other counters here only accumulate until
            // InitializeAllData.
            int_KeyLocalInstallShieldProductCodeFound = 0;
            // Each OS bitness has its own fixed pair of codes, chosen together with the registry
            // view.
            if (Environment.Is64BitOperatingSystem == true)
            {
                key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.ClassesRoot, Microsoft.Win32.RegistryView.Registry64);
                str_KeyWindowsProductCode = "6B15EA4F6F186EF4EBFD44A9E4A6F5F3";
                str_KeyInstallShieldProductCode = "{F4AE51B6-81F6-4FE6-BEDF-449A4E6A5F3F}";
            }
            else
            {
                key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.ClassesRoot, Microsoft.Win32.RegistryView.Registry32);
                str_KeyWindowsProductCode = "34F1A1BE25441C049BF703345E07EE2F";
                str_KeyInstallShieldProductCode = "{EB1A1F43-4452-40C1-B97F-3043E570EEF2}";
            }
            if (key != null)
            {
                str_KeyString = "Installer\\Products\\";
                str_ValueName = "ProductIcon";
                str_KeyString = str_KeyString + str_KeyWindowsProductCode;
                // The handle is null when no product key with this name exists.
                RegistryKey reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    foreach (String str_value in reg_key.GetValueNames())
                    {
                        str_ValueName = str_value;
                        // Each value's data is turned into text and searched for the braced code.
                        // A match stores the whole data string, so when several values match, the
                        // last one wins.
                        str_KeyData = reg_key.GetValue(str_ValueName).ToString();
                        if (str_KeyData.IndexOf(str_KeyInstallShieldProductCode, 0) != -1)
                        {
                            int_KeyClassesWindowsProductCodeFound = int_KeyClassesWindowsProductCodeFound + 1;
                            str_KeyClassesInstallShieldProductCodeFolder = str_KeyData;
                        }
                        // Every value is added to the same total the registration values use. On
                        // removal every value is deleted, whether it matched or not.
                        int_AnyRegistrationValueNameFound = int_AnyRegistrationValueNameFound + 1;
                        if (RemoveItem == true)
                        {
                            reg_key.DeleteValue(str_ValueName, false);
                        }
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }

                str_KeyString = "Installer\\Products\\";
                str_workstring = str_KeyWindowsProductCode;
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    if (RemoveItem == true)
                    {
                        // Removes the product subkey and everything under it; a missing subkey is
                        // ignored.
                        reg_key.DeleteSubKeyTree(str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
            }
            if (key != null)
            {
                key.Close();
            }

            // SOFTWARE\Classes\Installer\Products\<Windows product code>
            // "ProductIcon"="C:\WINDOWS\Installer\<InstallShield product code>\ARPPRODUCTICON.exe"
            if (Environment.Is64BitOperatingSystem == true)
            {
                // Reopens the base key for LocalMachine. The same code pair is chosen again for
                // the same bitness, so the codes do not change.
                key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                str_KeyWindowsProductCode = "6B15EA4F6F186EF4EBFD44A9E4A6F5F3";
                str_KeyInstallShieldProductCode = "{F4AE51B6-81F6-4FE6-BEDF-449A4E6A5F3F}";
            }
            else
            {
                key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                str_KeyWindowsProductCode = "34F1A1BE25441C049BF703345E07EE2F";
                str_KeyInstallShieldProductCode = "{EB1A1F43-4452-40C1-B97F-3043E570EEF2}";
            }
            if (key != null)
            {
                str_KeyString = "SOFTWARE\\Classes\\Installer\\Products\\";
                str_ValueName = "ProductIcon";
                str_KeyString = str_KeyString + str_KeyWindowsProductCode;
                RegistryKey reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    foreach (String str_value in reg_key.GetValueNames())
                    {
                        str_ValueName = str_value;
                        str_KeyData = reg_key.GetValue(str_ValueName).ToString();
                        if (str_KeyData.IndexOf(str_KeyInstallShieldProductCode, 0) != -1)
                        {
                            // Kept apart from the ClassesRoot result so
                            // DetectInstallationDirectoriesFiles can check both folders.
                            int_KeyLocalWindowsProductCodeFound = int_KeyLocalWindowsProductCodeFound + 1;
                            str_KeyLocalInstallShieldProductCodeFolder = str_KeyData;
                        }
                        int_AnyRegistrationValueNameFound = int_AnyRegistrationValueNameFound + 1;
                        if (RemoveItem == true)
                        {
                            reg_key.DeleteValue(str_ValueName, false);
                        }
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }

                // SOFTWARE\Classes\Installer\Products\<Windows product code>
                str_KeyString = "SOFTWARE\\Classes\\Installer\\Products\\";
                str_workstring = str_KeyWindowsProductCode;
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    if (RemoveItem == true)
                    {
                        reg_key.DeleteSubKeyTree(str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }

                // SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\<InstallShield product code>
                str_KeyString = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
                str_workstring = str_KeyInstallShieldProductCode;
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    // This counter rises whenever the Uninstall parent key opens, whether or not
                    // the product's own subkey exists under it.
                    int_KeyLocalInstallShieldProductCodeFound = int_KeyLocalInstallShieldProductCodeFound + 1;
                    if (RemoveItem == true)
                    {
                        reg_key.DeleteSubKeyTree(str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }

                // SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\InstallShield_<InstallShield product code>
                str_KeyString = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
                str_workstring = str_KeyInstallShieldProductCode;
                reg_key = key.OpenSubKey(str_KeyString, true);
                if (reg_key != null)
                {
                    // Counted the same way for the WOW6432Node parent.
                    int_KeyLocalInstallShieldProductCodeFound = int_KeyLocalInstallShieldProductCodeFound + 1;
                    if (RemoveItem == true)
                    {
                        // Under this parent the subkey name is the braced code with a prefix,
                        // unlike the plain braced code used under the native Uninstall key.
                        reg_key.DeleteSubKeyTree("InstallShield_" + str_workstring, false);
                    }
                }
                if (reg_key != null)
                {
                    reg_key.Close();
                }
            }
            if (key != null)
            {
                key.Close();
            }
            String wstr = String.Format("int_KeyClassesWindowsProductCodeFound: {0}\n" +
                                        "str_KeyClassesInstallShieldProductCodeFolder: {1}\n" +
                                        "int_KeyLocalWindowsProductCodeFound: {2}\n" +
                                        "str_KeyLocalInstallShieldProductCodeFolder: {3}\n" +
                                        "int_KeyLocalInstallShieldProductCodeFound: {4}\n",
                                        int_KeyClassesWindowsProductCodeFound,
                                        str_KeyClassesInstallShieldProductCodeFolder,
                                        int_KeyLocalWindowsProductCodeFound,
                                        str_KeyLocalInstallShieldProductCodeFolder,
                                        int_KeyLocalInstallShieldProductCodeFound);

            // Returns 0 on every path.
            return 0;
        }
        #endregion
        #region function to detect the installation directories, files
        /// <summary>
        /// Turns the two recorded data paths into folders, falling back to a fixed path when
        /// nothing was recorded. It then checks the two program-files folders named after
        /// str_KeyInstallShieldProductCode, which only DetectInstallationRegistryKeys sets. On
        /// removal it deletes their files and then the folders.
        /// </summary>
        public int DetectInstallationDirectoriesFiles(bool RemoveItem)
        {
            DirectoryInfo dir;

            int int_index = 0;
            // This reset overwrites the Uninstall-key count from DetectInstallationRegistryKeys.
            // Afterwards the field counts only the LocalMachine-derived folder found below.
            int_KeyLocalInstallShieldProductCodeFound = 0;

            // Used when no ClassesRoot value matched. The LocalMachine check uses the same fixed
            // path, so both checks can point at one folder.
            if (str_KeyClassesInstallShieldProductCodeFolder == String.Empty)
            {
                str_KeyClassesInstallShieldProductCodeFolder = "C:\\Windows\\Installer\\{F4AE51B6-81F6-4FE6-BEDF-449A4E6A5F3F}\\ARPPRODUCTICON.exe";
            }
            // Strips the file name to get its folder. For example,
            // C:\Windows\Installer\<code>\ARPPRODUCTICON.exe becomes C:\Windows\Installer\<code>.
            // The match is case-sensitive, so data without that exact suffix is used unchanged.
            int_index = str_KeyClassesInstallShieldProductCodeFolder.IndexOf("\\ARPPRODUCTICON.exe");
            if (int_index >= 0)
            {
                // The field now holds the folder, so a later call finds no suffix and keeps it as
                // it is.
                str_KeyClassesInstallShieldProductCodeFolder = str_KeyClassesInstallShieldProductCodeFolder.Remove(int_index, "\\ARPPRODUCTICON.exe".Length);
            }
            dir = new DirectoryInfo(str_KeyClassesInstallShieldProductCodeFolder);
            if (dir.Exists)
            {
                int_KeyClassesInstallShieldProductCodeFound = int_KeyClassesInstallShieldProductCodeFound + 1;
                // check if it has files
                foreach (FileInfo file in dir.GetFiles())
                {
                    int_KeyClassesInstallShieldProductCodeFileFound = int_KeyClassesInstallShieldProductCodeFileFound + 1;
                    if (RemoveItem == true)
                    {
                        // Clearing the attributes first lets a read-only file be deleted, which
                        // FileInfo.Delete would otherwise refuse.
                        File.SetAttributes(str_KeyClassesInstallShieldProductCodeFolder + "\\" + file.Name, FileAttributes.Normal);
                        file.Delete();
                    }
                }
                if (RemoveItem == true)
                {
                    // Non-recursive, so this works only when no subfolders remain.
                    dir.Delete();
                }
            }

            // C:\Windows\Installer\<InstallShield product code>\ARPPRODUCTICON.exe
            if (str_KeyLocalInstallShieldProductCodeFolder == String.Empty)
            {
                str_KeyLocalInstallShieldProductCodeFolder = "C:\\Windows\\Installer\\{F4AE51B6-81F6-4FE6-BEDF-449A4E6A5F3F}\\ARPPRODUCTICON.exe";
            }
            int_index = str_KeyLocalInstallShieldProductCodeFolder.IndexOf("\\ARPPRODUCTICON.exe");
            if (int_index >= 0)
            {
                str_KeyLocalInstallShieldProductCodeFolder = str_KeyLocalInstallShieldProductCodeFolder.Remove(int_index, "\\ARPPRODUCTICON.exe".Length);
            }
            // If both paths resolve to the same folder and removal already ran above, this check
            // finds nothing.
            dir = new DirectoryInfo(str_KeyLocalInstallShieldProductCodeFolder);
            if (dir.Exists)
            {
                int_KeyLocalInstallShieldProductCodeFound = int_KeyLocalInstallShieldProductCodeFound + 1;
                // check if it has files
                foreach (FileInfo file in dir.GetFiles())
                {
                    int_KeyLocalInstallShieldProductCodeFileFound = int_KeyLocalInstallShieldProductCodeFileFound + 1;
                    if (RemoveItem == true)
                    {
                        File.SetAttributes(str_KeyLocalInstallShieldProductCodeFolder + "\\" + file.Name, FileAttributes.Normal);
                        file.Delete();
                    }
                }
                if (RemoveItem == true)
                {
                    dir.Delete();
                }
            }

            // The x86 and native Program Files locations are both checked and counted into the
            // same fields.
            str_KeyInstallShieldProductCodeFolder = "C:\\Program Files (x86)\\InstallShield Installation Information\\" + str_KeyInstallShieldProductCode;
            dir = new DirectoryInfo(str_KeyInstallShieldProductCodeFolder);
            if (dir.Exists)
            {
                int_KeyInstallShieldProductCodeFolderFound = int_KeyInstallShieldProductCodeFolderFound + 1;
                // check if it has files
                foreach (FileInfo file in dir.GetFiles())
                {
                    int_KeyInstallShieldProductCodeFolderFileFound = int_KeyInstallShieldProductCodeFolderFileFound + 1;
                    if (RemoveItem == true)
                    {
                        // Files here are deleted without clearing their attributes first.
                        file.Delete();
                    }
                }
                if (RemoveItem == true)
                {
                    // The recursive delete also removes subfolders and their contents, which the
                    // file loop above does not reach.
                    dir.Delete(true);
                }
            }

            str_KeyInstallShieldProductCodeFolder = "C:\\Program Files\\InstallShield Installation Information\\" + str_KeyInstallShieldProductCode;
            dir = new DirectoryInfo(str_KeyInstallShieldProductCodeFolder);
            if (dir.Exists)
            {
                int_KeyInstallShieldProductCodeFolderFound = int_KeyInstallShieldProductCodeFolderFound + 1;
                // check if it has files
                foreach (FileInfo file in dir.GetFiles())
                {
                    int_KeyInstallShieldProductCodeFolderFileFound = int_KeyInstallShieldProductCodeFolderFileFound + 1;
                    if (RemoveItem == true)
                    {
                        file.Delete();
                    }
                }
                if (RemoveItem == true)
                {
                    dir.Delete(true);
                }
            }
            String wstr = String.Format("str_KeyClassesInstallShieldProductCodeFolder: {0}\n" +
            "int_KeyClassesInstallShieldProductCodeFound: {1}\n" +
            "int_KeyClassesInstallShieldProductCodeFileFound: {2}\n" +
            "str_KeyLocalInstallShieldProductCodeFolder: {3}\n" +
            "int_KeyLocalInstallShieldProductCodeFound: {4}\n" +
            "int_KeyLocalInstallShieldProductCodeFileFound: {5}\n" +
            "str_KeyInstallShieldProductCodeFolder: {6}\n" +
            "int_KeyInstallShieldProductCodeFolderFound: {7}\n" +
            "int_KeyInstallShieldProductCodeFolderFileFound: {8}\n",
            str_KeyClassesInstallShieldProductCodeFolder,
            int_KeyClassesInstallShieldProductCodeFound,
            int_KeyClassesInstallShieldProductCodeFileFound,
            str_KeyLocalInstallShieldProductCodeFolder,
            int_KeyLocalInstallShieldProductCodeFound,
            int_KeyLocalInstallShieldProductCodeFileFound,
            str_KeyInstallShieldProductCodeFolder,
            int_KeyInstallShieldProductCodeFolderFound,
            int_KeyInstallShieldProductCodeFolderFileFound);

            // Returns 0 on every path; the caller reads the counters.
            return 0;
        }
        #endregion
    }
}
