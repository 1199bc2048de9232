/*
 * Starts the program. It picks the UI culture from the ConfigRegist settings and copies it to
 * ErrMsg. It then takes a named system-wide mutex so that only one instance runs. A second launch
 * finds the mutex already owned, brings the running instance's window forward through WakeupWindow
 * and exits; the first instance loads the error messages and runs OperationForm.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using PCApp.Logic;


namespace PCApp
{
    /// <summary>
    /// Main目のクラス
    /// </summary>
    static class PCApplication
    {
        /// <summary>
        /// ミューテックス
        /// </summary>
        private static Mutex _mutex = null;

        /// <summary>
        /// Main
        /// </summary>
        [STAThread]
        static void Main()
        {
            /***** 言語設定 ******/
            ConfigRegist reg = new ConfigRegist();
            // When SettingFirstBoot is true, the saved culture name is applied, and an empty name
            // keeps the thread's default UI culture. When it is false, the UI is set to English.
            if(reg.SettingFirstBoot)
            {
                if(reg.SettingData.coltuerLangName.Length!=0)
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new 
                    	System.Globalization.CultureInfo(reg.SettingData.coltuerLangName);
                }
            }
            else
            {
                String locale = "en";
                System.Threading.Thread.CurrentThread.CurrentUICulture = new 
                	System.Globalization.CultureInfo(locale);
            }
             // Copied after the culture is chosen so that ErrMsg uses the same culture as the rest
             // of the UI.
             PCApp.Forms.ErrMsg.colture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            bool first;

            // The first instance creates and owns the mutex, and the static field keeps it
            // referenced for as long as Application.Run runs.
            _mutex = new Mutex(
                true,
                "VALBETOPCCAP",
                out first);
            // first is false when another process already owns the mutex. The result of
            // WakeupWindow is not used here.
            if (!first)
            {
                WakeupWindow();
                return;
            }

            /***** メイン画面表示 *****/
            Application.EnableVisualStyles();
            PCApp.Forms.ErrMsg.LoadFromXmlFile();
            Application.Run(new PCApp.Forms.OperationForm());
        }

        /// <summary>
        /// 現在立ち上がっているアプリケーションを起動
        /// </summary>
        /// <returns>復元の成否</returns>
        private static bool WakeupWindow()
        {
            bool result;

            // このプロセス
            Process currentProcess = Process.GetCurrentProcess();
            // プロセスを取得
            Process[] pArr = Process.GetProcessesByName(currentProcess.ProcessName);

            Process procOther = null;

            // Matches on the executable's full path, not only the process name, so a program with
            // the same name in another location is skipped. The first match wins.
            foreach (Process p in pArr)
            {
                // 同じプロセスはスキップ
                if (p.Id == currentProcess.Id) continue;

                // アプリケーション単位で排除
                if (p.MainModule.FileName == currentProcess.MainModule.FileName)
                {
                    procOther = p;

                    break;
                }
            }

            // With no other matching process, nothing is shown and the result is false.
            if (procOther != null)
            {
                // 元に戻す
                if (WindowsAPI.IsIconic(procOther.MainWindowHandle))
                {
                    // Only a minimised window is restored; in both cases SetForegroundWindow is
                    // then called on the window.
                    WindowsAPI.ShowWindowAsync(procOther.MainWindowHandle, WindowsAPI.ShowWindowEnum.SW_RESTORE);
                }

                // アクティブにする
                result = WindowsAPI.SetForegroundWindow(procOther.MainWindowHandle);
            }
            else
            {
                result = false;
            }

            return result;
        }
    }
}
