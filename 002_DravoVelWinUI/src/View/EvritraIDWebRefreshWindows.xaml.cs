/*
 * Runs a web login in an owned window that stays off-screen and waits for a navigation carrying
 * the WustFlag parameter. The constructor loads the given URL with a shared WebView2 environment
 * and starts a 15-second timer. If a matching navigation arrives first, the timer is stopped, the
 * extracted value is passed to the caller's callback, the navigation is cancelled and the window
 * closes. If the timer fires while no token has been captured, the window closes and the account
 * is logged out. The WebView is disposed on unload.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using DravoVel.Framework;
using DravoVel.Assist.EvritraId;
using DravoVel.ViewModel.Global;

namespace DravoVel.WinUI.View
{
    public partial class EvritraIDWebRefreshWindows : Window
    {
        private readonly string ClassName = "EvritraIDWebRefreshWindows";
        private const string WustFlag = "lenovoid.wust";
        /// <summary>
        /// Caller-supplied callback; receives code 1 and the extracted wust when a matching
        /// navigation is seen.
        /// </summary>
        private Action<int, string>? WebLoginResult;

        private DispatcherTimer _progressTimer = new DispatcherTimer();

        private string _token = string.Empty;

        public EvritraIDWebRefreshWindows(Window owner, CoreWebView2Environment env, string url, Action<int, string> result)
        {
            InitializeComponent();

            LoginWeb.EnsureCoreWebView2Async(env);
            Owner = owner;
            LoginWeb.Source = new Uri(url);
            
            WebLoginResult = result;

            // A single deadline: the first tick either ends the attempt, or the timer has already
            // been stopped by a successful navigation.
            _progressTimer.Interval = TimeSpan.FromSeconds(15);
            _progressTimer.Tick += ProgressTimer_Tick;
            _progressTimer.Start();
        }

        #region _progressTimer Event
        private async void ProgressTimer_Tick(object sender, EventArgs e)
        {
            Logs.Log($"{ClassName} ProgressTimer_Tick isReady");

            // _token is only set by GetEvritraIDWust, so an empty value here means no matching
            // navigation was seen in 15 seconds.
            if (string.IsNullOrEmpty(_token))
            {
                Logs.Log($"{ClassName} ProgressTimer_Tick _token={_token}");
                Close();
                await AccountManager.LogoutAsync();
                _progressTimer.Stop();
            }
        }
        #endregion

        #region .WebView2 Event

        /// <summary>
        /// 监听导航状态变化
        /// </summary>
        private void NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            Logs.Log($"{ClassName} NavigationStarting Uri={e.Uri.Split('?')[0]}");

            // A plain substring test, so the flag anywhere in the URI counts, not only as a query
            // key.
            if (e.Uri.Contains(WustFlag))
            {
                Logs.Log($"{ClassName} NavigationStarting WustFlag found");
                // Stopping the timer first keeps a later tick from logging the user out after a
                // successful capture.
                _progressTimer.Stop();
                WebLoginResult?.Invoke(1, GetEvritraIDWust(e.Uri));
                e.Cancel = true; //拦截HTTP请求
                Close();

            }
        }

        /// <summary>
        /// 根据url返回Wust
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string GetEvritraIDWust(string url)
        {
            // Skips the flag and the one character after it, assumed to be '='; the earlier
            // Contains check ensures IndexOf is not -1.
            var wustIndex = url.IndexOf(WustFlag) + WustFlag.Length + 1;

            // _token keeps everything after the flag, including any later parameters, and is what
            // the timer checks for emptiness.
            _token = url.Substring(wustIndex);

            var urlEnd = _token.IndexOf('&');

            Logs.Log($"{ClassName} GetEvritraIDWust _token length={_token.Length}");
            // For "...?wust=abc&x=1" the remainder "abc&x=1" has '&' at index 3, giving "abc";
            // with no '&' the whole remainder is returned.
            var strt = urlEnd < 0 ? _token : _token.Substring(0, urlEnd);

            return strt;
        }
        #endregion

        #region Window Event

        // 窗口加载时将窗口移出可视区域
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            Top = 500000;
        }

        // 视图移动时保持窗口静止
        private void Window_Moved(object sender, EventArgs e)
        {
            Top = 500000;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disposes only when a core was created, matching the page's unload handling.
            if (LoginWeb.CoreWebView2 != null)
            {
                LoginWeb.Dispose();
            }
        }
        #endregion
    }
}
