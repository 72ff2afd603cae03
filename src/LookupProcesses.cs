/*
 * Finds running setup launcher, solver and Excel processes and closes them before installation.
 * InitializeAllData takes one snapshot of all processes and stores matching ids and names in three
 * zero-terminated arrays. Each Detect method then walks its own array. The solver and Excel ones
 * first ask the user to close open work, then close the window and kill the process.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SetupInstall
{
class LookupProcesses
	{
	private bool bl_SetupLauncherProcess;
	private int[] arr_SetupLauncherProcessId;
	private string[] arr_SetupLauncherProcessName;

	private bool bl_WhatsBestProcess;
	private int[] arr_WhatsBestProcessId;
	private string[] arr_WhatsBestProcessName;

	private bool bl_ExcelProcess;
	private int[] arr_ExcelProcessId;
	private string[] arr_ExcelProcessName;

	public void InitializeAllData()
	{
	int int_Index=0;
	bl_SetupLauncherProcess=false;
	bl_WhatsBestProcess=false;
	bl_ExcelProcess=false;

	int int_setupcount=0;
	int int_bestcount=0;
	int int_excelcount=0;
	int int_Windowindex=0;
	int int_Subindex=0;
	string myModuleName=string.Empty;
	string myProcessName=string.Empty;
	string myWindowName=string.Empty;
	string myProcessPath=string.Empty;
	Process[] totalProcesses=Process.GetProcesses();
	int_Index=totalProcesses.Length;

	// Sized at process count plus 5, so at least five zero slots follow the last recorded id; the
	// Detect loops stop at the first zero.
	arr_SetupLauncherProcessId=new int[int_Index+5];
	arr_SetupLauncherProcessName=new string[int_Index+5];
	arr_WhatsBestProcessId=new int[int_Index+5];
	arr_WhatsBestProcessName=new string[int_Index+5];
	arr_ExcelProcessId=new int[int_Index+5];
	arr_ExcelProcessName=new string[int_Index+5];

	foreach (Process myProcess in totalProcesses)
		{
		myProcessPath=string.Empty;
		// MainModule can throw for processes this account cannot inspect; the module name is then
		// left empty.
		try
			{
			myModuleName=myProcess.MainModule.ModuleName.ToString();
			}
		catch (Exception myEx)
			{
			myModuleName=string.Empty;
			myProcessPath=myEx.Message;
			}

		myProcessName=myProcess.ProcessName;
		myWindowName=myProcess.MainWindowTitle;

		///search for running setup
		int_Index=myModuleName.IndexOf("setup.exe", 0, myModuleName.Length);
		int_Subindex=myProcessName.IndexOf("setup", 0, myProcessName.Length);
		int_Windowindex=myWindowName.IndexOf("What'sBest!", 0, myWindowName.Length);
		// A launcher match needs a process name containing setup and a window title containing
		// What'sBest!.
		if (int_Subindex != -1 && int_Windowindex != -1)
			{
			bl_SetupLauncherProcess=true;
			arr_SetupLauncherProcessId[int_setupcount]=myProcess.Id;
			arr_SetupLauncherProcessName[int_setupcount++]=myProcessName;
			}

		///search for running What'sBest!
		int_Index=myProcessName.IndexOf("wboptlink", 0, myProcessName.Length);
		int_Subindex=myWindowName.IndexOf("What'sBest!", 0, myWindowName.Length);
		if (int_Index != -1 && int_Subindex != -1)
			{
			bl_WhatsBestProcess=true;
			arr_WhatsBestProcessId[int_bestcount]=myProcess.Id;
			arr_WhatsBestProcessName[int_bestcount++]=myProcessName;
			}

		///search for running Excel
		int_Index=myProcessName.IndexOf("EXCEL", 0, myProcessName.Length);
		int_Subindex=myWindowName.IndexOf("Excel", 0, myWindowName.Length);
		if (int_Index != -1 && int_Subindex != -1)
			{
			bl_ExcelProcess=true;
			arr_ExcelProcessId[int_excelcount]=myProcess.Id;
			arr_ExcelProcessName[int_excelcount++]=myProcessName;	
			}
		}
	}

	/// <summary>
	/// Runs only when a launcher was recorded, so slot 0 holds a real id. Each entry gets a close
	/// request, then the first process returned for that name is killed. Errors are caught per
	/// entry, so the loop moves on to the next id.
	/// </summary>
	public int DetectInstallShieldProcess()
	{
	string myResult=string.Empty;
	Process myGetProcess;
	Process[] GetProcessByName;
	bool bl_routine=true;
	int int_Index=0;

	if (bl_SetupLauncherProcess)
		{
		do
		{
		myResult=string.Empty;

		try
			{
			myGetProcess=Process.GetProcessById(arr_SetupLauncherProcessId[int_Index]);
			GetProcessByName=Process.GetProcessesByName(arr_SetupLauncherProcessName[int_Index]);

			myGetProcess.CloseMainWindow();

			myGetProcess.Refresh();

			myGetProcess.Close();

			GetProcessByName[0].Kill();
			}
		catch (Exception myEx)
			{
			myResult=myEx.Message;
			}

		// The loop ends at the first zero id, which the oversized array guarantees.
		int_Index++;
		if (arr_SetupLauncherProcessId[int_Index] == 0)
			{
			bl_routine=false;
			}

		} while (bl_routine);

		} /// end bl_SetupLauncherProcess

	return 0;
	}

	/// <summary>
	/// Shows a blocking message for each recorded solver process. After OK, if the first process of
	/// that name is still running, it asks the window to close, waits up to 3000 ms, then kills it.
	/// </summary>
	public int DetectWhatsBestProcess()
	{
	string myResult=string.Empty;
	Process myGetProcess;
	Process[] GetProcessByName;
	bool bl_routine=true;
	int int_Index=0;

	if (bl_WhatsBestProcess)
		{
		do
		{
		myResult=string.Empty;

		try
			{
			myGetProcess=Process.GetProcessById(arr_WhatsBestProcessId[int_Index]);
			GetProcessByName=Process.GetProcessesByName(arr_WhatsBestProcessName[int_Index]);
			myResult=myGetProcess.MainWindowTitle.ToString()+" ; "+myGetProcess.ProcessName.ToString()+" ; "+myGetProcess.Handle.ToString()+" ; "+
			GetProcessByName[0].Handle.ToString();

			MessageBox.Show("What'sBest! solver is still running.\n\nPlease close any active workbook to continue installation,"+
			"\nthen select 'OK'.", "QUARANIA Systems Inc - What'sBest!® - Installation", MessageBoxButtons.OK);

				if (GetProcessByName[0].HasExited is not true)
					{
					myGetProcess.CloseMainWindow();

					myGetProcess.WaitForExit(3000);

					myGetProcess.Refresh();

					myGetProcess.Close();

					GetProcessByName[0].Kill();
					}
			}
		catch (Exception myEx)
			{
			myResult=myEx.Message;
			}

		int_Index++;
		if (arr_WhatsBestProcessId[int_Index] == 0)
			{
			bl_routine=false;
			}

		} while (bl_routine);

		} /// end bl_WhatsBestProcess



	return 0;
	}

	/// <summary>
	/// Same sequence as DetectWhatsBestProcess, applied to the recorded Excel processes.
	/// </summary>
	public int DetectExcelProcess()
	{
	string myResult=string.Empty;
	Process myGetProcess;
	Process[] GetProcessByName;
	bool bl_routine=true;
	int int_Index=0;

	if (bl_ExcelProcess)
		{
		do
		{
		myResult=string.Empty;

		try
			{
			myGetProcess=Process.GetProcessById(arr_ExcelProcessId[int_Index]);
			GetProcessByName=Process.GetProcessesByName(arr_ExcelProcessName[int_Index]);

			MessageBox.Show("Excel® is still running.\n\nPlease close any open workbook to continue installation,"+
			"\nthen select 'OK'.", "QUARANIA Systems Inc - What'sBest!® - Installation", MessageBoxButtons.OK);

				if (GetProcessByName[0].HasExited is not true)
					{
					myGetProcess.CloseMainWindow();

					myGetProcess.WaitForExit(3000);

					myGetProcess.Refresh();

					myGetProcess.Close();

					GetProcessByName[0].Kill();
					}
			}
		catch (Exception myEx)
			{
			myResult=myEx.Message;
			}

		int_Index++;
		if (arr_ExcelProcessId[int_Index] == 0)
			{
			bl_routine=false;
			}

		} while (bl_routine);

		} /// end bl_ExcelProcess

	return 0;
	}

	}
}
