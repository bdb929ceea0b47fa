/*
 * Shows one PDF document during first-run setup in an embedded WebView2. On load it creates a
 * WebView2 environment on the shared cache folder, using the current UI culture. It then picks a
 * file, from the _file entry when one is set or otherwise from the name passed to the constructor,
 * sets the matching reminder text and navigates to that file. On unload it clears cookies and
 * disposes the view. The button publishes a notification that hides the side panel.
 */
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Model.Entity;
using DravoVel.ViewModel;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel;
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DravoVel.WinUI.View.OOBE
{
    public partial class OOBEDetailPage : Page
    {
        private string _name = string.Empty;
        /// <summary>
        /// When a _file entry is present, this flag picks PreviewPath over Path.
        /// </summary>
        private bool _isPreviewPdf = false;
        
        private FileModel _file;
        public OOBEDetailPage (string name)
        {
            InitializeComponent();
            _name = name;
            this.Loaded += OOBEDetailPage_Loaded;
            this.Unloaded += OOBEDetailPage_Unloaded;
        }
        private void OOBEDetailPage_Unloaded(object sender, RoutedEventArgs e)
        {
            Logs.Log("OOBEDetailPage OOBEDetailPage_Unloaded start");
            // CoreWebView2 stays null until EnsureCoreWebView2Async has completed, so cleanup only
            // runs once the core exists.
            if (webviewPdf.CoreWebView2 != null)
            {
                this.webviewPdf.CoreWebView2.CookieManager.DeleteAllCookies();
                webviewPdf.Dispose();
            }
            Logs.Log("OOBEDetailPage OOBEDetailPage_Unloaded end");
        }

        private CoreWebView2Environment _webView2Env = null;
        private async void OOBEDetailPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The options pass the current UI culture as the browser language and enable
                // single sign-on with the OS primary account.
                CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions(
                    null, CultureInfoManager.CurrentUICulture.Name, null, true);
                // The user-data folder comes from Webview2CachePath, so this page shares cached
                // state with the other views that use WV2CachePath.
                _webView2Env = await CoreWebView2Environment.CreateAsync(null, Webview2CachePath.WV2CachePath, options);

                await this.webviewPdf.EnsureCoreWebView2Async(_webView2Env);
                var ExePath = AppDomain.CurrentDomain.BaseDirectory;
                Logs.Log("OOBEDetailPage OOBEDetailPage_Loaded ExePath: " + ExePath);
                string filepath = string.Empty;
                if (_file != null)
                {
                    if (_isPreviewPdf)
                    {
                        filepath = _file.PreviewPath;
                    }
                    else
                    {
                        filepath = _file.Path;
                    }
                }
                else
                {
                    // Any name other than "License" or "Generative" falls through to the third
                    // document, so an unknown name still loads a file and its reminder text.
                    if(_name == "License")
                    {
                        filepath = ExePath + "\\隐私政策.pdf";
                        txt_license.Text = Localization.StringResources.OOBE_Warm_Reminder_Tip_License;
                    }
                    else if (_name == "Generative")
                    {
                        filepath = ExePath + "\\联想小天（商用Beta版）服务协议.pdf";
                        txt_license.Text = Localization.StringResources.OOBE_Warm_Reminder_Tip_Generative;
                    }
                    else
                    {
                        filepath = ExePath + "\\联想儿童个人信息保护规则.pdf";
                        txt_license.Text = Localization.StringResources.OOBE_Warm_Reminder_Tip_Young;
                    }
                }
                // filepath is an absolute local path, so this becomes a file URI. Any exception
                // above or here is only logged.
                webviewPdf.Source = new Uri(filepath);
            }
            catch (Exception ex)
            {
                Logs.Log("OOBEDetailPage OOBEDetailPage_LoadedException=" + ex.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
        }
    }
}
