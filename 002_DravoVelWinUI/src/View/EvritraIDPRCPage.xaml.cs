/*
 * Hosts a WebView2 login page and watches its navigations for a wust value in the query string. On
 * load it builds a WebView2 environment and points the view at a fixed login address. When a
 * navigation carries a non-empty wust, it stores the login time, publishes the value through the
 * event aggregator and cancels the navigation. On unload the view is disposed if its core was ever
 * created.
 */
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.ViewModel.Global;
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Web;

namespace DravoVel.WinUI.View
{
    public partial class EvritraIDPRCPage : Page
    {
        private CoreWebView2Environment? _webView2Env;

        private readonly string ClassName = "EvritraIDPRCPage";

        public EvritraIDPRCPage()
        {
            InitializeComponent();

            Loaded += EvritraIDPRCPage_Loaded;
            Unloaded += EvritraIDPRCPage_Unloaded;
        }

        #region Page Event
       
        private async void EvritraIDPRCPage_Loaded(object sender, RoutedEventArgs e)
        {
            Logs.Log($"EvritraIDPRCPage EvritraIDPRCPage_Loaded");

            // The environment uses the app's base path as its user-data folder and the current UI
            // culture name as its language, so the page follows the app's display language.
            _webView2Env = await CoreWebView2Environment.CreateAsync(null, AppConfiguration.Instance.BasePath, new CoreWebView2EnvironmentOptions(null, CultureInfoManager.CurrentUICulture.Name));
            loginWebView.EnsureCoreWebView2Async(_webView2Env);
            loginWebView.Source = new Uri("https://passport.example/cnwebauthnv3/gateway?lenovoid.action=uilogin&lenovoid.realm=realm.example&lenovoid.cb=https://app.example/&lenovoid.lang=zh-CN&lenovoid.hideregemail=0&lenovoid.hideqrlogin=0&lenovoid.hidemaillogin=0&lenovoid.authnseq=0&lenovoid.hidewechat=0&lenovoid.hideqq=0&lenovoid.hidesina=0");
        }

        private void EvritraIDPRCPage_Unloaded(object sender, EventArgs e)
        {
            Logs.Log($"EvritraIDPRCPage EvritraIDPRCPage_Unloaded");

            // Guards disposal so a page unloaded before the core existed does not dispose an
            // uninitialized control.
            if (loginWebView.CoreWebView2 != null)
            {
                loginWebView.Dispose();
            }
        }
        #endregion

        #region WebView2 NavigationStarting
        private async void LoginWebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            Logs.Log($"EvritraIDPRCPage LoginWebView_NavigationStarting Begin");

            var url = e.Uri.Split("?");

            if(url.Length == 2)
            {
                var urlQuery = HttpUtility.ParseQueryString(url[1]);
                var wust = urlQuery.Get("lenovoid.wust");

                if(!string.IsNullOrWhiteSpace(wust))
                {
                    Logs.Log($"EvritraIDPRCPage LoginWebView_NavigationStarting Login succeed");
                    var loginTime = DateTimeOffset.Now;
                    // Stored as a string of Unix seconds, e.g. a login at 1970-01-01T00:01:40Z
                    // becomes "100".
                    AppConfiguration.Instance.ForceLoginTime = loginTime.ToUnixTimeSeconds().ToString();

                    //webView2循环登录，验证存在问题，采用OOBE的方式快速跳转
                    EventAggregator.Instance.Publish("Notify_OOBELogin", wust);

                    e.Cancel = true; //拦截HTTP请求;
                }
            }

            

            Logs.Log($"EvritraIDPRCPage LoginWebView_NavigationStarting End");
        }
        #endregion
    }
}
