/*
 * Shows one FileModel in a WebView2 control on a page, with the file name in a text block. The
 * control is initialized on Loaded and cleaned up on Unloaded.
 */
using DravoVel.Model.Entity;
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace DravoVel.WinUI.View.RelevantFile
{
    /// <summary>
    /// RelevantFileView.xaml 的交互逻辑
    /// </summary>
    public partial class RelevantFileView : Page
    {
        private FileModel _file;
        private CoreWebView2Environment _webView2Env;
        /// <summary>
        /// The file is only stored here. Nothing is shown until the WebView2 environment is created
        /// in the Loaded handler.
        /// </summary>
        public RelevantFileView(FileModel file)
        {
            _file = file;
            InitializeComponent();

            Loaded += RelevantFileView_Loaded;
            Unloaded += RelevantFileView_Unloaded;
        }

        /// <summary>
        /// The cleanup only runs if CoreWebView2 was initialized. If Loaded failed before that, the
        /// control is not disposed here.
        /// </summary>
        private void RelevantFileView_Unloaded(object sender, RoutedEventArgs e)
        {
            Framework.Logs.Log($"RelevantFileView RelevantFileView_Unloaded start");
            if (webviewPdf.CoreWebView2 != null)
            {
                webviewPdf.CoreWebView2.CookieManager.DeleteAllCookies();
                webviewPdf.Dispose();
            }
            Framework.Logs.Log($"RelevantFileView RelevantFileView_Unloaded end");
        }

        /// <summary>
        /// A WebView2 environment is created with the shared cache folder and the current UI
        /// culture as its language, then the control is bound to it. PreviewPath is preferred and
        /// Path is the fallback. new Uri needs an absolute path or URI, and any failure, including
        /// an initialization error, is only logged.
        /// </summary>
        private async void RelevantFileView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _webView2Env = await CoreWebView2Environment.CreateAsync(null, Webview2CachePath.WV2CachePath, new CoreWebView2EnvironmentOptions(null, DravoVel.ViewModel.Global.CultureInfoManager.CurrentUICulture.Name));
                await webviewPdf.EnsureCoreWebView2Async(_webView2Env);
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                Framework.Logs.Log($"RelevantFileView RelevantFileView_Loaded ExePath: {dir}");
                var path = String.Empty;
                if (_file != null)
                {
                    if (String.IsNullOrEmpty(_file.PreviewPath))
                    {
                        path = _file.Path;
                    }
                    else
                    {
                        path = _file.PreviewPath;
                    }
                    txt_filename.Text = _file.FileName;
                    webviewPdf.Source = new Uri(path);
                }

                  
            }
            catch (Exception ex)
            {
                Framework.Logs.Log("OOBEDetailPage OOBEDetailPage_LoadedException=" + ex.Message);
            }
        }
    }
}
