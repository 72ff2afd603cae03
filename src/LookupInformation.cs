/*
 * Gathers what an installer needs to choose and place a 32- or 64-bit Excel add-in: operating
 * system bitness, installed Excel versions and folders from the registry, add-in folders already
 * registered, and the current account's rights on the Excel folder. InitializeAllData must run
 * first, since it creates the folder list and sets the version range 8 to 16. CheckSystemInfo and
 * CheckOfficeInfo then fill the fields that CheckAccessRights and TargetInstall read. All results
 * live in fields, and the int methods return only constants. TargetInstall turns the collected
 * flags into a bitness choice and the dialog text fields.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.Principal;
using System.IO;
using System.Security.AccessControl;
using System.Collections.Generic;

namespace SetupInstall
{
class LookupInformation
	{
	/// <summary>
	/// GetBinaryType reports the executable type of a file; the code treats type 6 as a 64-bit
	/// EXCEL.EXE and any other successful result as 32-bit.
	/// </summary>
	[DllImport("kernel32.dll")]
	private static extern bool GetBinaryType(string lpApplicationName, out uint lpBinaryType);

	public string str_systeminfo3264;
	/// <summary>
	/// 32 or 64 once CheckSystemInfo has run, 0 before.
	/// </summary>
	private int int_detectsysteminfo3264;
	/// <summary>
	/// Count of Excel installs whose EXCEL.EXE GetBinaryType could read; the App Paths fallback in
	/// CheckOfficeInfo runs only while it is 0, and TargetInstall prints it.
	/// </summary>
	private int int_ExcelFound;
	/// <summary>
	/// Template text that the lookup loops find in each registry path and replace with the current
	/// version, e.g. 8.0 becomes 16.0.
	/// </summary>
	private string str_OfficeVersions_start;
	/// <summary>
	/// Inclusive range of Office major versions probed by both registry loops, which gives nine
	/// passes.
	/// </summary>
	private int int_OfficeVersions_start;
	private int int_OfficeVersions_end;
	/// <summary>
	/// Set by Differentiate_O365_2016_2019 and read right after that call for version 16.
	/// </summary>
	private string str_OfficeVersions_differentiate;
	private string str_OfficeVersionTarget_differentiate;
	/// <summary>
	/// Comma-separated quoted years of every Excel found, such as '2010', '2016'.
	/// </summary>
	private string strdlg_OfficeVersions;
	/// <summary>
	/// Year of the last, highest version found, because later loop passes overwrite it.
	/// </summary>
	private string strdlg_OfficeVersionTarget;
	/// <summary>
	/// InstallRoot Path of the last Excel found; file names are appended to it directly, so it must
	/// end with a backslash.
	/// </summary>
	private string strdlg_OfficeDirectory;
	/// <summary>
	/// Folders where the add-in is or would go, each kept once (ignoring case) through
	/// ListFoldersQuaraniaWB.
	/// </summary>
	public List<string> lst_FolderQuaraniaWB_Information;
	/// <summary>
	/// 86 when the Excel folder contains "Program Files (x86)", else 0.
	/// </summary>
	private int int_OfficedetectprogramfilesX86;
	/// <summary>
	/// 0, 32 or 64 from GetBinaryType on EXCEL.EXE.
	/// </summary>
	private int int_Officedetectbinarytype;
	/// <summary>
	/// 64 once the Outlook Bitness value of any probed version contains x64; CheckOfficeInfo never
	/// lowers it.
	/// </summary>
	private int int_detectbitnessx64;
	private string str_AccountName;
	private string str_AccountRole;
	private string str_DirectoryPermissions;
	private string str_DirectoryAccess;
	/// <summary>
	/// Set when the folder ACL read or the test file write in CheckAccessRights fails; only
	/// InitializeAllData clears it.
	/// </summary>
	public bool bl_displaymessage;
	public string str_PermissionsMessage;
	public string strdlg_Text1_version;
	public string strdlg_Text2_choice;
	public string strdlg_Text3_location;
	public string strdlg_Text4_permissions;
	public string strdlg_Text5_advice;
	/// <summary>
	/// 64 or 32 as chosen by TargetInstall; stays 0 when no rule matches.
	/// </summary>
	public int int_setup3264;
	public string str_setup3264pathfile;
	
	/// <summary>
	/// Resets every field and must come before the other calls: ListFoldersQuaraniaWB needs the
	/// list created here, and the 8 to 16 range drives both registry loops.
	/// </summary>
	public void InitializeAllData()
	{
	str_systeminfo3264=string.Empty; int_detectsysteminfo3264=0;
	str_OfficeVersions_start="8.0"; int_OfficeVersions_start=8; int_OfficeVersions_end=16;
	int_ExcelFound=0; str_OfficeVersions_differentiate=string.Empty; str_OfficeVersionTarget_differentiate=string.Empty;
	strdlg_OfficeVersions=string.Empty; strdlg_OfficeVersionTarget=string.Empty; strdlg_OfficeDirectory=string.Empty; lst_FolderQuaraniaWB_Information=new List<string>();
	int_OfficedetectprogramfilesX86=0; int_Officedetectbinarytype=0; int_detectbitnessx64=0;
	str_AccountName=string.Empty; str_AccountRole=string.Empty; str_DirectoryPermissions=string.Empty; str_DirectoryAccess=string.Empty;
	bl_displaymessage=false; str_PermissionsMessage=string.Empty;
	strdlg_Text1_version=string.Empty; strdlg_Text2_choice=string.Empty; strdlg_Text3_location=string.Empty; strdlg_Text4_permissions=string.Empty; strdlg_Text5_advice=string.Empty;
	int_setup3264=0; str_setup3264pathfile=string.Empty;
	}

	/// <summary>
	/// Records OS bitness from Environment.Is64BitOperatingSystem; both branches return 1.
	/// </summary>
	public int CheckSystemInfo()
	{
	int int_result=0;

	if (System.Environment.Is64BitOperatingSystem is true)
		{
		str_systeminfo3264="64-bit";
		int_detectsysteminfo3264=64;
		int_result=1;
		}
		else
		{
		str_systeminfo3264="32-bit";
		int_detectsysteminfo3264=32;
		int_result=1;
		}

	return int_result;
	}

	/// <summary>
	/// For each version 8.0 to 16.0 under HKLM, reads the Excel InstallRoot Path and checks
	/// EXCEL.EXE there with GetBinaryType. It records the versions, the folder and the bitness
	/// flags, opening the registry view that matches the OS bitness. If no Excel was confirmed, it
	/// falls back to the App Paths entry for excel.exe.
	/// </summary>
	public int CheckOfficeInfo()
	{
	int int_Index=0;
	string str_Office_version_lookup=string.Empty;
	string str_path1=string.Empty;
	string str_value1=string.Empty;
	RegistryKey MachineRegistryKey;
	string myFetchedData;
	string myLocation;
	bool success=false;
	uint type;
	int int_Index2=0;
	int int_IndexSub;
	string str_Subs;

	///************ MICROSOFT OFFICE INFORMATION CHECK ******************

	int_Index=int_OfficeVersions_start;
	do
	{

	// For int_Index 16, the 8.0 in SOFTWARE\Microsoft\Office\8.0\Excel\InstallRoot is located,
	// removed and replaced, giving SOFTWARE\Microsoft\Office\16.0\Excel\InstallRoot.
	str_path1="SOFTWARE\\Microsoft\\Office\\"+str_OfficeVersions_start+"\\Excel\\InstallRoot";
	int_Index2=str_path1.IndexOf(str_OfficeVersions_start, 0, str_path1.Length);
	str_Office_version_lookup=string.Format("{0}.0", int_Index);
	str_path1=str_path1.Remove(int_Index2, str_OfficeVersions_start.Length);
	str_path1=str_path1.Insert(int_Index2, str_Office_version_lookup);

	str_value1="Path";

	if (System.Environment.Is64BitOperatingSystem is true)
	MachineRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
	else
	MachineRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

	if (MachineRegistryKey != null)
		{
		RegistryKey subKey=MachineRegistryKey.OpenSubKey(str_path1);

		if (subKey != null)
			{
			success=false;
			type=0;
		
			// EXCEL.EXE is appended directly to the Path value, so the check succeeds only if that
			// value ends with a backslash; a missing value leaves just EXCEL.EXE.
			myFetchedData=(string)subKey.GetValue(str_value1);
			myLocation=myFetchedData+"EXCEL.EXE";
			success=GetBinaryType(myLocation, out type);
			// Each later version that succeeds overwrites the bitness; a failure clears it only
			// while no Excel has been found, so an earlier result is kept.
			if (success && type==6) { int_Officedetectbinarytype=64; }
				else if (success) { int_Officedetectbinarytype=32; }
				else if (int_ExcelFound == 0) { int_Officedetectbinarytype=0; }

			if (success)
				{
				int_ExcelFound++;
				// Maps the major version to a year, from 10 as 2002 up to 15 as 2013, and 16 to a
				// label from Differentiate_O365_2016_2019; 8, 9 and 13 take the default. Every
				// case but 10 appends to the list with a comma separator, and each sets the target
				// to this version.
				switch (int_Index)
					{
					case 10 :
						strdlg_OfficeVersions="'2002'";
						strdlg_OfficeVersionTarget="'2002'";
						break;
					case 11 :
						if (strdlg_OfficeVersions == string.Empty)
						{ str_Subs=""; } else { str_Subs=", "; }
						strdlg_OfficeVersions=strdlg_OfficeVersions + str_Subs + "'2003'";
						strdlg_OfficeVersionTarget="'2003'";
						break;
					case 12 :
						if (strdlg_OfficeVersions == string.Empty)
						{ str_Subs=""; } else { str_Subs=", "; }
						strdlg_OfficeVersions=strdlg_OfficeVersions + str_Subs + "'2007'";
						strdlg_OfficeVersionTarget="'2007'";
						break;
					case 14 :
						if (strdlg_OfficeVersions == string.Empty)
						{ str_Subs=""; } else { str_Subs=", "; }
						strdlg_OfficeVersions=strdlg_OfficeVersions + str_Subs + "'2010'";
						strdlg_OfficeVersionTarget="'2010'";
						break;
					case 15 :
						if (strdlg_OfficeVersions == string.Empty)
						{ str_Subs=""; } else { str_Subs=", "; }
						strdlg_OfficeVersions=strdlg_OfficeVersions + str_Subs + "'2013'";
						strdlg_OfficeVersionTarget="'2013'";
						break;
					case 16 :
						Differentiate_O365_2016_2019();
						if (strdlg_OfficeVersions == string.Empty)
						{ str_Subs=""; } else { str_Subs=", "; }
						strdlg_OfficeVersions=strdlg_OfficeVersions + str_Subs + str_OfficeVersions_differentiate;
						strdlg_OfficeVersionTarget=str_OfficeVersionTarget_differentiate;
						break;
					default :
						if (strdlg_OfficeVersions == string.Empty)
						{ str_Subs=""; } else { str_Subs=", "; }
						strdlg_OfficeVersions=strdlg_OfficeVersions + str_Subs + "- not supported/too old -";
						strdlg_OfficeVersionTarget="- old/not supported -";
						break;
					}
				

				// Adds the Library\QuaraniaWB folder under this Excel install; with several
				// versions, strdlg_OfficeDirectory ends as the highest one.
				ListFoldersQuaraniaWB(myFetchedData+"Library\\QuaraniaWB");
				strdlg_OfficeDirectory=myFetchedData;

				// This loop only raises the x86 flag, so one install under Program Files (x86)
				// keeps it at 86.
				int_IndexSub=strdlg_OfficeDirectory.IndexOf("Program Files (x86)", 0, strdlg_OfficeDirectory.Length);
				if (int_IndexSub != -1)
					{
					int_OfficedetectprogramfilesX86=86;
					}
				}

			if (subKey != null) subKey.Close();
			}

		if (MachineRegistryKey != null) MachineRegistryKey.Close();

		///CHECK IF 64-BIT OR @-BIT EXCEL -- by using the Bitness subkey
		str_path1="SOFTWARE\\Microsoft\\Office\\"+str_OfficeVersions_start+"\\Outlook";
		// Same path substitution for this version's Outlook key; its Bitness value is read whether
		// or not Excel was found for this version.
		int_Index2=str_path1.IndexOf(str_OfficeVersions_start, 0, str_path1.Length);
		str_Office_version_lookup=string.Format("{0}.0", int_Index);
		str_path1=str_path1.Remove(int_Index2, str_OfficeVersions_start.Length);
		str_path1=str_path1.Insert(int_Index2, str_Office_version_lookup);

		str_value1="Bitness";

		if (System.Environment.Is64BitOperatingSystem is true)
		MachineRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
		else
		MachineRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

		if (MachineRegistryKey != null)
			{
			subKey=MachineRegistryKey.OpenSubKey(str_path1);

			if (subKey != null)
				{
				myFetchedData=(string)subKey.GetValue(str_value1);

				if (myFetchedData != null)
					{
					// A Bitness containing x64 marks 64-bit Office; other values leave the flag as
					// it is.
					int_IndexSub=myFetchedData.IndexOf("x64", 0, myFetchedData.Length);
					if (int_IndexSub != -1)
						{
						///Excel 64
						int_detectbitnessx64=64;
						}
					}
				}
			///close subkey
			if (subKey != null) subKey.Close();
			}
		///close machine key
		if (MachineRegistryKey != null) MachineRegistryKey.Close();
		}

	int_Index++;
	} 
	while (int_Index <= int_OfficeVersions_end);



	///************ OFFICE INFORMATION CHECK DEFAULT APP PATH - ONLY IF NO version of OFFICE found so far ******************

	if (int_ExcelFound == 0)
	{

	// Fallback when the versioned keys confirmed nothing: App Paths gives one Excel folder, and
	// the version number is parsed from that path.
	str_path1="SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\excel.exe";
	str_value1="Path";

	if (System.Environment.Is64BitOperatingSystem is true)
	MachineRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
	else
	MachineRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

	if (MachineRegistryKey != null)
		{
		RegistryKey subKey=MachineRegistryKey.OpenSubKey(str_path1);

		if (subKey == null)
			{
			// Without an App Paths entry both flags are cleared, so TargetInstall reaches no 32/64
			// choice.
			int_Officedetectbinarytype=0;
			int_OfficedetectprogramfilesX86=0;
			}
			else
			{
			success=false;
			type=0;
		
			myFetchedData=(string)subKey.GetValue(str_value1);
			myLocation=myFetchedData+"EXCEL.EXE";
			success=GetBinaryType(myLocation, out type);
			if (success && type==6) { int_Officedetectbinarytype=64; }
				else if (success) { int_Officedetectbinarytype=32; }
				else { int_Officedetectbinarytype=0; }

			// Extracts the number after \Office: for ...\Office16\EXCEL.EXE, removing through the
			// 7 characters of \Office leaves 16\EXCEL.EXE, and cutting at the next backslash
			// leaves 16. Without \Office no number results, and the version takes the last branch.
			int_Index=myLocation.IndexOf("\\Office", 0, myLocation.Length);
			str_Office_version_lookup=myLocation;
			if (int_Index != -1) str_Office_version_lookup=str_Office_version_lookup.Remove(0, int_Index+7);
			int_IndexSub=str_Office_version_lookup.IndexOf("\\", 0, str_Office_version_lookup.Length);
			if (int_IndexSub != -1) str_Office_version_lookup=str_Office_version_lookup.Substring(0, int_IndexSub);
		
			// Only a readable EXCEL.EXE counts; unlike the loop, this assigns the version list
			// rather than appending, since nothing was found before.
			if (int_Officedetectbinarytype != 0)
				{
				int_ExcelFound++;

				if (str_Office_version_lookup == "10")
				{ strdlg_OfficeVersions="'2002'"; strdlg_OfficeVersionTarget="'2002'"; }
				else if (str_Office_version_lookup == "11")
				{ strdlg_OfficeVersions="'2003'"; strdlg_OfficeVersionTarget="'2003'"; }
				else if (str_Office_version_lookup == "12")
				{ strdlg_OfficeVersions="'2007'"; strdlg_OfficeVersionTarget="'2007'"; }
				else if (str_Office_version_lookup == "14")
				{ strdlg_OfficeVersions="'2010'"; strdlg_OfficeVersionTarget="'2010'"; }
				else if (str_Office_version_lookup == "15")
				{ strdlg_OfficeVersions="'2013'"; strdlg_OfficeVersionTarget="'2013'"; }
				else if (str_Office_version_lookup == "16")
				{ Differentiate_O365_2016_2019(); strdlg_OfficeVersions=str_OfficeVersions_differentiate; 
				strdlg_OfficeVersionTarget=str_OfficeVersionTarget_differentiate; }
				else
				{ strdlg_OfficeVersions="- not supported/too old -"; strdlg_OfficeVersionTarget="- old/not supported -"; }
				

				ListFoldersQuaraniaWB(myFetchedData+"Library\\QuaraniaWB");
				strdlg_OfficeDirectory=myFetchedData;

				int_IndexSub=strdlg_OfficeDirectory.IndexOf("Program Files (x86)", 0, strdlg_OfficeDirectory.Length);
				if (int_IndexSub != -1)
					{
					int_OfficedetectprogramfilesX86=86;
					}
					else
					{
					// Here the x86 flag is also cleared, unlike in the versioned loop.
					int_OfficedetectprogramfilesX86=0;
					}
				}
			}

		if (subKey != null) subKey.Close();
		}

	if (MachineRegistryKey != null) MachineRegistryKey.Close();
	}







	return 0;
	}

	/// <summary>
	/// For each Office version 8.0 to 16.0 under HKCU, looks for places where wba.xla is
	/// registered: Options values whose names contain OPEN, then the value names under
	/// AddInLoadTimes and Add-in Manager. Each folder found goes through ListFoldersQuaraniaWB.
	/// </summary>
	public int CheckAddinInfo()
	{
	int int_result=0;

	int int_Index=0;
	int int_IndexBase=0;
	string str_Office_version_lookup=string.Empty;
	string str_path1=string.Empty;
	string str_value1=string.Empty;
	string str_path1B=string.Empty;
	string str_path2=string.Empty;
	RegistryKey UserRegistryKey;
	string myFetchedData;
	int int_Index2;
	string str_Wba=string.Empty;
	string str_Quarania=string.Empty;

	///************ OFFICE ADD-IN CHECK ******************

	int_Index=int_OfficeVersions_start;
	do
	{

	/// ******** Load Directly ********
	str_path1="SOFTWARE\\Microsoft\\Office\\"+str_OfficeVersions_start+"\\Excel";
	int_IndexBase=str_path1.IndexOf(str_OfficeVersions_start, 0, str_path1.Length);
	str_Office_version_lookup=string.Format("{0}.0", int_Index);
	str_path1=str_path1.Remove(int_IndexBase, str_OfficeVersions_start.Length);
	str_path1=str_path1.Insert(int_IndexBase, str_Office_version_lookup);

	// str_path1B keeps the per-version Excel key so that each sub-key name can be appended to it.
	str_path1B=str_path1;
	str_path2="\\Options";
	str_path1=str_path1B+str_path2;

	str_value1="OPEN";
	
	if (System.Environment.Is64BitOperatingSystem is true)
	UserRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
	else
	UserRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);

	if (UserRegistryKey != null)
		{
		RegistryKey subKey=UserRegistryKey.OpenSubKey(str_path1);

		if (subKey != null)
			{
			foreach (string KeyValue in subKey.GetValueNames())
			   {
				// Any value name containing OPEN (case-sensitive) has its data read.
				int_Index2=KeyValue.IndexOf("OPEN", 0);

			   if (int_Index2 != -1)
					{
					myFetchedData=(string)subKey.GetValue(KeyValue);

					if (myFetchedData != null)
						{
						str_Wba="wba.xla";
						int_Index2=myFetchedData.ToLower().IndexOf(str_Wba, 0, myFetchedData.Length);
						
						if (int_Index2 != -1)
							{
							// The lowercase copy is searched and its index used on the original.
							// Text is kept up to the character before wba.xla, and a leading quote
							// is dropped, so "C:\A\QuaraniaWB\wba.xla" in quotes becomes
							// C:\A\QuaraniaWB. This is the same form CheckOfficeInfo adds, so the
							// entries deduplicate.
							str_Quarania=myFetchedData.Substring(0, int_Index2-1);
							if (str_Quarania.IndexOf("\"", 0, 1) != -1)
								{
								str_Quarania=str_Quarania.Remove(0, 1);
							   }

							ListFoldersQuaraniaWB(str_Quarania);
							}
						}
					}
				}


			}

		if (subKey != null) subKey.Close();

		/// ***** NEW CODE WITH NEW PATH ACCORDING TO INNOSETUP CHANGES
		str_path2="\\AddInLoadTimes";
		str_path1=str_path1B+str_path2;

		// Two passes: the first reads AddInLoadTimes, and the end of each pass switches the path
		// to Add-in Manager, which the second pass reads.
		for (int_IndexBase=0; int_IndexBase<=1; int_IndexBase++)
			{
			subKey=UserRegistryKey.OpenSubKey(str_path1);

			if (subKey != null)
				{
				// Here the path is the value name itself; the text before wba.xla keeps its
				// trailing backslash, so a leading quote and that backslash are both stripped.
				foreach (string myKeyValue in subKey.GetValueNames())
				   {
				   str_value1=myKeyValue;
					int_Index2=str_value1.ToLower().IndexOf("wba.xla", 0);

					if (int_Index2 != -1)
						{
						str_Quarania=str_value1.Substring(0, int_Index2);
						if (str_Quarania.IndexOf("\"", 0, 1) != -1)
							{
							str_Quarania=str_Quarania.Remove(0, 1);
							}
						if (str_Quarania.IndexOf("\\", str_Quarania.Length-1, 1) != -1)
							{
							str_Quarania=str_Quarania.Remove(str_Quarania.Length-1, 1);
							}

						ListFoldersQuaraniaWB(str_Quarania);
					   }
					}
				}

			if (subKey != null) subKey.Close();

			str_path2="\\Add-in Manager";
			str_path1=str_path1B+str_path2;
			}
		}

		if (UserRegistryKey != null) UserRegistryKey.Close();

	int_Index++;
	}
	while (int_Index <= int_OfficeVersions_end);


	return int_result;
	}
	

	///Check folder permissions and file r/w permissions
	public int CheckAccessRights()
	{
	// Probes the folder that CheckOfficeInfo stored, so that call must come first; it records the
	// account and role, the Administrators rule on the folder, and whether a file can be written
	// there.
	bool bl_permission=false;
	string str_Selectedpath=string.Empty;
	string str_RWMessagePart=string.Empty;

	str_Selectedpath=strdlg_OfficeDirectory;

	WindowsIdentity wiaccount=WindowsIdentity.GetCurrent();
	WindowsPrincipal wpaccount=new WindowsPrincipal(wiaccount);
	NTAccount ntaccount=new NTAccount(wiaccount.Name);
	str_AccountName=ntaccount.Value;

	if (wpaccount.IsInRole(WindowsBuiltInRole.Administrator) is false)
		{
		str_AccountRole="Not Administrators";
		}
		else
		{
		str_AccountRole="Administrators";
		}

	// First probe: if the folder ACL cannot be read, the message is flagged and the exception text
	// kept.
	try
		{
		DirectoryInfo diDirInfo=new DirectoryInfo(str_Selectedpath);
		DirectorySecurity dsDirSecurity=diDirInfo.GetAccessControl();
		}
	catch (Exception myException)
		{
		bl_displaymessage=true;
		str_RWMessagePart=myException.Message+"\n";
		}


	try
		{
		AuthorizationRuleCollection acl=Directory.GetAccessControl(str_Selectedpath).GetAccessRules(true, true, typeof(NTAccount));

		bl_permission=false;

		foreach (FileSystemAccessRule ace in acl)
		   {

			// Keeps the rights of the first rule whose identity contains Administrators and
			// ignores later ones; with no such rule, both strings keep their earlier values.
			if (ace.IdentityReference.Value.Contains(@"Administrators") && bl_permission==false)
				{

				str_DirectoryPermissions=ace.FileSystemRights.ToString();
				str_DirectoryAccess=ace.AccessControlType.ToString();
				bl_permission=true;
				}
		   }


		}
	catch (Exception myException)
		{
		// Any failure reports both values as No.
		str_DirectoryPermissions=myException.Message;
		str_DirectoryPermissions="No";
		str_DirectoryAccess="No";
		}


	/// ***** new permissions check of read/write intread of close()
	try
		{
		// Second probe: creating and deleting a file tests write access directly; the name is
		// appended to the folder, which needs its trailing backslash.
		File.Create(str_Selectedpath+"LNDWBxxx.lic", 4096, FileOptions.None).Close();
		File.Delete(str_Selectedpath+"LNDWBxxx.lic");
		}
	catch (Exception myException)
		{
		bl_displaymessage=true;
		str_RWMessagePart=str_RWMessagePart+myException.Message+"\n";
		}
	

	// The message is built when either probe failed; the middle ACL read only affects the
	// displayed permission strings.
	if (bl_displaymessage == true)
		{
		str_PermissionsMessage="The installation will not be able to copy the files in\n"+
		"the destination folder.\n\n"+
		"Try to 'Run As Administrator' the SetupInstall.exe file.\n\n"+
		str_RWMessagePart+
		"\nThe account - "+str_AccountName+
		" - needs the\nread/write permissions to continue the installation,\nor switch to the 'Administrator' account.";
		}

	return 0;
	}


	/// <summary>
	/// Expects CheckSystemInfo, CheckOfficeInfo and CheckAccessRights to have run; picks the add-in
	/// bitness from the OS, EXCEL.EXE and x86-folder flags and fills the five dialog strings.
	/// </summary>
	public int TargetInstall()
	{
	string str_Architecture = " ";
	string str_Number=" ";

	str_Number=string.Format("{0}", int_ExcelFound);
	strdlg_Text1_version="What'sBest!® installation tool has detected a '"+str_systeminfo3264+"' system, running\n"+
	"'"+str_Number+"' Excel®: "+strdlg_OfficeVersions+".";

	// A 64 result needs a 64-bit OS, a 64-bit EXCEL.EXE and a folder outside Program Files (x86);
	// the second branch gives the same result without the Bitness flag. Any 32-bit EXCEL.EXE gives
	// 32. Example: a 64-bit OS, binary type 32 and a folder under Program Files (x86) take the
	// third branch. Binary type 0 matches nothing, prints - null - and leaves int_setup3264
	// unchanged.
	if (int_detectsysteminfo3264 == 64 && int_Officedetectbinarytype == 64 && int_OfficedetectprogramfilesX86 == 0 && int_detectbitnessx64 == 64)
		{
		str_Architecture="64-bit";
		int_setup3264=64;
		}
		else if (int_detectsysteminfo3264 == 64 && int_Officedetectbinarytype == 64 && int_OfficedetectprogramfilesX86 == 0)
		{
		str_Architecture="64-bit";
		int_setup3264=64;
		}
		else if (int_detectsysteminfo3264 == 64 && int_Officedetectbinarytype == 32 && int_OfficedetectprogramfilesX86 == 86)
		{
		str_Architecture="32-bit";
		int_setup3264=32;
		}
		else if (int_detectsysteminfo3264 == 64 && int_Officedetectbinarytype == 32)
		{
		str_Architecture="32-bit";
		int_setup3264=32;
		}
		else if (int_detectsysteminfo3264 == 32 && int_Officedetectbinarytype == 32 && int_OfficedetectprogramfilesX86 == 0)
		{
		str_Architecture="32-bit";
		int_setup3264=32;
		}
		else if (int_detectsysteminfo3264 == 32 && int_Officedetectbinarytype == 32)
		{
		str_Architecture="32-bit";
		int_setup3264=32;
		}
		else
		{
		str_Architecture="- null -";
		}

	

	strdlg_Text2_choice="The What'sBest!® version '"+str_Architecture+"' will be installed with a '"+str_Architecture+"' Excel®\n"+
	"version "+strdlg_OfficeVersionTarget+" in the following folder: ";
	// Same folder form that CheckOfficeInfo adds to the list.
	strdlg_Text3_location=strdlg_OfficeDirectory+"Library\\QuaraniaWB";
	strdlg_Text4_permissions="Account name: "+str_AccountName+", Account role: "+str_AccountRole+",\n"+
	"Directory permissions: "+str_DirectoryPermissions+", Directory access: "+str_DirectoryAccess+".";
	strdlg_Text5_advice="Clicking Exit will cancel the install. You may select to run the 'setup.exe' \n"+
	"directly from the \\Excel32bit or \\Excel64bit folder.";

	return 0;
	}

	///O365, 2016+2019, and 2019
	public void Differentiate_O365_2016_2019()
	{
	// Labels an Office 16.0 install from the value names under the current user's 16.0
	// Licensing\LicensingNext key. Any name containing 2019 gives 2019, otherwise one containing
	// o365 gives o365, otherwise 2019 again. A missing key gives 2016, and the starting label
	// stays only when the user base key is null.
	RegistryKey UserRegistryKey, subKey;
	string str_path1=string.Empty;
	bool bl_2019=false;
	bool bl_o365=false;



	///.............Licensing Product search


	str_OfficeVersions_differentiate="'365 (2016/2019)'";
	str_OfficeVersionTarget_differentiate="'365 (2016/2019)'";

	str_path1="SOFTWARE\\Microsoft\\Office\\16.0\\Common\\Licensing\\LicensingNext";


	if (System.Environment.Is64BitOperatingSystem is true)
	UserRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
	else
	UserRegistryKey=RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);

	if (UserRegistryKey != null)
		{
		subKey=UserRegistryKey.OpenSubKey(str_path1);

		if (subKey != null)
			{
			foreach (string KeyValue in subKey.GetValueNames())
				{
				if (KeyValue.IndexOf("2019", 0) != -1) { bl_2019=true; }
				if (KeyValue.IndexOf("o365", 0) != -1) { bl_o365=true; }
				}

			if (bl_2019 is true && bl_o365 is not false)
				{
				///is o365
				str_OfficeVersions_differentiate="'2019'";
				str_OfficeVersionTarget_differentiate="'2019'";
				}
			else
			if (bl_2019 is true)
				{
				str_OfficeVersions_differentiate="'2019'";
				str_OfficeVersionTarget_differentiate="'2019'";
				}
			else
			if (bl_o365 is true)
				{
				///is o365
				str_OfficeVersions_differentiate="'o365'";
				str_OfficeVersionTarget_differentiate="'o365'";
				}
			else
				{
				str_OfficeVersions_differentiate="'2019'";
				str_OfficeVersionTarget_differentiate="'2019'";
				}
			}
		else
			{
			str_OfficeVersions_differentiate="'2016'";
			str_OfficeVersionTarget_differentiate="'2016'";
			}

		if (subKey != null) subKey.Close();
		}

	if (UserRegistryKey != null) UserRegistryKey.Close();

	}

	/// <summary>
	/// Appends the path unless an entry equal to it (ignoring case) is already present, so each
	/// folder appears once; needs the list from InitializeAllData.
	/// </summary>
	public void ListFoldersQuaraniaWB(string pathQuaraniaWB)
	{
	bool bl_existe=false;

	foreach (string myFolderQuaraniaWB in lst_FolderQuaraniaWB_Information)
		{
		if (string.Compare(myFolderQuaraniaWB, pathQuaraniaWB, true) != 0)
			{
			bl_existe=false;
			}
			else
			{
			bl_existe=true;
			break;
			}
		}

	if (bl_existe is false)
		{
		lst_FolderQuaraniaWB_Information.Add(pathQuaraniaWB);
		}


	}

	}
}
