/*
 * Hosts an applet web page in a WebView2 control, with a second WebView2 showing a local loading
 * page. On load, both controls start initializing at once. The applet control gets its own
 * environment and cache folder and navigates to the URL from AppletPageVM. Once initialized,
 * messages from the page go to the view model, which replies through SendMessageToWebView. If no
 * account token exists when the page is built, a timer polls for one and reloads the page when a
 * token appears or the polling limit is reached.
 */
namespace DravoVel.WinUI.View
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using DravoVel.ViewModel.ViewModel.SideExtend;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.Wpf;
    using System.Windows.Threading;
    using DravoVel.Assist.EvritraId;
    using DravoVel.Framework;
    using DravoVel.Assist.Network;
    using DravoVel.WinUI;
    using DravoVel.WinUI.View.Applet;

    /// <summary>
    /// Interaction logic for Applet.xaml
    /// </summary>
    public partial class AppletPage : Page
    {
        private CoreWebView2Environment _webView2Env;
        private WebView2Messenger _webView2Messenger;
        private AppletPageVM _viewModel;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, which is why OnTimedEvent reloads
        /// through the Dispatcher.
        /// </summary>
        private Timer _timer;
        private int _timerCount = 0;
        /// <summary>
        /// Ten ticks at the 2-second interval. The count is checked before it is incremented, so
        /// with no token the eleventh tick, about 22 seconds in, stops polling.
        /// </summary>
        private int _timerMaxCount = 2 * 5;
        public AppletPage(AppletPageVM vm)
        {
            this.InitializeComponent();

            _timer = new Timer(2 * 1000);
            _timer.Elapsed += OnTimedEvent;
            _timer.AutoReset = true;
            // Polling starts only when no token exists at construction. Otherwise the timer is
            // never enabled.
            if (AccountManager.Token == null)
            {
                _timer.Enabled = true;
            }

            _viewModel = vm;
            this.DataContext = _viewModel;
            this.Loaded += Applet_Loaded;
            this.Unloaded += Applet_UnLoaded;
        }

        private async void Applet_Loaded(object sender, RoutedEventArgs e)
        {
            // Both initializations run concurrently, and the handler finishes when both are done.
            await Task.WhenAll(SetWebView2Env(), SetWebView2LoadingEnv());
        }

        private async Task SetWebView2LoadingEnv()
        {
            await webLoding.EnsureCoreWebView2Async(null);
            string loadingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loading.html");
            webLoding.CoreWebView2.Navigate(loadingPath);
        }

        private async Task SetWebView2Env()
        {
            try
            {
                // The applet uses its own user data folder, so its cookies and cache stay apart
                // from the other WebView2 folders.
                _webView2Env = await CoreWebView2Environment.CreateAsync(null, Webview2CachePath.AppletWV2CachePath, new CoreWebView2EnvironmentOptions(
                    null,
                    null,
                    null,
                    false,
                    null
                    ));

                webView.EnsureCoreWebView2Async(_webView2Env);
                webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
                var url = _viewModel.NavigatePage();
                // With an empty URL no navigation happens, and only a log entry is written.
                if (!string.IsNullOrEmpty(url))
                {
                    webView.Source = new Uri(url);
                }
                else
                {
                    Logs.Log("WebView_CoreWebView2InitializationCompleted appletUrl is empty");
                }

            }
            catch (Exception ex)
            {
                Logs.Log("Error creating WebView2 environment: " + ex.Message);
            }
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                // Dev tools and the default context menus are enabled only when this log file
                // exists on the machine.
                string debugPath = Path.Combine("C:\\Log", "AI Now.log");
                if (File.Exists(debugPath))
                {
                    webView.CoreWebView2.Settings.AreDevToolsEnabled = true;
                    webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = true;
                }
                else
                {
                    webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                }
                
                // Navigation checks and messaging are wired only after a successful
                // initialization.
                webView.NavigationStarting += WebView_NavigationStarting;
                _webView2Messenger = new WebView2Messenger(webView.CoreWebView2);
                _webView2Messenger.OnMessage += WebView2Messenger_OnMessage;
            }
            else
            {
                Logs.Log("WebView_CoreWebView2InitializationCompleted failed");
            }
            return;
        }

        private void WebView2Messenger_OnMessage(string message)
        {
            // The view model receives a callback, so it can answer the page without holding the
            // messenger.
            _viewModel.WebDataProcessing(message, SendMessageToWebView);
        }

        private void SendMessageToWebView(string json)
        {
            // The messenger exists only after a successful initialization, and before that the
            // message is dropped.
            _webView2Messenger?.SendMessageToWebView(json);
        }

        private void Applet_UnLoaded(object sender, RoutedEventArgs e)
        {
            webView.CoreWebView2InitializationCompleted -= WebView_CoreWebView2InitializationCompleted;
            if (webView.CoreWebView2 != null)
            {
                // The control is disposed only when its core was created.
                webView.Dispose();
            }
            return;
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            string pathTo404 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "404.html");

            // Navigating to 404.html raises this event again, so the name check keeps that
            // redirect from being cancelled in a loop. With a connection, every navigation
            // proceeds.
            if (!e.Uri.Contains("404.html") && !NetworkTool.IsConnectedToInternet())
            {
                e.Cancel = true;
                webView.CoreWebView2.Navigate(pathTo404);
            }
        }

        private void RefreshPage()
        {
            try
            {
                // There is nothing to reload before initialization has finished.
                if (webView.CoreWebView2 == null)
                {
                    return;
                }
                webView.CoreWebView2.Reload();
            }
            catch (Exception ex)
            {
                Logs.Log("AppletPage RefreshPage Exception MSG: " + ex.Message);
            }
        }

        private async void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Polling ends once a token appears or the count reaches _timerMaxCount.
            if (AccountManager.Token != null || _timerCount >= _timerMaxCount)
            {
                TimerStop();
                // Invoke runs RefreshPage on the UI thread and blocks this timer thread until it
                // finishes.
                this.Dispatcher.Invoke(RefreshPage);
            }

            _timerCount++;
        }

        public void TimerStart()
        {
            _timer.Start();
        }

        public void TimerStop()
        {
            _timer.Stop();
            _timer.Dispose();
        }
  
    }
}
