/*
 * Shows the help centre in a WebView2. After a short delay it creates an environment on the
 * help-centre cache folder. If the machine reports an internet connection, it loads the online
 * help page and starts a background refresh of the help files. Otherwise it serves the bundled
 * copy under BasePath through a virtual host name. Failures are logged.
 */
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.ViewModel;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel;
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows;
using System.Windows.Controls;  

using DravoVel.Assist.HelpCenter;
using System.Threading.Tasks;
using DravoVel.Assist.Network;
using System.IO;

namespace DravoVel.WinUI.View.Tip
{
    public partial class HelpCenterPage : Page
    {
        private CoreWebView2Environment _webView2Env = null;
        readonly string hostName = "https://dravovel.example/webapps/#/help";
        public HelpCenterPage()
        {
            InitializeComponent();
            this.Loaded += HelpCenterPage_Loaded;
        }

        private async void HelpCenterPage_Loaded(object sender, RoutedEventArgs e)
        {
            Logs.Log("HelpCenterPage HelpCenterPage_Loaded Begin");
            await Task.Delay(300);
            try
            {
                CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions(
                    null, CultureInfoManager.CurrentUICulture.Name, null, true);
                _webView2Env = await CoreWebView2Environment.CreateAsync(null, Webview2CachePath.HelpCenterWV2CachePath, options);

                helpWeb.EnsureCoreWebView2Async(_webView2Env);

                if (NetworkTool.IsConnectedToInternet())
                {
                    helpWeb.Source = new Uri(hostName);
                    // The work runs on the thread pool so the update does not block the UI thread.
                    // The returned Task is discarded, so nothing here observes its completion.
                    _ = Task.Run(() =>
                    {
                        UpdateHelpCenterFile.GetUpdateFile();
                    });
                }
                else
                {
                    // Windows treats the ".\" segment as the current folder, so the lookup
                    // resolves to BasePath\dist\dist\webapps\index.html.
                    string localhostFilePath = Path.Combine(AppConfiguration.Instance.BasePath, @".\dist\dist\webapps\index.html");
                    string hostDir = Path.Combine(AppConfiguration.Instance.BasePath, @".\dist\dist");
                    if (System.IO.File.Exists(localhostFilePath))
                    {
                        InitializeWebView2Async(hostDir);
                        Logs.Log("HelpCenterPage Load local HelpCenter File complete");
                    }
                    else
                    {
                        Logs.Log("HelpCenterPage local HelpCenter File not found");
                    }
                }
            } 
            catch (Exception ex)
            {
                Logs.Log("HelpCenterPage LoadHelp error:"+ex.ToString());
            }
           
        }

        public async void InitializeWebView2Async(string path)
        {
            await helpWeb.EnsureCoreWebView2Async();
            // Requests to the virtual host over https are served from files under path, so the
            // navigation below loads path\webapps\index.html with the #/help route. DenyCors still
            // lets other origins load these files but refuses requests that need CORS.
            helpWeb.CoreWebView2.SetVirtualHostNameToFolderMapping("local.dravovel.example", path, CoreWebView2HostResourceAccessKind.DenyCors);
            helpWeb.CoreWebView2.Navigate($"https://local.dravovel.example/webapps/index.html#/help");
        }
    }
}
