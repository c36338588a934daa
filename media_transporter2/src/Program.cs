/*
 * Starts the desktop application: it requires a command-line argument, migrates older user
 * settings, then sets up logging, visual styles, exception logging, configuration and UI culture,
 * and stops on an OS below major version 6. A named system mutex allows a single running copy. The
 * first copy starts the information packet listener, runs MainForm with the first argument until
 * it closes, then stops the listener and releases the mutex. A later copy instead looks for the
 * running process with the same executable path and brings its window forward. The static fields
 * hold the mutex, its name and the listener for the life of Main.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using SXRPC.RpcImpl;
using MvdsRpc;


namespace media_transporter2
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            //引数は1つのみ
            if (args == null || args.Count() == 0)
                return 0;
            // Only the first argument is used and any others are ignored; a null or empty argument
            // list ends with exit code 0 before any settings, logging or UI work.
            string arg0 = args[0];
            if (arg0 == null)
                return 0;

            //前バージョンのユーザー設定ファイルを移行する
            ImportVer1UserConfigIfExist();

            // Used only as the caption of the listener-failure warning; the other message boxes
            // take their caption from resources.
            string app_title = "garlatix Media Transporter E Model";
            // Paired with ApplicationExit below, which runs on both mutex branches; the early
            // returns for an unsupported OS or a failed mutex creation skip it.
            media_transporter2.DataStructure.SystemLog.ApplicationStart();

            // ビジュアル スタイルをコントロールに適用 V2.0.1〜 設定ダイアログを生成する前に置く
            Application.EnableVisualStyles();
            // Both calls must come before any window or control is created, because
            // SetCompatibleTextRenderingDefault throws once one exists; this is why they precede
            // the settings dialog setup.
            Application.SetCompatibleTextRenderingDefault(false);
            // Windows Forms アプリケーションで未処理の例外を処理 
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // With a ThreadException handler attached, exceptions on the UI message loop go to it
            // and the application keeps running instead of showing the default dialog; the
            // AppDomain handler only logs and cannot stop the process from terminating.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            //設定ファイルの初期化 V2.0.1〜 設定ダイアログを生成するまでに置く
            InitializeConfiguration();
            // Runs after InitializeConfiguration because it reads Settings.Default.UICulture,
            // which must first be upgraded or reset, and before any form exists so resources load
            // in the chosen culture.
            SetUiCultureOverride();

            //バージョンチェック
            var version = Environment.OSVersion;
            // A Windows NT platform with major version 5 (for example 5.1) is rejected, while 6.1
            // or 10.0 passes; non-NT platforms are always rejected.
            if (version.Platform != PlatformID.Win32NT || version.Version.Major < 6)
            {
                SystemLog.WriteLog("Unsupported OS version. (" + version.ToString() +")");
                MessageBox.Show(Properties.Resources.InvalidOSVersion, Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 0;
            }
            // 多重起動防止
            strAppConstName = @"Global\" + strAppConstName;
            try
            {
                // The Global\ prefix places the mutex in the machine-wide kernel namespace, so
                // copies started in other logon sessions also see it; any failure creating it is
                // treated as a duplicate start.
                mutexObject = new System.Threading.Mutex(false, strAppConstName);
            }
            catch(Exception ex)
            {
                SystemLog.WriteLog("Duplicate execution.", ex);
                MessageBox.Show(string.Format(Properties.Resources.DuplicateExecuteMessage, VersionInfo.ApplicationTitle), Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 0;
            }
            // A zero timeout tests without blocking; true means this process now owns the mutex
            // and is the first copy.
            if (mutexObject.WaitOne(0, false) == true)
            {
                // for MvdsRpc
                var listenerResult = InformationPacketListenerFactory.CreateStartedListener(out InfoPacketListener);
                // A listener failure is only logged and shown as a warning; startup continues into
                // the main form.
                if (listenerResult != InformationPacketListenerResult.Success)
                {
                    SystemLog.WriteLog("Information Packet Listener Initialize failed: " + listenerResult.ToString());
                    MessageBox.Show(Properties.Resources.ErrorFailedInitializeInformationPacket, app_title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }

                // Blocks until the main form closes, so the following steps run during shutdown.
                Application.Run(new MainForm(arg0));

                // for MvdsRpc
                InfoPacketListener.StopListen();

                // Mutex ownership is tied to the acquiring thread, so the release has to happen
                // here on the same main thread that called WaitOne.
                mutexObject.ReleaseMutex();
            }
            else
            {
                //既に起動中のアプリケーションがあればそのアプリケーションをフォアグラウンドに持ってくる
                var p = GetTransporerProcess();
                // Null when no other process has the same name and executable path, in which case
                // nothing is brought forward.
                if (p != null)
                {
                    SetForeGround(p.MainWindowHandle);
                }
            }

            media_transporter2.DataStructure.SystemLog.ApplicationExit();
            // Closes the handle on both branches; in the second branch the mutex was never owned,
            // so only the handle is released.
            mutexObject.Close();
            return 0;
        }



        /// <summary>
        /// 前バージョンのユーザー設定ファイルを移行する
        /// 前バージョンのユーザー設定ファイルが存在し、v2.0.1のユーザー設定ファイルが存在しない場合のみ実施する
        /// </summary>
        private static void ImportVer1UserConfigIfExist()
        {
            // Runs before InitializeConfiguration first reads Properties.Settings.Default, so the
            // copied file is the one the settings load on first access.
            var UserConfig = new UserConfig();
            string new_user_config_path = UserConfig.GetCurrentUserConfigPath(true);
            // An existing new-format file is never overwritten; the copy happens only when the new
            // file is absent and the old one exists.
            if (System.IO.File.Exists(new_user_config_path)) return;

            string ver1_user_config_path = UserConfig.GetOldUserConfigPath("garlatix technology, Inc.", "syverio-emodel.exe");
            if (System.IO.File.Exists(ver1_user_config_path))
            {
                System.IO.File.Copy(ver1_user_config_path, new_user_config_path);
            }
        }


        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Windows Forms アプリケーションで未処理の例外を処理 
            media_transporter2.DataStructure.SystemLog.WriteLog("Application.ThreadException detected.", e.Exception);
        }


        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is cast with as, so a thrown object that is not an Exception is
            // logged with a null exception.
            media_transporter2.DataStructure.SystemLog.WriteLog("AppDomain.CurrentDomain.UnhandledException detected.", e.ExceptionObject as Exception);
        }


        /// <summary>
        /// 言語を明示的に指定する
        /// 指定が設定ファイルに記載されていない場合はWindowsの言語選択に従う
        /// </summary>
        /// <returns>言語指定されていればtrue、未指定はfalse</returns>
        public static bool SetUiCultureOverride()
        {
            // An empty or whitespace value leaves the Windows UI language in effect and returns
            // false.
            var ci = media_transporter2.Properties.Settings.Default.UICulture;

            if (string.IsNullOrWhiteSpace(ci)) return false;

            try
            {
                // A name such as "ja-JP" succeeds; an unknown name throws in the constructor and
                // ends in the catch, returning false. Only the calling thread's UI culture
                // changes.
                var culture = new System.Globalization.CultureInfo(ci);
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 設定ファイル（Properties.Settings.Default）のすべての始まり
        /// </summary>
        public static void InitializeConfiguration()
        {
            // Only the Default and Reset states do work; any other state falls through with
            // settings untouched and just logs completion.
            switch (media_transporter2.Properties.Settings.Default.MasterConfigurationState)
            {
                //ビルド時の初期値のまま = ユーザー設定がない = アプリケーションのインストール後一度も起動していない
                case (int)ConfigurationState.Default:
                    //アンインストール、再インストールの場合、以前のユーザー設定が残っているのでそれを取り込む
                    media_transporter2.Properties.Settings.Default.Upgrade();

                    // After Upgrade the state holds whatever the previous version's settings
                    // stored; with no earlier settings it stays Default and is marked Initialized
                    // here, while an earlier Reset request wipes the imported values.
                    if (media_transporter2.Properties.Settings.Default.MasterConfigurationState != (int)ConfigurationState.Reset)
                    {
                        //ユーザー設定を書き出すために設定を変更する
                        media_transporter2.Properties.Settings.Default.MasterConfigurationState = (int)ConfigurationState.Initialized;
                        SystemLog.WriteLog("Upgrade configuration from older version.");
                    }
                    else
                    {
                        media_transporter2.Properties.Settings.Default.Reset();
                        media_transporter2.Properties.Settings.Default.MasterConfigurationState = (int)ConfigurationState.Initialized;

                        SystemLog.WriteLog("Reset configuration.");
                    }
                    break;
                //リセットが指定されたstateの場合、ResetしてUpgradeしない
                case (int)ConfigurationState.Reset:
                    // Reset state skips Upgrade entirely, so no earlier values are imported before
                    // the defaults are restored.
                    media_transporter2.Properties.Settings.Default.Reset();
                    media_transporter2.Properties.Settings.Default.MasterConfigurationState = (int)ConfigurationState.Initialized;

                    SystemLog.WriteLog("Reset configuration.");
                    break;
            }


            SystemLog.WriteLog("InitializeConfiguration complete.");
        }

        /// <summary>
        /// 別のパスに保存されたコンフィグを読み込みたい場合に利用する
        /// </summary>
        private static void LoadAnotherPathConfiguration()
        {
            const string ANOTHER_COMPANY_DOMAIN_1 = "media-transporter2";
            const string ANOTHER_COMPANY_DOMAIN_2 = "garlatix-media-transporter";
            const string ANOTHER_COMPANY_NAME = "garlatix_technology,_Inc";

            string current_version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            string new_path = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            string another_dir = new_path.Replace("\\" + current_version + "\\user.config", "");
            //フォルダが既にある場合は何もしない
            if (System.IO.Directory.Exists(another_dir)) return;

            System.IO.FileInfo[] files;

            //別パスのユーザー設定ファイルがあるかどうかを見る
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + ANOTHER_COMPANY_NAME);
                // A missing folder makes GetFiles throw, which the catch turns into a silent
                // return.
                files = di.GetFiles("user.config", System.IO.SearchOption.AllDirectories);
            }
            catch
            {
                //エラーしても続行する
                return;
            }
            DateTime last_update = DateTime.MinValue;
            System.IO.FileInfo target_file = null;
            foreach(var file in files)
            {
                if ((file.FullName.Contains(ANOTHER_COMPANY_DOMAIN_1) == false)
                 && (file.FullName.Contains(ANOTHER_COMPANY_DOMAIN_2) == false)) continue;

                // Keeps the most recently written user.config whose path contains either domain
                // string; ties keep the first found, and the strict comparison means a file dated
                // DateTime.MinValue is never picked.
                if (file.LastWriteTime > last_update)
                {
                    last_update = file.LastWriteTime;
                    target_file = file;
                }
            }
            if (target_file == null) return;

            //ユーザー設定ファイルをDefaultから新しいユーザ設定に書き換える
            System.IO.Directory.CreateDirectory(another_dir + "\\" + current_version);
            // The version folder is created first so the copy has a destination, and Reload then
            // makes Settings.Default re-read the copied values.
            System.IO.File.Copy(target_file.FullName, new_path);
            media_transporter2.Properties.Settings.Default.Reload();
        }


        private class NativeMethods
        {
            /// <summary>
            /// Win32 ShowWindow commands: 5 shows the window in its current state, 9 restores it
            /// from minimized or maximized.
            /// </summary>
            public const int SW_SHOW = 5;
            public const int SW_RESTORE = 9;

            [System.Runtime.InteropServices.DllImport("USER32.DLL", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
            public static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);

            [System.Runtime.InteropServices.DllImport("USER32.DLL")]
            public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint procId);

            [System.Runtime.InteropServices.DllImport("USER32.DLL")]
            public static extern int EnumWindows(EnumerateWindowsCallback lpEnumFunc, int lParam);

            /// <summary>
            /// For EnumWindows, a nonzero return continues the enumeration and zero stops it.
            /// </summary>
            public delegate int EnumerateWindowsCallback(IntPtr hWnd, int lParam);

            [System.Runtime.InteropServices.DllImport("USER32.DLL")]
            public static extern bool IsZoomed(IntPtr hWnd);

            [System.Runtime.InteropServices.DllImport("USER32.DLL")]
            public static extern bool SetForegroundWindow(IntPtr hWnd);

            [System.Runtime.InteropServices.DllImport("USER32.DLL")]
            public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        }
        private static System.Diagnostics.Process GetTransporerProcess()
        {
            //現在稼働中のトランスポーター系アプリケーションを走査する
            var thisProcess = System.Diagnostics.Process.GetCurrentProcess();
            var thisProcessId = thisProcess.Id;

            // Candidates share this process's name; the running copy is the first one, other than
            // this process, whose executable path matches case-insensitively, so a same-named
            // program in another folder is skipped.
            foreach (var p in System.Diagnostics.Process.GetProcessesByName(thisProcess.ProcessName))
            {
                //自プロセスは除く
                if (p.Id == thisProcessId)
                    continue;

                //フルパスが一致しているか確認する
                if (0 != string.Compare(p.MainModule.FileName, thisProcess.MainModule.FileName, true))
                    continue;

                return p;
            }
            return null;
        }

        private static void SetForeGround(IntPtr hWnd)
        {
            // A maximized window gets SW_SHOW so it stays maximized, since SW_RESTORE would shrink
            // it; otherwise SW_RESTORE un-minimizes it. ShowWindowAsync posts the request without
            // waiting on the other process's UI thread.
            if (NativeMethods.IsZoomed(hWnd))
            {
                //最大化してたらそのまま表示して
                NativeMethods.ShowWindowAsync(hWnd, NativeMethods.SW_SHOW);
            }
            else
            {
                //アイコン化してたら戻して
                NativeMethods.ShowWindowAsync(hWnd, NativeMethods.SW_RESTORE);
            }
            //フォアグラウンドに持ってくる
            NativeMethods.SetForegroundWindow(hWnd);
        }

        /// <summary>
        ///多重起動を防ぐ
        /// </summary>
        private static System.Threading.Mutex mutexObject;
        /// <summary>
        /// Main prefixes this with Global\ before creating the mutex.
        /// </summary>
        private static string strAppConstName = "SILEXTECHNOLOGY_MEDIA_TRANSPORTER_EMODEL_MUTEX";
        /// <summary>
        /// Filled through the out parameter of CreateStartedListener and stopped after
        /// Application.Run returns.
        /// </summary>
        public static InformationPacketListener InfoPacketListener;
    }
}
