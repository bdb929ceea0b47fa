/*
 * A lazily created singleton picks a speech-to-text backend from AppConfiguration.Instance.VoiceId
 * and relays its events and calls. The private constructor runs InitAsync. InitAsync selects the
 * backend, hooks its message and close events, and subscribes to the "Notify_AccountStatus"
 * notice. On the first login notice after InitAsync, the cloud voice config is fetched, and it may
 * rewrite VoiceId. The backend is chosen only inside InitAsync, so a changed VoiceId matters only
 * when InitAsync runs again. StartVideo, SendVideoData and StopVideo forward directly to the
 * chosen backend.
 */
using DravoVel.Assist.Network;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Model.Entity.CloudVoice.CloudVoiceConfig;
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace DravoVel.Assist.CloudVoice.STTConvertText
{
    public class STTConvertTextManageServie
    {
        /// <summary>
        /// Set in InitAsync, which the constructor runs, so every forwarding method assumes it is
        /// non-null.
        /// </summary>
        private ISTTConvertTextService _sttService;
        public event Action<string> ResponseMessageNoticeEvent;
        public event Action OnCloseNoticeEvent;

        private static readonly object _locker = new object();


        private static STTConvertTextManageServie _service;


        /// <summary>
        /// True once a non-empty config response has arrived. It blocks further fetches on later
        /// login notices until InitAsync resets it.
        /// </summary>
        private bool _isInvokeCloud;
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two racing threads from both constructing it. The private
        /// constructor makes this the only way to get an instance.
        /// </summary>
        public static STTConvertTextManageServie GetInstance()
        {
            if (_service == null)
            {
                lock (_locker)
                {
                    if (_service == null)
                    {
                        _service = new STTConvertTextManageServie();
                    }
                }
            }

            return _service;
        }


        /// <summary>
        /// 获取云端语音配置
        /// </summary>
        private async Task GetVoiceConfigAsync()
        {
            // The work is handed to Task.Run and not awaited, so this method returns before the
            // request finishes. Callers that await it do not wait for VoiceId to change.
            Task.Run(async () =>
            {
                try
                {
                    // Returns without setting _isInvokeCloud, so the next login notice tries
                    // again.
                    if (!DravoVel.Assist.EvritraId.AccountManager.IsLogin)
                    {
                        return;
                    }
                    IDictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("realm", ConstHelper.Realm);
                    parameters.Add("lpsust", DravoVel.Assist.EvritraId.AccountManager.Token);
                    parameters.Add("token", DravoVel.Assist.EvritraId.AccountManager.AccessToken);
                    var appVersion =System.Windows.Application.ResourceAssembly.GetName().Version;
                    string version = "0.0.0";
                    if (appVersion != null)
                    {
                        string[] versionList = appVersion.ToString().Split(".");
                        version = $"{versionList[0]}.{versionList[1]}.{versionList[2]}";
                    }
                    parameters.Add("app_version", version);
                    HttpRequest httpRequest = new HttpRequest(ConstHelper.CloudVoiceConfig, parameters);
                    var httpResult = await httpRequest.GetRequestAsync();
                    if (httpResult.StatusCode == Enums.HttpStatusCode.Success)
                    {
                        var result = httpResult.Result;
                        if (!string.IsNullOrEmpty(result))
                        {
                            Logs.Log("STTConvertTextManageServie GetVoiceConfigAsync Success");
                            // Set before parsing, so a body that fails to parse or names neither
                            // provider still stops repeat fetches.
                            _isInvokeCloud = true;
                            var cloudVoiceConfigModel = result.DeserializeByJsonNet<CloudVoiceConfigModel>();
                            if (cloudVoiceConfigModel != null && cloudVoiceConfigModel.Success)
                            {
                                // "KeDaXunFei" maps to "1", which InitAsync turns into
                                // WebSocketManage. "LeYuYin" maps to "0", which selects
                                // VideoEvritraService. Any other Data value leaves VoiceId as it
                                // was.
                                if ("KeDaXunFei".Equals(cloudVoiceConfigModel?.Data))
                                {
                                    AppConfiguration.Instance.VoiceId = "1";
                                    return;
                                }
                            }
                            if (cloudVoiceConfigModel != null && cloudVoiceConfigModel.Success)
                            {
                                if ("LeYuYin".Equals(cloudVoiceConfigModel?.Data))
                                {
                                    AppConfiguration.Instance.VoiceId = "0";
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {

                }
            });
        
        }

        /// <summary>
        /// Event handler, hence async void. Logouts are ignored, and so is every login after a
        /// fetch has already succeeded.
        /// </summary>
        private async void Notify_AccountStatus(bool isLogin)
        {
            if (!isLogin)
            {
                return;
            }
            if (_isInvokeCloud)
            {
                return;
            }

            await GetVoiceConfigAsync();
        }


        public async Task InitAsync()
        {
            // Cleared so that the next login notice fetches the cloud config again for this setup.
            _isInvokeCloud =false ;
            // Only the exact string "1" selects WebSocketManage. Any other value, including null,
            // falls to VideoEvritraService.
            if (AppConfiguration.Instance.VoiceId == "1")
            {
                _sttService = new WebSocketManage();
            }
            else
            {
                _sttService = new VideoEvritraService();
            }
            // Removing each handler before adding it keeps at most one subscription of each on the
            // backend instance.
            _sttService.ResponseMessageNoticeEvent -= _sttService_ResponseMessageNoticeEvent;
            _sttService.ResponseMessageNoticeEvent += _sttService_ResponseMessageNoticeEvent;
            _sttService.OnCloseNoticeEvent -= _sttService_OnCloseNoticeEvent;
            _sttService.OnCloseNoticeEvent += _sttService_OnCloseNoticeEvent;
            EventAggregator.Instance.Subscribe<bool>("Notify_AccountStatus", Notify_AccountStatus);

        }

        private STTConvertTextManageServie()
        {
            // InitAsync contains no await, so it runs to completion synchronously here, and
            // _sttService is already set when GetInstance returns.
            InitAsync();
        }

        private void _sttService_OnCloseNoticeEvent()
        {
            OnCloseNoticeEvent?.Invoke();
        }

        private void _sttService_ResponseMessageNoticeEvent(string obj)
        {
            // Empty or null recognition results are dropped, so subscribers only ever receive
            // non-empty text.
            if (string.IsNullOrEmpty(obj))
                return;
            ResponseMessageNoticeEvent?.Invoke(obj);
        }

        public async Task<bool> StartVideo()
        {
            return await _sttService.StartVideo();
        }

        public bool SendVideoData(byte[] videoByte)
        {
           return _sttService.SendVideoData(videoByte);
        }

        public async Task<bool> StopVideo()
        {
           return await _sttService.StopVideo();
        }
    }
}
