/*
 * Toast notification state for WPF binding: content strings, a command, a toast type and a
 * visibility flag, all held as dependency properties. Show makes the toast visible and starts a
 * System.Timers.Timer countdown. When the timer fires, AutoHideElapsed collapses the toast again,
 * and HideIt collapses it at once. Dependency properties may only be touched on the owning thread,
 * so every read and write goes through Dispatcher.Invoke, which lets Show and HideIt be called
 * from any thread.
 */
using DravoVel.Model.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVel.Model.Entity
{
    public class NotificationInfo:DependencyObject
    {
        /// <summary>
        /// The constructor runs on the thread that builds the object, and that thread becomes its
        /// owner, so this Invoke executes inline. The toast starts collapsed.
        /// </summary>
        public NotificationInfo(bool isInteractive = false)
        {
            Dispatcher.Invoke(new Action(() =>
            {           
                IsInteractive = isInteractive;               
                TostVisibility = Visibility.Collapsed;
            }));
        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the owning thread, which
        /// is why AutoHideElapsed marshals back through the Dispatcher.
        /// </summary>
        private System.Timers.Timer _autoHideNotificationTimer = new System.Timers.Timer();
        public bool IsInteractive
        {
            get { return (bool)GetValue(IsInteractivetProperty); }
            set { SetValue(IsInteractivetProperty, value); }
        }

        public static readonly DependencyProperty IsInteractivetProperty =
            DependencyProperty.Register("IsInteractivet", typeof(bool), typeof(NotificationInfo), new PropertyMetadata());

        public ToastType CurrentToastType
        {
            get { return (ToastType)GetValue(CurrenttoastTypeProperty); }
            set { SetValue(CurrenttoastTypeProperty, value); }
        }
        public static readonly DependencyProperty CurrenttoastTypeProperty =
          DependencyProperty.Register("CurrentToastType", typeof(ToastType), typeof(NotificationInfo), null);

        public string ContentStr
        {
            get { return (string)GetValue(ContentStrProperty); }
            set { SetValue(ContentStrProperty, value); }
        }
        public static readonly DependencyProperty ContentStrProperty =
          DependencyProperty.Register("ContentStr", typeof(string), typeof(NotificationInfo), null);

        public string ToastFirstContent
        {
            get { return (string)GetValue(ToastFirstContentProperty); }
            set { SetValue(ToastFirstContentProperty, value); }
        }
        public static readonly DependencyProperty ToastFirstContentProperty =
          DependencyProperty.Register("ToastFirstContent", typeof(string), typeof(NotificationInfo), null);

        public Visibility TostVisibility
        {
            get { return (Visibility)GetValue(TostVisibilityProperty); }
            set { SetValue(TostVisibilityProperty, value); }
        }
        public static readonly DependencyProperty TostVisibilityProperty =
        DependencyProperty.Register("TostVisibility", typeof(Visibility), typeof(NotificationInfo), null);

        public ICommand ToastFirstCommand
        {
            get { return (ICommand)GetValue(ToastFirstCommandProperty); }
            set { SetValue(ToastFirstCommandProperty, value); }
        }
        public static readonly DependencyProperty ToastFirstCommandProperty =
        DependencyProperty.Register("ToastFirstCommand", typeof(ICommand), typeof(NotificationInfo), new PropertyMetadata());

        /// <summary>
        ///  隐藏Tosat
        /// </summary>
        public void HideIt()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (this._autoHideNotificationTimer != null)
                {
                    this._autoHideNotificationTimer.Stop();
                }
                this.TostVisibility = Visibility.Collapsed;
            }));
        }

        private void AutoHide(int autoHideTime)
        {
            // IsInteractive is read through the Dispatcher because AutoHide may run off the owning
            // thread. An interactive toast shown with 0 seconds gets no timer and stays visible
            // until HideIt.
            if (Dispatcher.Invoke(() => IsInteractive) && autoHideTime == 0)
            {
                return;
            }

            // Seconds become milliseconds, and anything under one second, including 0 and
            // negatives, falls back to 10000 ms. So Show() on a non-interactive toast hides after
            // 10 s, and Show(3) hides after 3000 ms.
            int tempVisSeconds = autoHideTime * 1000 < 1000 ? 10000 : autoHideTime * 1000;
            if (this._autoHideNotificationTimer != null)
            {
                // Stopping first discards any countdown still running from an earlier Show, so the
                // new interval starts from zero.
                this._autoHideNotificationTimer.Stop();
                this._autoHideNotificationTimer.Elapsed += new System.Timers.ElapsedEventHandler(AutoHideElapsed);
            }
            else
            {
                this._autoHideNotificationTimer = new System.Timers.Timer();
                this._autoHideNotificationTimer.Elapsed += new System.Timers.ElapsedEventHandler(AutoHideElapsed);
            }
            this._autoHideNotificationTimer.Interval = tempVisSeconds;
            this._autoHideNotificationTimer.Start();
        }


        private void AutoHideElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer repeats by default, so it is stopped here. Without this the hide would run
            // again every interval.
            this._autoHideNotificationTimer.Stop();
            this._autoHideNotificationTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.AutoHideElapsed);
            Dispatcher.Invoke(new Action(() => 
            {
                TostVisibility = Visibility.Collapsed;
            }));
        }

        public void Show(int visSeconds = 0)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Visibility is set synchronously before AutoHide runs, so the countdown always
                // starts after the toast is shown.
                TostVisibility = Visibility.Visible;
            }));
            AutoHide(visSeconds);
        }
    }
}
