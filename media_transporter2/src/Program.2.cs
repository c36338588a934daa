/*
 * Starts the Windows Forms application as a single instance per machine. Main sets up logging and
 * exception logging, prepares the user configuration and UI culture, and rejects unsupported
 * platforms. A named mutex then decides the path: the instance that acquires it starts the
 * information packet listener, runs MainForm, then stops the listener and releases the mutex. Any
 * later instance instead looks for the running process started from the same executable file and
 * brings its main window to the front.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.ServiceModel;
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using MvdsRpc;

namespace media_transporter2
{
	/// <summary>
	/// The entry point of the GARLATIX Media Transporter E Model Application.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Base mutex name; Main prefixes it with "Global\\" so the mutex is shared across all
		/// logon sessions, not just the current one.
		/// </summary>
		private	static string	strAppConstName = "SILEXTECHNOLOGY_MEDIA_TRANSPORTER_EMODEL_MUTEX";

		private static Mutex mutexObject;
		/// <summary>
		/// Set by the listener factory in Main and kept public so other code can reach the running
		/// listener.
		/// </summary>
		public static InformationPacketListener InfoPacketListener;

		private class NativeMethods
		{
			public delegate int EnumerateWindowsCallback(IntPtr hWnd, int lParam);

			public const int SW_SHOW = 5;	 // wShowWindow  5
			public const int SW_RESTORE = 9; // wShowWindow  9

			[System.Runtime.InteropServices.DllImport("USER32.DLL", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
			public static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);
			[System.Runtime.InteropServices.DllImport("USER32.DLL")]
			public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint procId);
			[System.Runtime.InteropServices.DllImport("USER32.DLL")]
			public static extern bool IsZoomed(IntPtr hWnd);
			[System.Runtime.InteropServices.DllImport("USER32.DLL")]
			public static extern int EnumWindows(EnumerateWindowsCallback lpEnumFunc, int lParam);
			[System.Runtime.InteropServices.DllImport("USER32.DLL")]
			public static extern bool SetForegroundWindow(IntPtr hWnd);
			[System.Runtime.InteropServices.DllImport("USER32.DLL")]
			public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
		}
 
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static int Main()
		{
			string appName = "garlatix Media Transporter E Model";

			SystemLog.ApplicationStart();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

            //UnhandledException
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            // Must run before SetUiCultureOverride, because the culture is read from settings that
            // this call may upgrade or reset.
            InitializeConfiguration();
            SetUiCultureOverride();

			//check operating system
			// Elsewhere than on Windows, the Mono runtime stands in for Windows.
			OperatingSystem osInfo = System.Environment.OSVersion;
			// On Windows NT the major version must be at least 6, so Windows XP (5.1) is refused;
			// on any other platform the check passes only if the Mono.Runtime type can be loaded.
			if (osInfo.Platform == PlatformID.Win32NT ? osInfo.Version.Major < 6 : Type.GetType("Mono.Runtime") == null)
			{	
                SystemLog.WriteLog("Unsupported OS version. (" + osInfo.ToString() + ")");
                MessageBox.Show(Resources.InvalidOSVersion, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 0;
			}

			strAppConstName = "Global\\" + strAppConstName;
			try
			{
                // Created without initial ownership; if creating or opening it throws, this is
                // treated as a duplicate launch.
                mutexObject = new Mutex(false, strAppConstName);
            }
			catch (Exception excpt)
			{
                SystemLog.WriteLog("Duplicate execution.", excpt);
                MessageBox.Show(string.Format(Resources.DuplicateExecuteMessage, VersionInfo.ApplicationTitle), Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 0;
            }

			// A zero timeout makes this a non-blocking test: true means this process now owns the
			// mutex and is the first instance.
			if (mutexObject.WaitOne(0, false))
            {
				// Initialize Information Packet Listeber..
				InformationPacketListenerResult result = InformationPacketListenerFactory.CreateStartedListener(out InfoPacketListener);
				// A failed listener start is only reported as a warning; the main window still
				// runs.
				if (result != InformationPacketListenerResult.Success)
				{
                    SystemLog.WriteLog("Information Packet Listener Initialize failed: " + result.ToString());
                    //ErrorFailedInitializeInformationPacket
                    MessageBox.Show(Resources.ErrorFailedInitializeInformationPacket, appName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// Run the Main Window
				Application.Run(new MainForm());

				// Reached once the main form closes; releasing the mutex lets the next launch
				// become the first instance again.
				InfoPacketListener.StopListen();
				mutexObject.ReleaseMutex();
			}
			else
			{
				// Activate Another Window.
				Process existsTransporter = GetTransporerProcess();
				// Null when no other process with the same name and executable path was found, in
				// which case this instance just exits.
				if (existsTransporter != null){
					SetForeGround(existsTransporter.MainWindowHandle);
				}
			}

            SystemLog.ApplicationExit();
			// Runs on both the owner and duplicate paths to free the mutex handle.
			mutexObject.Close();
			return 0;
		}

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            SystemLog.WriteLog("Application.ThreadException detected.", e.Exception);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is cast with "as", so a thrown object that is not an Exception is
            // logged without exception details.
            SystemLog.WriteLog("AppDomain.CurrentDomain.UnhandledException detected.", e.ExceptionObject as Exception);
        }

		/// <summary>
		/// Applies the UI culture stored in the settings.
		/// </summary>
		/// <returns>true when the culture was applied</returns>
		public static bool SetUiCultureOverride()
		{
			string uiCulture = Settings.Default.UICulture;
			// An empty or whitespace setting leaves the system's UI culture in place.
			if (string.IsNullOrWhiteSpace(uiCulture))
			{
				return false;
			}
			// An unknown culture name makes the constructor throw, which is swallowed and reported
			// as false.
			try
			{
				CultureInfo culture = new CultureInfo(uiCulture);
				Thread.CurrentThread.CurrentUICulture = culture;
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Upgrades or resets the user configuration.
		/// </summary>
		public static void InitializeConfiguration()
		{
			// -1 forces a reset, 0 triggers an upgrade from the previous version's settings, and
			// any other value leaves the settings untouched.
			int state = Settings.Default.MasterConfigurationState;
			bool reset = false;
			if (state == -1)
			{
				reset = true;
			}
			else if (state == 0)
			{
				Settings.Default.Upgrade();
				// Upgrade copies the older settings, including this state; if the copied value is
				// -1 the reset path runs instead of marking the settings as upgraded.
				if (Settings.Default.MasterConfigurationState != -1)
				{
					Settings.Default.MasterConfigurationState = 1;
					SystemLog.WriteLog("Upgrade configuration from older version.");
				}
				else
				{
					reset = true;
				}
			}
			if (reset)
			{
				Settings.Default.Reset();
				// Marking the state as 1 after the defaults are restored means neither the upgrade
				// nor the reset branch runs again on the next start.
				Settings.Default.MasterConfigurationState = 1;
				SystemLog.WriteLog("Reset configuration.");
			}
			SystemLog.WriteLog("InitializeConfiguration complete.");
		}

        /// <summary>
		/// Get Transporer Process
		/// </summary>
        /// <returns>Transporter Process</returns>
        private static Process GetTransporerProcess()
        {
			Process currentProcess = Process.GetCurrentProcess();
			int currentProcessId = currentProcess.Id;
			foreach (Process proc in Process.GetProcessesByName(currentProcess.ProcessName))
			{
				if (proc.Id != currentProcessId)
				{
					// Paths are compared case-insensitively, so a process with the same name
					// started from another folder is not matched.
					if(string.Compare(proc.MainModule.FileName, currentProcess.MainModule.FileName, true) == 0)
					{
						return proc;
					}
				}
			}
            return null;
		}

		/// <summary>
		/// Set Forefront When already Execute
		/// </summary>
		/// <param name="hWnd">IntPtr</param>
		private static void SetForeGround(IntPtr hWnd)
		{
			// A maximized window is only shown so it stays maximized; otherwise SW_RESTORE brings
			// a minimized window back to its normal size.
			if (NativeMethods.IsZoomed(hWnd))
			{
				NativeMethods.ShowWindowAsync(hWnd, NativeMethods.SW_SHOW);
			}
			else
			{
				NativeMethods.ShowWindowAsync(hWnd, NativeMethods.SW_RESTORE);
			}
			NativeMethods.SetForegroundWindow(hWnd);
		}
	}
}
