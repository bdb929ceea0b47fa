/*
 * Runs the WPF application once DravoVelStartup.Main has chosen how to start. OnStartup hooks
 * three global exception handlers and calls EnterApp. EnterApp does one of three things: on first
 * run it briefly shows a hidden main window, it opens ExplorerWindow, or it runs InitUI. InitUI
 * shows an optional splash screen, creates the main window handle for LudpNativeControl, shows the
 * main window and records launch events. GetExplorerStatusAsync fills the sn and mtm fields that
 * ExplorerWindow later receives.
 */
using DravoVel.Assist;
using DravoVel.Assist.CloudService;
using DravoVel.Assist.Explorer;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Ludp;
using DravoVel.Framework;
using DravoVel.Localization;
using DravoVel.ViewModel.Global;
using DravoVel.WinUI.View;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;
using DeviceInformation = Evritra.VantageService.Utilities.DeviceInformation;
using DravoVel.Communication.Tray;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Configuration;

namespace DravoVel.WinUI
{
    public class App : Application
    {
        private DravoVelMainWindow _dravoVelMainWindow;
        private SplashScreenWindow _splashWindow;
        private ExplorerWindow _explorerWindow;
        
        /// <summary>
        /// Each entry is matched as a substring of the device MTM in GetExplorerStatusAsync. A
        /// match returns status 0 without asking the explorer service.
        /// </summary>
        private List<string> _whiteList = new List<string> { "21N50000CD", "21N50006CD", "21N5001XCD", "21KUA00BCD", "21KU0000CD", "21KUA006CD", "21KU0002CD", "21KUA007CD", "21KUA003CD", "21KU0003CD", "21KUA004CD", "21KUA000CD" };
        /// <summary>
        /// Unlike _whiteList, an entry here must equal the device MT exactly.
        /// </summary>
        private List<string> _mtWhiteList = new List<string> { "83EJ", "83EH" };

        /// <summary>
        /// Both stay empty until GetExplorerStatusAsync runs, and EnterApp passes both to
        /// ExplorerWindow.
        /// </summary>
        private string sn = string.Empty;
        private string mtm = string.Empty;

        public App()
        {
            // Set in the constructor, before OnStartup creates any window, so every text box the
            // process builds sees the switch as false.
            AppContext.SetSwitch("Switch.System.Windows.Controls.Text.UseAdornerForTextboxSelectionRendering", false);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            Logs.Log("App OnStartup");
            base.OnStartup(e);

            // Turns off hardware rendering for every WPF window in the process.
            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            // All three handlers log. Only the dispatcher handler also marks its exception
            // handled.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            EnterApp();
        }

        /// <summary>
        /// This is async void, so OnStartup does not wait for it. The chosen window appears only
        /// after GetExplorerStatusAsync completes.
        /// </summary>
        private async void EnterApp()
        {
            Logs.Log("App EnterApp Begin");
            CultureInfoManager.Init();
            CultureInfoManager.SetProductCulture(CultureInfoManager.CurrentUICulture);

            if (DravoVelStartup.IsFirstRun)
            {
                FirstRunInitUI();
            }
            else
            {
                // 体验计划：未开启(0)或已通过(3)进入主界面，否则显示申请（及审核状态）窗口
                int explorerStatus = await GetExplorerStatusAsync();
                if (explorerStatus == 0 || explorerStatus == 3)
                {
                    InitUI();
                }
                else
                {
                    // sn and mtm were filled by the GetExplorerStatusAsync call just above.
                    _explorerWindow = new ExplorerWindow(explorerStatus, sn, mtm);
                    _explorerWindow.Show();
                }
            }

            Logs.Log("App EnterApp End");
        }

        public void FirstRunInitUI()
        {
            _dravoVelMainWindow = new DravoVelMainWindow();
            _dravoVelMainWindow.ShowInTaskbar = false;
            // Left = 100000 places the window far to the right of normal screens, so it is shown
            // and loaded but not seen. The background task below then ends the whole process after
            // 5 seconds with exit code 0.
            _dravoVelMainWindow.Left = 100000;
            _dravoVelMainWindow.Show();
            Application.Current.MainWindow = _dravoVelMainWindow;

            Task.Run(() =>
            {
                Thread.Sleep(5000);
                Environment.Exit(0);
            });
        }

        public async void InitUI()
        {
            _ = CloudInterfaceHelper.GetInstance();
            _dravoVelMainWindow = new DravoVelMainWindow();

            // In tray mode no splash window exists. Otherwise the splash closes 400 ms after the
            // main window has loaded, so the two windows overlap briefly.
            _dravoVelMainWindow.Loaded += async (object sender, RoutedEventArgs e) =>
            {
                if (DravoVelStartup.SplashScreenMode != SplashScreenMode.Tray)
                {
                    await Task.Delay(400);
                    _splashWindow?.Close();
                };
            };

            if (DravoVelStartup.SplashScreenMode != SplashScreenMode.Tray)
            {
                // Display the SplashScreenWindow first.
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                var splashWindowTcs = new TaskCompletionSource<bool>();
                _splashWindow = new SplashScreenWindow(DravoVelStartup.SplashScreenMode);
                _splashWindow.SplashScreenReady += () => splashWindowTcs.SetResult(true);
                _splashWindow.Show();
                Application.Current.MainWindow = _splashWindow;
                // The main window is not shown until the splash raises SplashScreenReady.
                await splashWindowTcs.Task;
            }

            // Set before StartLudp so the native control starts with the configured
            // user-experience flag.
            LudpNativeControl.UserExperience = AppConfiguration.Instance.UserExperienceIsOpen;
            // Must run before the main window's handle is used; StartLudp creates the handle via
            // WindowInteropHelper.EnsureHandle, since the window has no source until it is shown.
            StartLudp();
            _dravoVelMainWindow.Show();
            Application.Current.MainWindow = _dravoVelMainWindow;
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            // Three launch events are tracked, in this order, on every InitUI run.
            LudpNativeControl.TrackEvent("Launch", "Startup_Launcher");
            LudpNativeControl.TrackEvent("Launch", "Startup_UI");
            LudpNativeControl.TrackEvent("Launch", "MainUIVisible");
            Logs.Log("App InitUI CmdPara=" + DravoVelStartup.CmdPara);
            // CmdPara is the raw first command-line argument. Only these two exact strings add a
            // plugin event.
            if (DravoVelStartup.CmdPara == "dravovel:--xlsource=OfficePluginsPPT")
            {
                LudpNativeControl.TrackEvent("Plugins", "PPTPlugins_Invoke");
            }
            else if (DravoVelStartup.CmdPara == "dravovel:--xlsource=OfficePluginsOutlook")
            {
                LudpNativeControl.TrackEvent("Plugins", "OutlookPlugins_Invoke");
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Logs.Log($"App OnExit");
            base.OnExit(e);
            Logs.Log($"App OnExit Exit release resource");
            EventAggregator.Instance.Publish<bool>("Notify_QuitPPT", true);
            EventAggregator.Instance.Publish<bool>("Notify_ExitDualFusion", true);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only logs, because this event cannot stop the runtime from terminating the process.
            Logs.Log($"App CurrentDomain_UnhandledException Exception: {(e.ExceptionObject as Exception)?.Message}");
        }

        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Logs.Log($"App CurrentDomain Exception: {e.Exception?.Message}");
                // Marking the exception handled keeps the dispatcher running, so UI exceptions do
                // not end the app.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Logs.Log($"Current_DispatcherUnhandledException: {ex.Message}");
            }
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Logs.Log($"App TaskScheduler_UnobservedTaskException Exception: {e.Exception.Message}");
        }

        private void StartLudp()
        {
            Logs.Log("App StartLudp");
            // EnsureHandle creates the Win32 handle without showing the window, and
            // LudpNativeControl.Initialize receives that handle.
            LudpNativeControl.Initialize(new System.Windows.Interop.WindowInteropHelper(_dravoVelMainWindow).EnsureHandle());
        }

        private async Task<int> GetExplorerStatusAsync()
        {
            sn = DeviceInformation.Device.Smbios.EvritraSerialNumber;
            mtm = DeviceInformation.Device.Smbios.Mtm;
            string mt = DeviceInformation.Device.Smbios.Mt;
            Logs.Log($"SN:{sn},MTM:{mtm}");

            // OOBEFlag returns 0 before any list check or service call.
            if (AppConfiguration.Instance.OOBEFlag)
            {
                return 0;
            }

            // For example, an MTM that contains any _whiteList entry, or an MT equal to an
            // _mtWhiteList entry, returns 0 without a service call.
            if (_whiteList.Any(item => mtm.Contains(item)) || _mtWhiteList.Contains(mt))
            {
                return 0;
            }

            // Only devices that pass neither check ask ExplorerService for the status, using the
            // serial number.
            return await ExplorerService.GetExplorerStatus(sn);
        }
    }

    /// <summary>
    /// Separate WebView2 user data folders under LocalApplicationData, one per web surface.
    /// AppletPage builds its environment with AppletWV2CachePath.
    /// </summary>
    internal class Webview2CachePath
    {
        public static readonly string WV2CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Evritra\AI Now", "WebView2Cache");
        public static readonly string AppletWV2CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Evritra\AI Now", "AppletWebView2Cache");
        public static readonly string HelpCenterWV2CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Evritra\AI Now", "HelpCenterWebView2Cache");
    }
}
