/*
 * Handles JSON messages posted from a web page that hosts applets, and answers through a callback.
 * WebDataProcessing parses each message into an AppletModel and dispatches on its action name.
 * Load completion toggles visibility, applet info launches an external runtime executable,
 * authentication fetches an AI token, and page requests report the pending applet type.
 * Authentication and page replies are sent only after the load-complete message has set isLoaded.
 * NavigatePage builds the URL to load from the pending request in AppletManager, and first asks
 * for the login panel when the user is not signed in.
 */
using DravoVel.Assist.Applet.Runtime;
using DravoVel.Assist.Applet;
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Entity.Applet;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using DravoVel.Framework.Binding;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.CloudService;

namespace DravoVel.ViewModel.ViewModel.SideExtend
{
    public class AppletPageVM : BindableBase
    {
        /// <summary>
        /// Set true when the page reports load completion. It gates the authentication and page
        /// replies.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// Visibility's default value is Visible, so loading starts shown while the applet page
        /// starts collapsed.
        /// </summary>
        private Visibility _loadingVisible;
        private Visibility _appletPageVisible = Visibility.Collapsed;
        public Visibility LoadingVisible { get => _loadingVisible; set => SetProperty(ref _loadingVisible, value); }
        public Visibility AppletPageVisible { get => _appletPageVisible; set => SetProperty(ref _appletPageVisible, value); }

        /// <summary>
        /// Because this is async void, the caller cannot await it. Exceptions, including those from
        /// the awaited authentication, are caught and logged below.
        /// </summary>
        public async void WebDataProcessing(string message, Action<string> SendToWeb)
        {
            try
            {
                Logs.Log("WebDataProcessing Data: " + message);
                AppletModel? appletHandle = JsonSerializeAssist.DeserializeByJsonNet<AppletModel>(message);
                if (appletHandle == null)
                {
                    Logs.Log($"WebDataProcessing Web to Client Json serialize failed");
                    return;
                }

                // Action names not listed here are ignored and get no reply.
                switch (appletHandle.Aciton)
                {
                    case "w.LoadedCompeleted":
                        HandleLoadedCompleted();
                        break;
                    case "w.AppletInfo":
                        HandleAppletInfo(appletHandle);
                        break;
                    case "w.GetAuthentication":
                        await HandleAuthentication(appletHandle, SendToWeb);
                        break;
                    case "w.GetPage":
                        HandlePage(appletHandle, SendToWeb);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logs.Log("WebDataProcessing error: " + ex.Message);
            }
        }

        private void HandleLoadedCompleted()
        {
            isLoaded = true;
            LoadingVisible = Visibility.Collapsed;
            AppletPageVisible = Visibility.Visible;
        }

        private void HandleAppletInfo(AppletModel obj)
        {
            // Data is turned back into text and parsed again as AppletDetails. AIPPT applets are
            // not launched here. A missing MiniAppVO leaves the URL and sizes null.
            var details = JsonSerializeAssist.DeserializeByJsonNet<AppletDetails>(obj.Data?.ToString());
            if (details == null || details.MiniAppType == (int)AppletType.AIPPT)
            {
                return;
            }

            var RuntimeObj = new AppletInfoEntity()
            {
                Appid = details.MiniAppId,
                Url = details.MiniAppVO?.MiniAppUrl,
                Width = details.MiniAppVO?.SuggestedWidth,
                Height = details.MiniAppVO?.SuggestedHeight,
                Resizeable = 1,
                Minheight = details.MiniAppVO?.MinHeight,
                Minwidth = details.MiniAppVO?.MinWidth
            };
            // The runtime executable is looked up in a runtime folder under the application's base
            // directory.
            var executableFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"runtime", "XLSmartApp.exe");
            AppletRuntimeAssist.Instance.StartAppletRuntime(RuntimeObj, executableFilePath);
        }

        private async Task HandleAuthentication(AppletModel obj, Action<string> SendToWeb)
        {
            if (!isLoaded)
                return;

            // A nonzero Isexpired in the request makes GetAiTokenAsync run with forceRefresh true.
            bool forceRefresh = false;
            if (obj.Data != null)
            {
                var data = JsonSerializeAssist.DeserializeByJsonNet<AuthenticationInfoData>(obj.Data.ToString());
                if (data != null && data.Isexpired != 0)
                {
                    forceRefresh = true;
                }
            }

            AppletAiTokenResp<DataConent> result = await ServiceAuthentication.Instance.GetAiTokenAsync(forceRefresh);
            AppletModel model;
            // A null result is reported to the page with Code -1. Otherwise the token, the
            // service's code and message, and the app id and private key are forwarded.
            if (result == null)
            {
                model = new AppletModel()
                {
                    Aciton = "c.ToAuthentication",
                    Data = new AuthenticationInfo()
                    {
                        Code = -1,
                        Message = @"Get accessToken failed"
                    },
                };
            }
            else
            {
                model = new AppletModel()
                {
                    Aciton = "c.ToAuthentication",
                    Data = new AuthenticationInfo()
                    {
                        Privatekey = CommonInfoProd.PrivateKey,
                        Appid = CommonInfoProd.AppID,
                        AiToken = result.Data.AccessToken,
                        Code = result.Code,
                        Message = result.Message
                    },
                };
            }

            string authenticationJson = JsonSerializeAssist.SerializeByJsonNet(model);
            // The logged code is empty when the token fetch returned null.
            Logs.Log($"{nameof(HandleAppletInfo)} send to web authentication, code : {result?.Code}");

            SendToWeb?.Invoke(authenticationJson);
        }

        private void HandlePage(AppletModel obj, Action<string> SendToWeb)
        {
            // With no pending request, or before load completion, the page gets no reply.
            if (AppletManager.Instance.Value.PendingRequest == null || !isLoaded)
                return;

            AppletType type = AppletManager.Instance.Value.PendingRequest.AppletType;
            // The prompt is always sent empty; only the applet type comes from the pending
            // request.
            var model = new AppletModel()
            {
                Aciton = "c.Page",
                Data = new AppletPage()
                {
                    AppType = type,
                    Prompt = String.Empty
                }
            };
            string json = JsonSerializeAssist.SerializeByJsonNet(model);

            SendToWeb?.Invoke(json);
        }

        /// <summary>
        /// Returns empty when nothing is pending, or when it has just asked the side panel to
        /// switch to login.
        /// </summary>
        public string NavigatePage()
        {
            if (AppletManager.Instance.Value.PendingRequest == null)
                return string.Empty;

            string loadUrl = String.Empty;

            // When logged out while the login panel is already showing, execution continues and a
            // URL is still built.
            if (!AccountManager.IsLogin)
            {
                if (StateManager.CurrentSideExtend != SideExtendMode.Login)
                {
                    EventAggregator.Instance.Publish<SideExtendMode>("Notify_SideChanged", SideExtendMode.Login);
                    return string.Empty;
                }
            }

            // Generic loads the index URL. AIPPT appends the pending message as an escaped prompt,
            // so "a b" becomes prompt=a%20b. Other types leave the URL empty.
            if (AppletManager.Instance.Value.PendingRequest.AppletType == AppletType.Generic)
            {
                loadUrl = $@"{CommonInfoProd.AppletIndexUrl}";
            }
            else if (AppletManager.Instance.Value.PendingRequest.AppletType == AppletType.AIPPT)
            {
                loadUrl = $@"{CommonInfoProd.AiPPTUrl}?prompt={Uri.EscapeDataString(AppletManager.Instance.Value.PendingRequest.Message ?? string.Empty)}";
            }
            Logs.Log($"{nameof(NavigatePage)} loadUrl : {loadUrl}");
            return loadUrl;
        }
    }
}
