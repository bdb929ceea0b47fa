/*
 * Process entry point that keeps a single instance, starts a helper process and the tray, then
 * runs App. A second launch signals the running instance and returns. The first command-line
 * argument selects one of three paths: first-run mode, a tray-only start, or a normal launch. The
 * static fields IsFirstRun, SplashScreenMode and CmdPara are set here and read by App after
 * StartApp runs.
 */
using DravoVel.Assist.Explorer;
using DravoVel.Assist.Native;
using DravoVel.Communication.Tray;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.WinUI.View;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace DravoVel.WinUI
{
    public class DravoVelStartup
    {
        public static DateTime dtm1;
        public static DateTime dtm2;
        public static bool IsFirstRun = false;
        public static SplashScreenMode SplashScreenMode;
        public static string CmdPara;

        /// <summary>
        /// The mutex is held in a static field so it stays referenced for the whole process. The
        /// constructor asks for initial ownership.
        /// </summary>
        private static Mutex _singleInstanceMutex;

        [STAThread]
        public static void Main(String[] args)
        {
            dtm1 = DateTime.Now;
            Logs.Log("DravoVelStartup Main Startup");
            AppConfiguration.Instance.ReadConfigToMemory();

            _singleInstanceMutex = new Mutex(true, "UniqueMutexDravoVel", out bool createdNew);
            if (!createdNew)
            {
                Logs.Log("App OnStartup DravoVel exist");
                ActiveMainWindow();
                return;
            }
            Logs.Log("DravoVelStartup Main Startup Args: "+string.Join(" ", args));
            // Only the first argument is used. With no arguments cmd is null and matches none of
            // the commands below.
            string cmd = args?.FirstOrDefault();
            // The first launch goes on like any other: model service, tray, then the app.
            if ("dravovel:firstlaunch" == cmd)
            {
                IsFirstRun = true;
            }

            // Runs before the tray check, so even a tray-only launch starts the helper.
            StartupLLM();

            // If the tray is already running, App skips the splash screen. Otherwise this process
            // shows the tray first.
            if (TrayControl.IsLacunched()) {
                SplashScreenMode = SplashScreenMode.Tray;
            } else {
                SplashScreenMode = SplashScreenMode.Standard;
                TrayControl.ShowTray();
            }
            // A tray-only launch returns here, so no WPF application is created.
            if("dravovel:tray" == cmd)
            {
                Logs.Log("DravoVelStartup Main Tray");
                return;
            }
            if ("dravovel:traylaunch" == cmd)
            {
                Logs.Log("DravoVelStartup Launch from tray");
            }
            
            CmdPara = cmd;
            StartApp();
        }

        private static void StartApp()
        {
            var app = new App();
            var resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("pack://application:,,,/DravoVel.WinUI;component/Theme/ResourceDictionary.xaml", UriKind.RelativeOrAbsolute);
            app.Resources.MergedDictionaries.Add(resourceDictionary);
            app.ShutdownMode = ShutdownMode.OnMainWindowClose;
            app.Exit += App_Exit;
            // Run blocks until the application shuts down, and App_Exit then ends the process.
            app.Run();
        }

        private static void StartupLLM()
        {
            try
            {
                // If a pfmService process exists nothing is started. Otherwise DravoVel.Invoke.exe
                // from the application folder is launched. Failures are only logged, and startup
                // continues.
                var processes = Process.GetProcessesByName("pfmService");
                if (processes.Length > 0)
                {
                    Logs.Log("DravoVelStartup StartupLLM is exist");
                    return;
                }

                Logs.Log("DravoVelStartup StartupLLM Not exist");
                string invokePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoVel.Invoke.exe");
                Process.Start(invokePath);
                Logs.Log($"DravoVelStartup StartupLLM Start path:{invokePath}");
            }
            catch (Exception ex)
            {
                Logs.Log($"DravoVelStartup StartupLLM Exception: {ex.Message}");
            }
        }

        private static void App_Exit(object sender, ExitEventArgs e)
        {
            Logs.Log("DravoVelStartup App_Exit");
            // Ends the whole process with code 0 as soon as the WPF application exits.
            Environment.Exit(0);
        }

        private static void ActiveMainWindow()
        {
            Logs.Log("App ActiveMainWindow Begin");
            Process[] allProcesses = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            // The running instance is the first process with the same name and a different ID. If
            // there is none, nothing is activated.
            var otherProcess = allProcesses.FirstOrDefault(p => p.Id != Process.GetCurrentProcess().Id);
            if (otherProcess == null)
            {
                return;
            }

            IntPtr hwnd = otherProcess.MainWindowHandle;
            // MainWindowHandle is zero when that process has no main window, and then nothing is
            // sent.
            if (hwnd == IntPtr.Zero)
            {
                Logs.Log("App ActiveMainWindow Handler error");
                return;
            }

            Logs.Log($"App ActiveMainWindow Handle: {hwnd.ToString()}");
            WindowsNativeControl.SendMessage((int)hwnd, string.Empty);
            Logs.Log("App ActiveMainWindow End");
        }
    }
}
