/*
 * Fetches a feature-toggle configuration from the cloud after the user logs in, saves it to a
 * local file and then re-initializes the feature settings. The singleton's constructor subscribes
 * to the account-status notification. Each login notification starts a background request, unless
 * an earlier request already returned a non-empty body. The request carries the account tokens and
 * a three-part application version as headers. A successful model is written to the configured
 * path before FeatureConfigHelper's Init is called.
 */
using DravoVel.Assist.CloudVoice.CloudToken;
using DravoVel.Assist.LocalFile;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Network;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using System.Collections.Generic;
using System;
using DravoVel.Model.Entity.Feature;
using DravoVel.Assist.FeatureConfig;

namespace DravoVel.Assist.CloudService
{
    public class CloudInterfaceHelper
    {
        /// <summary>
        /// Set to true once a successful response has a non-empty body, even if that body later
        /// fails to parse or reports no success; after that, login notifications fetch nothing
        /// more.
        /// </summary>
        private bool _isInvokeCloud = false;

        private static CloudInterfaceHelper _service;
        /// <summary>
        /// The outer null test avoids taking the lock on every call; the inner one stops two
        /// threads that both saw null from each building an instance and subscribing twice.
        /// </summary>
        public static CloudInterfaceHelper GetInstance()
        {
            if (_service == null)
            {
                lock (_locker)
                {
                    if (_service == null)
                        _service = new CloudInterfaceHelper();
                }
            }
            return _service;
        }
        private static readonly object _locker = new object();

        //获取服务配置接口
        private string _dravoVelFeature = "https://config.example/api/enduser/systemconfig/getDravoVelFeatureToggles";


        private CloudInterfaceHelper()
        {
            _isInvokeCloud = false;
            // The static field keeps this instance, and so this subscription, alive for the
            // process.
            EventAggregator.Instance.Subscribe<bool>("Notify_AccountStatus", Notify_AccountStatus);
        }

        /// <summary>
        /// Logout notifications (false) are ignored.
        /// </summary>
        private void Notify_AccountStatus(bool isLogin)
        {
            if (!isLogin)
                return;
            if (_isInvokeCloud)
                return;
            // Not awaited: the call only queues work on the thread pool and returns, so the
            // publisher is not held up.
            GetFeatureConfigAsync();
        }

        private async Task GetFeatureConfigAsync()
        {
           _ = Task.Run(async () =>
            {
                try
                {
                    //1、先判断是否是已经登录
                    if (!AccountManager.IsLogin)
                        return;

                    //2、获取服务配置接口
                    IDictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("realm", "realm.example");
                    headers.Add("lpsust", AccountManager.Token);
                    headers.Add("token", AccountManager.AccessToken);
                    //传参数版本控制
                    Version version = System.Windows.Application.ResourceAssembly.GetName().Version;
                    string verStr = @"0.0.0";
                    if (version != null)
                    {
                        var verArray = version.ToString().Split(@".");
                        verStr = string.Format("{0}.{1}.{2}", verArray[0], verArray[1], verArray[2]);
                    }
                    headers.Add("app_version", verStr);
                    HttpRequest httpRequest = new HttpRequest(_dravoVelFeature, headers);
                    var httpResult = await httpRequest.GetRequestAsync();
                    if (httpResult.StatusCode == Enums.HttpStatusCode.Success)
                    {
                        string result = httpResult.Result;
                        if (!string.IsNullOrEmpty(result))
                        {
                            Logs.Log("CloudInterfaceHelper GetFeatureConfigAsync Success");
                            // Set before parsing, so a body that fails to deserialize still stops
                            // later fetches.
                            this._isInvokeCloud = true;
                            var featureModel = JsonSerializeAssist.DeserializeByJsonNet<FeatureConfigModel>(result);
                            if (featureModel != null && featureModel.Success)
                            {
                                // Saving comes first so the file holds the new toggles before Init
                                // runs.
                                FileHelper.SaveFile<FeatureConfigModel>(featureModel, AppConfiguration.Instance.FeatureFuncConfigPath);
                                FeatureConfigHelper.GetInstance().Init();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If the exception happened before the flag was set, the next login
                    // notification tries again.
                    Logs.Log("CloudInterfaceHelper GetFeatureConfigAsync ex:" + ex.Message);
                }
            });
        }
    }
}
