/*
 * Routes update-status messages from the update service to whichever update view model is
 * listening. CheckUpdate records whether this is the first check. On a worker thread it
 * re-registers the status callback and asks the main service for a manual update, while
 * ConnectUpdateService retries connecting on the calling side. Each status arrives through
 * UpdateStatusHandler as a UTF-8 JSON pointer and is turned into an UpdateModel. That model is
 * raised on UpdateVMEvent for the first check and on UpdateSettingVMEvent for later ones. The
 * static fields are shared by every instance.
 */
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Global;
using System;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;

namespace DravoVel.ViewModel.ViewModel.Update
{
    /// <summary>
    ///更新处理类
    /// </summary>
    public class UpdateHandel
    {
        /// <summary>
        /// Check counter: -1 before any check, 1 during the first CheckUpdate call and 0 for every
        /// later call. Example: the first call sets 1, so results go to UpdateVMEvent; a second
        /// call sets 0, so they go to UpdateSettingVMEvent.
        /// </summary>
        public static int IsFristCheck = -1;
        /// <summary>
        /// Holds a reference to the delegate that RegisterHandle passes to the update service, for
        /// as long as it stays registered.
        /// </summary>
        public static DravoVel.Communication.Service.Pipe_CallBack _updateHandle = null;
        public delegate void UpdateSettingVMDelegate(UpdateModel model);

        public delegate void UpdateSettingVMMessageDelegate(string message);
        public event UpdateSettingVMDelegate UpdateSettingVMEvent;
        public event UpdateSettingVMMessageDelegate UpdateSettingVMMessageEvent;

        public delegate void UpdateVMDelegate(UpdateModel model);
        public event UpdateVMDelegate UpdateVMEvent;
        /// <summary>
        /// The manual check request and the connect retries run concurrently. Status comes back
        /// through UpdateStatusHandler, so the handler is registered again (a cancel may have
        /// unregistered it) before the request is sent.
        /// </summary>
        public void CheckUpdate()
        {
            Logs.Log("UpdateHandel CheckUpdate End");
            try
            {
                // Only a value of -1 becomes 1, so only the first call ever routes results to
                // UpdateVMEvent.
                if (IsFristCheck == -1)
                {
                    IsFristCheck = 1;
                }
                else
                {
                    IsFristCheck = 0;
                }
                //手动检查更新，UI阻塞，在另一个线程请求
                Task.Run(() =>
                {
                    // Blocks this worker thread, not the caller, until registration has finished,
                    // so ManualUpdate is sent only after the callback is in place.
                    RegisterHandle().Wait();
                    // The busy flag is raised before the request; ConnectUpdateService lowers it
                    // again if connecting fails.
                    StateManager.IsUpdateDownloadOrInstall = true;
                    string message = string.Empty;
                    // The message filled in by reference is not read here; results come back
                    // through the callback instead.
                    MainServiceCommandControl.ManualUpdate(ref message);
                });
                // Called without awaiting because it is async void; its exceptions are caught
                // inside it, not by this try.
                ConnectUpdateService();
            }
            catch (Exception ex)
            {
                Logs.Log($"UpdateHandel CheckUpdate Exception:" + ex.Message);
            }
        }

        public Task RegisterHandle()
        {

            // Exceptions are logged inside the task, so the returned task completes normally even
            // when registration throws, and the caller's Wait does not rethrow them.
            return Task.Run(async () =>
            {
                Logs.Log("UpdateHandel RegisterHandle Begin");
                try
                {
                    // Unregisters before registering, and the returned code is only logged, so a
                    // failed registration is not reported to the caller.
                    UpdateServiceCommandControl.UnregisterUpdateHandle();
                    _updateHandle = UpdateStatusHandler;
                    ServiceCommandCode code = UpdateServiceCommandControl.RegisterUpdateHandle(_updateHandle);
                    Logs.Log($"UpdateHandel RegisterHandle End {code}");
                }
                catch (Exception ex)
                {
                    Logs.Log($"UpdateHandel RegisterHandle Exception:" + ex.Message);
                }
            });
        }

        private async void ConnectUpdateService()
        {
            try
            {
                bool isConnect = false;
                // Up to 10 attempts with a 200 ms pause after each failure: about 2 s (10 × 200
                // ms) before giving up.
                int count = 10;
                while (!isConnect && count > 0)
                {
                    isConnect = UpdateServiceCommandControl.ConnectService();
                    if (!isConnect)
                    {
                        count--;
                        await Task.Delay(200);
                    }
                }
                Logs.Log($"UpdateHandel ConnectUpdateService isConnect ={isConnect}");
                if (!isConnect)
                {
                    // When all attempts fail, the busy flag is cleared and, if anyone is
                    // subscribed, the settings view is told there is no new version.
                    StateManager.IsUpdateDownloadOrInstall = false;
                    if (UpdateSettingVMMessageEvent is null)
                        return;
                    UpdateSettingVMMessageEvent(Localization.StringResources.Update_NoNewVersion);
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"UpdateHandel ConnectUpdateService Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Invoked by the update service with a pointer to a UTF-8 JSON string, on the service's
        /// callback thread. Subscribers therefore move UI work onto the dispatcher themselves.
        /// </summary>
        private void UpdateStatusHandler(IntPtr intPtr)
        {
            Logs.Log("UpdateHandel UpdateStatusHandler");
            try
            {
                string message = Marshal.PtrToStringUTF8(intPtr);
                Logs.Log("UpdateHandel UpdateStatusHandler Response message: " + message);
                // A null pointer yields a null string, which ends the handler here.
                if (message is null)
                {
                    Logs.Log("UpdateHandel UpdateStatusHandler Message is null");
                    return;
                }
                BaseResp<UpdateResp>? response = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<UpdateResp>?>(message);
                // Also catches failed deserialization: a null response gives a null ErrorCode,
                // which is not Success, so the message is dropped.
                if (response?.ErrorCode != ErrorCode.Success)
                {
                    Logs.Log("UpdateHandel UpdateStatusHandler DeserializeByJsonNet is null");
                    return;
                }
                UpdateModel? updateModel = DataToEntityParser.UpdateDataToUpdateModel(response?.Data);
                if (updateModel is not null)
                {
                    // Routing depends on the static check counter at the moment each status
                    // arrives, not on which view model started the check.
                    if (IsFristCheck == 1)
                    {
                        if (UpdateVMEvent is not null)
                        {
                            UpdateVMEvent(updateModel);
                        }
                    }
                    else
                    {
                        if (UpdateSettingVMEvent is not null)
                        {
                            UpdateSettingVMEvent(updateModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"UpdateHandel UpdateStatusHandler Exception: {ex.Message}");
            }
        }
    }
}
