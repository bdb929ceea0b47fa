/*
 * Runs as a hidden form whose only visible part is a notification-area icon, which keeps the
 * message loop of Application.Run alive. The constructor builds the icon and its one-item menu,
 * then starts a background task. That task asks the service whether it is ready, starts the
 * utility if it is not, and sends the startup notification. A left click starts the WinUI
 * executable, and the menu item sends the exit notification, kills every WinUI process and ends
 * the loop.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;
using DravoVel.Framework;
using System.IO;

namespace DravoVel.Launcher
{
    class TrayApp : Form
    {
        private NotifyIcon trayIcon;
        private ContextMenuStrip trayMenu;

        public const uint WM_CLOSE = 0x410;
        //Custom
        public const uint WM_CUSTOM_ACTIVE = 0x400;

        //使用 System.Runtime.InteropServices命名空间
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(
            IntPtr hWnd,
            uint Msg,
            IntPtr wParam,
            IntPtr lParam);

        public TrayApp()
        {
            this.trayMenu = new ContextMenuStrip();
            this.trayMenu.Items.Add("退出", null, this.OnExit);

            //初始化 Tray 图标
            this.trayIcon = new NotifyIcon();
            this.trayIcon.Text = @"小天";
            // The icon is read from the application folder; if the file cannot be loaded, the Icon
            // constructor throws and the form is never created.
            this.trayIcon.Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Main.ico"));
            this.trayIcon.Click += new EventHandler(TrayIcon_Click);
            this.trayIcon.ContextMenuStrip = this.trayMenu;
            this.trayIcon.Visible = true;

            // Called last, after the icon is visible. It returns at once because its work runs on
            // the thread pool.
            TrayApp.LaunchDravoVelUtility();
        }

        protected override void OnLoad(EventArgs e)
        {
            Logs.Log("TrayApp OnLoad");
            Visible = false; //隐藏窗口
            ShowInTaskbar = false; //不显示在任务栏上
            base.OnLoad(e);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Release the icon resource
                this.trayIcon.Dispose();
            }

            base.Dispose(isDisposing);
        }

        private void TrayIcon_Click(object sender, EventArgs e)
        {
            var mouseEvent = e as MouseEventArgs;
            // Only a left-button click starts the UI. Any other button, or event args that are not
            // mouse args, do nothing.
            if (mouseEvent != null && mouseEvent.Button == MouseButtons.Left)
            {
                try
                {
                    Logs.Log("TrayApp TrayIcon_Click Launch WinUI");
                    // A new process is started on every left click, with no check for one that is
                    // already running.
                    System.Diagnostics.Process.Start("DravoVel.WinUI.exe", "dravovel:traylaunch");
                }
                catch (Exception ex)
                {
                    Logs.Log($"TrayApp TrayIcon_Click Exception: {ex.Message}");
                }
            }
        }

        private void OnExit(object sender, EventArgs e)
        {
            Logs.Log("TrayApp OnExit notify service");
            // The task is discarded, so the exit notification is not awaited. The WinUI processes
            // are killed and the loop ends without waiting for its result.
            _ = ServiceCommandControl.AppExitAsync();

            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("DravoVel.WinUI");
            if (processes.Length > 0)
            {
                foreach (var process in processes)
                {
                    Logs.Log($"TrayApp OnExit WinUI process: {process.Id}");
                    process.Kill();
                }
            }

            Application.Exit();
        }

        /// <summary>
        /// A success code with Data.Ready true only waits one second and then sends startup. Every
        /// other outcome, including a failed or unparsable reply, starts the utility with
        /// startservice, waits a second and sends startup. If the utility file is missing, startup
        /// is never sent.
        /// </summary>
        public static void LaunchDravoVelUtility()
        {
            string result = string.Empty;
            _ = Task.Run(async () => {
                ServiceCommandCode code = ServiceCommandControl.ServiceIsReady(ref result);
                Logs.Log($"TrayApp LaunchDravoVelUtility Code {code}");
                if (code == ServiceCommandCode.Success)
                {
                    var resp = DravoVel.Framework.JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ServiceReadyResp>>(result);
                    if (resp != null && resp.Data?.Ready == true)
                    {
                        await Task.Delay(1000);
                        // Not awaited, and the success flag it returns is ignored.
                        ServiceCommandControl.AppStartupAsync();
                        Logs.Log("TrayApp LaunchDravoVelUtility Service is ready");
                        return;
                    }
                }
                string serviceUtilityStr = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DravoVel.Utility.exe");
                Logs.Log($"TrayApp LaunchDravoVelUtility Path: {serviceUtilityStr}");
                if (!File.Exists(serviceUtilityStr))
                    return;


                try
                {
                    System.Diagnostics.Process.Start(serviceUtilityStr, "startservice");
                }
                catch (Exception ex)
                {
                    Logs.Log($"TrayApp LaunchDravoVelUtility Exception: {ex.Message}");
                }

                await Task.Delay(1000);
                ServiceCommandControl.AppStartupAsync();
            });
        }
        /// <summary>
        /// Sends WM_CUSTOM_ACTIVE to the main window of the first WinUI process found. When no
        /// process by that name exists, it starts the executable instead.
        /// </summary>
        private void LaunchOrActiveWinUI()
        {
            Logs.Log($"TrayApp LaunchOrActiveWinUI Begin");

            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("DravoVel.WinUI");
            if (processes.Length < 1)
            {
                Logs.Log($"TrayApp LaunchOrActiveWinUI Not exist");
                try
                {
                    System.Diagnostics.Process.Start("DravoVel.WinUI.exe");
                }
                catch (Exception ex)
                {
                    Logs.Log($"TrayApp LaunchOrActiveWinUI Exception: {ex.Message}");
                }
            }
            else
            {
                Logs.Log($"TrayApp LaunchOrActiveWinUI ActiveMainWindow");
                SendMessage(processes.FirstOrDefault().MainWindowHandle, WM_CUSTOM_ACTIVE, IntPtr.Zero, IntPtr.Zero);
            }
            Logs.Log($"TrayApp LaunchOrActiveWinUI End");
        }
    }
}
