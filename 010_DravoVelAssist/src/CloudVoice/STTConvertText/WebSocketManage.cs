/*
 * Adapts WebSocketService to the speech-to-text interface. It builds a signed, token-bearing query
 * string for the connection address, opens the socket and wraps each audio chunk as Base64 inside
 * a JSON body. Recognized text and close notifications are relayed through its own events. Audio
 * is sent only while the service's socket is open, so StartVideo has to succeed first. Text
 * arrives only because SendDataAsync reads one reply after each send, so results come back as
 * audio goes out. StopVideo closes without raising a close event.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DravoVel.Assist.CloudVoice.CloudToken;
using DravoVel.Assist.Encryption;
using DravoVel.Framework;
using DravoVel.Framework.Extension;
using DravoVel.Framework.Configuration;
using DravoVel.Model.Entity.CloudVoice.STTModel;
using System.Net.WebSockets;
using System.Net;
using System.Text.Json;
using System.Web;

namespace DravoVel.Assist.CloudVoice.STTConvertText
{
    public class WebSocketManage : ISTTConvertTextService
    {
        private WebSocketService _webSocketService;
        private bool _isStart = false;

        public event Action<string> ResponseMessageNoticeEvent;
        public event Action OnCloseNoticeEvent;

        public WebSocketManage()
        {
            _webSocketService = new WebSocketService();
            // Removing each handler before adding it leaves exactly one subscription per handler.
            _webSocketService.OnMessageEvent -= _webSocketService_OnMessageEvent;
            _webSocketService.OnMessageEvent += _webSocketService_OnMessageEvent;
            _webSocketService.OnCloseEvent -= this._webSocketService_OnCloseEvent;
            _webSocketService.OnCloseEvent += this._webSocketService_OnCloseEvent;
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _webSocketService_OnCloseEvent(object? sender, EventArgs e)
        {
            this.OnCloseNoticeEvent?.Invoke();
        }


        /// <summary>
        /// 获取到返回信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        private void _webSocketService_OnMessageEvent(object? sender, string data)
        {
            // Empty replies are not passed on.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            this.ResponseMessageNoticeEvent?.Invoke(data);
        }

        /// <summary>
        /// 获取签名字符串
        /// </summary>
        public string GetQueryStr()
        {
            try
            {
                // May block on a token request or start a silent login; an empty token means no
                // query string, so StartVideo reports false.
                string token = ClondTokenHelper.GetAccessToken();
                if (string.IsNullOrEmpty(token))
                {
                    Logs.Log("WebSocketManage GetQueryStr authorization null");
                    return string.Empty;
                }

                // The same timestamp text goes into both the signed string and the query, so the
                // two match.
                string timestamp = DateTime.Now.CurrentTimeStamp(true).ToString();

                StringBuilder sbSign = new StringBuilder();
                // The signed text is the unencoded parameters in this fixed order; the access
                // token is not part of it.
                sbSign.Append("appId=").Append("YOUR_APP_ID")
                    .Append("&merchantId=").Append("YOUR_MERCHANT_ID")
                    .Append("&sign_type=").Append("RSA2")
                    .Append("&timestamp=").Append(timestamp);

                string sign = RSAEncrypt.GetRSAEncrypt(sbSign.ToString());

                StringBuilder sb = new StringBuilder();
                // Every value is URL-encoded; HttpUtility.UrlEncode turns the space after "bearer"
                // into "+".
                sb.Append("Authorization=").Append(System.Web.HttpUtility.UrlEncode(@"bearer " + token))
                    .Append("&appId=").Append(System.Web.HttpUtility.UrlEncode("YOUR_APP_ID"))
                    .Append("&merchantId=").Append(System.Web.HttpUtility.UrlEncode("YOUR_MERCHANT_ID"))
                    .Append("&sign_type=").Append(System.Web.HttpUtility.UrlEncode("RSA2"))
                    .Append("&timestamp=").Append(System.Web.HttpUtility.UrlEncode(timestamp))
                    .Append("&sign=").Append(System.Web.HttpUtility.UrlEncode(sign));

                return sb.ToString();
            }
            catch (Exception ex)
            {

            }
            // Any exception while building the query also ends here, with the same result as a
            // missing token.
            return string.Empty;
        }

        public string GetBodyStr(string video)
        {
            // The format declares 16-bit linear PCM at 16 kHz, so the bytes passed to
            // SendVideoData must be in that form.
            STTConvertTextModel stt = new STTConvertTextModel()
            {
                Audio = video,
                Encoding = "raw",
                Format = "audio/L16;rate=16000"
            };
            return JsonSerializeAssist.SerializeByJsonNet(stt);
        }

        #region STT语音转换文字

        public async Task<bool> StartVideo()
        {
            // Reset so that a failed or throwing attempt reports false.
            this._isStart = false;
             await Task.Run(async () =>
             {
                 try
                 {
                     var queryUrl = GetQueryStr();
                     if (!string.IsNullOrEmpty(queryUrl))
                     {
                         var url = @"wss://asr.example/api/v1/asr/websocket?" + queryUrl;
                         // StartServiceAsync closes any earlier socket first; true only if the new
                         // connect succeeded.
                         this._isStart = await _webSocketService.StartServiceAsync(url);
                     }
                     else
                     {
                         this._isStart = false;
                     }
                 }
                 catch (Exception ex)
                 {
                     Logs.Log("WebSocketManage StartVideo error:" + ex.Message);
                 }
             });

            // The Task.Run above is awaited, so this value is the result of this attempt.
            return this._isStart;
        }

        /// <summary>
        /// Returns true at once; each call starts its own send task without waiting for earlier
        /// ones, and send errors are only logged.
        /// </summary>
        public bool SendVideoData(byte[] videoByte)
        {
            Task.Run(async () =>
            {
                try
                {
                    // An empty array gives an empty Base64 string, so nothing is sent.
                    string voice = Convert.ToBase64String(videoByte);
                    if (!string.IsNullOrEmpty(voice))
                    {
                        this._isStart = false;
                        string body = GetBodyStr(voice);
                        await _webSocketService.SendDataAsync(body);
                    }

                }
                catch (Exception ex)
                {

                    Logs.Log("WebSocketManage SendVideoToText error:" + ex.Message);
                }
            });
            return true;
        }


        public async Task<bool> StopVideo()
        {
            await Task.Run(() =>
            {
                try
                {
                    this._isStart = false;
                    // Not awaited and called without the notify flag, so the close continues in
                    // the background and OnCloseNoticeEvent is not raised; the method returns true
                    // either way.
                    _webSocketService.CloseServiceWithEventAsync();
                }
                catch (Exception ex)
                {
                    Logs.Log("WebSocketManage StopVideo error:" + ex.Message);
                    this._isStart = false;
                }
            });

            return true;
        }
        #endregion
    }
}
