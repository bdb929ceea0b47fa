/*
 * A window that receives command-line style data at construction or later through WM_COPYDATA
 * messages holding a JSON list of CommandLineData. A "-CommonCom" entry shows a notification at
 * once. A "-PublicBeta" entry stores its message and starts an 11-minute timer. When that timer
 * fires, the window reads the token and applied id loaded by the constructor from LocalConfig and
 * queries the apply status. If the status is approved and a message is stored, it shows the
 * notification and arms a one-minute exit; otherwise it exits the process. Both timers share one
 * field.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Effects;

namespace DravoVel.TostNotification
{
    /// <summary>
    /// Interaction logic for WinToastForDravoVel.xaml
    /// </summary>
    public partial class WinToastForDravoVel : Window
    {
        private static readonly string ClassName = "WinToastForDravoVel";
        /// <summary>
        /// Holds the public-beta wait timer and later the close-delay timer, so each Elapsed
        /// handler stops whichever timer the field holds at that moment.
        /// </summary>
        private System.Timers.Timer? timerForPublicBeta;
        /// <summary>
        /// Holds the value of the most recent -PublicBeta entry; a later entry overwrites it.
        /// </summary>
        private string notifyMsgForPublicBeta = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="WinToastForDravoVel"/> class.
        /// </summary>
        public WinToastForDravoVel()
        {
            this.InitializeComponent();
            // Loads tokenForToast and appliedId, which timerForPublicBeta_Elapsed reads later.
            LocalConfig.Instance.ReadConfigForToast();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WinToastForDravoVel"/> class.
        /// </summary>
        /// <param name="args">The list of command-line data.</param>
        public WinToastForDravoVel(List<CommandLineData> args) : this()
        {
            this.HandleCommandlineArgs(args);
        }

        /// <summary>
        /// Handles the command-line arguments.
        /// </summary>
        /// <param name="args">The list of command-line data.</param>
        public void HandleCommandlineArgs(List<CommandLineData>? args)
        {
            Logs.Log("HandleCommandlineArgs begin.");
            // A null list arrives from an empty WM_COPYDATA payload; in that case the method only
            // logs.
            if (args != null)
            {
                foreach (var item in args)
                {
                    if (!string.IsNullOrEmpty(item.Key))
                    {
                        // The comparison ignores case, so "-publicbeta" also matches.
                        if (string.Equals(item.Key, CommandNames.PublicBeta, StringComparison.OrdinalIgnoreCase))
                        {
                            Logs.Log("HandleCommandlineArgs ready toast for public beta.");
                            this.notifyMsgForPublicBeta = item.Value;
                            // The timer is created only once, so a repeated -PublicBeta entry
                            // replaces the message and calls Start on the existing timer.
                            if(this.timerForPublicBeta == null)
                            {
                                Logs.Log("HandleCommandlineArgs ready timer.");
                                this.timerForPublicBeta = new System.Timers.Timer();
                                // 660000 ms is 11 minutes.
                                this.timerForPublicBeta.Interval = 660000;
                                this.timerForPublicBeta.Enabled = true;
                                // With no SynchronizingObject set, Elapsed is raised on a
                                // thread-pool thread rather than the UI thread.
                                this.timerForPublicBeta.Elapsed += this.timerForPublicBeta_Elapsed;
                            }
                            this.timerForPublicBeta?.Start();
                            Logs.Log("HandleCommandlineArgs timer started.");
                        }
                        else if (string.Equals(item.Key, CommandNames.CommonCom, StringComparison.OrdinalIgnoreCase))
                        {
                            // A null value is passed on as an empty string.
                            NotificationAgent.Instance.ShowNotify("CommonCom", item.Value ?? string.Empty);
                        }
                    }
                }
            }
            Logs.Log("HandleCommandlineArgs end.");
        }

        private void timerForPublicBeta_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Logs.Log("timerForPublicBeta_Elapsed begin.");
            if (this.timerForPublicBeta != null)
            {
                // Stopping the timer first makes this check run only once per start.
                this.timerForPublicBeta.Enabled = false;
                this.timerForPublicBeta.Stop();
                Logs.Log("timerForPublicBeta_Elapsed stop timer interval.");
            }

            // The check is skipped only when both values are empty; if either one is present, the
            // request is still made.
            if (string.IsNullOrEmpty(LocalConfig.Instance.tokenForToast) && string.IsNullOrEmpty(LocalConfig.Instance.appliedId))
            {
                Logs.Log("timerForPublicBeta_Elapsed has not get token and appliedid.");
                return;
            }
            // This status request runs synchronously on the timer thread.
            var applyStatus = DravoVel.TostNotification.HttpHelper.GetApplyStatus(LocalConfig.Instance.appliedId, LocalConfig.Instance.tokenForToast);

            Logs.Log($"timerForPublicBeta_Elapsed applyStatus is {applyStatus.ToString()}, msg is {this.notifyMsgForPublicBeta}.");
            if (applyStatus == ApplyStatus.APPROVED && !string.IsNullOrEmpty(this.notifyMsgForPublicBeta))
            {
                // 强制关闭
                NotificationAgent.Instance.ToCloseProcess -= this.CloseTostProcess;
                NotificationAgent.Instance.ToCloseProcess += this.CloseTostProcess;
                NotificationAgent.Instance.ShowNotify("PublicBeta", this.notifyMsgForPublicBeta ?? string.Empty);
            }
            else
            {
                // 都没有处理关闭当前进程
                Environment.Exit(0);
            }
            Logs.Log("timerForPublicBeta_Elapsed end.");
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Window.SourceInitialized" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists only after SourceInitialized, and the message hook needs
            // that handle.
            HwndSource? hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            hwndSource?.AddHook(WindowProc);
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Other messages return zero and leave handled as false, so normal window processing
            // continues.
            if (msg == NativeHelper.WM_COPYDATA)
            {
                string msgCommand = NativeHelper.PraseMessage(lParam);
                if (string.IsNullOrEmpty(msgCommand))
                {
                    this.HandleCommandlineArgs(null);
                    return IntPtr.Zero;
                }
                // If the JSON text is the literal null, the result is null, and
                // HandleCommandlineArgs accepts that.
                var args = JsonConvert.DeserializeObject<List<CommandLineData>>(msgCommand);
                this.HandleCommandlineArgs(args);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Closes the toast process after a delay.
        /// </summary>
        private void CloseTostProcess()
        {
            // Assigning to the shared field lets timerForClose_Elapsed stop this close timer.
            this.timerForPublicBeta = new System.Timers.Timer();
            // 60000 ms is one minute between the close request and process exit.
            this.timerForPublicBeta.Interval = 60000;
            this.timerForPublicBeta.Enabled = true;
            this.timerForPublicBeta.Elapsed += this.timerForClose_Elapsed;
            this.timerForPublicBeta.Start();
        }

        /// <summary>
        /// Event handler for the timer elapsed event when closing the toast process.
        /// </summary>
        private void timerForClose_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Logs.Log("timerForClose_Elapsed begin.");
            if (this.timerForPublicBeta != null)
            {
                this.timerForPublicBeta.Enabled = false;
                this.timerForPublicBeta.Stop();
                Logs.Log("timerForClose_Elapsed stop timer interval.");
            }
            // The process ends here whether or not a timer was found.
            Environment.Exit(0);
        }
    }
}
