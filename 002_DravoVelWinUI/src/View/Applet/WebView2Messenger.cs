/*
 * Connects one CoreWebView2 to the rest of the app. Each incoming web message is read as a string,
 * raised through OnMessage and then logged. SendMessageToWebView posts strings back to the page.
 */
using System;
using Microsoft.Web.WebView2.Core;

namespace DravoVel.WinUI.View.Applet
{
    public class WebView2Messenger
    {
        private CoreWebView2 webView2;

        // 定义一个事件
        public event Action<string> OnMessage;

        public WebView2Messenger(CoreWebView2 webView2)
        {
            // With a null view the handler is never subscribed, so OnMessage cannot fire for this
            // instance.
            if (webView2 == null)
                return;
            this.webView2 = webView2;

            InitializeWebView2();
        }

        private void InitializeWebView2()
        {
            webView2.WebMessageReceived += WebView2_WebMessageReceived;
        }

        public void SendMessageToWebView(string message)
        {
            webView2.PostWebMessageAsString(message);
        }

        private void WebView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // 获取来自 WebView2 的消息
            string msg = e.TryGetWebMessageAsString();

            // 触发事件并传递收到的消息
            OnMessage?.Invoke(msg);

            Framework.Logs.Log($"WebView2_WebMessageReceived from WebView2: {msg}");
        }
    }
}
