/*
 * Asks a packaged app service for its current camera and UI state and republishes the answer as a
 * static event. Each query opens a fresh AppServiceConnection and sends a key/value request. On a
 * successful reply it parses the returned ValueSet into an LSMServiceCommand and raises
 * LSMConnectCommandChanged. A polling mode repeats the query back to back on a thread-pool task
 * until a shared static flag is cleared.
 */
using DravoVel.Framework;
using Windows.ApplicationModel.AppService;
using System;
using Windows.Foundation.Collections;
using System.Threading.Tasks;

namespace DravoVel.Communication.LSM
{
    public class LSMCommandConnect
    {
        /// <summary>
        /// Rechecked only after each query finishes, so clearing it lets an in-flight request
        /// complete and possibly raise the event once more.
        /// </summary>
        private static bool _isRequest = false;

        /// <summary>
        /// Raised with a null sender on whatever thread the awaiting code resumes on; under the
        /// polling loop that is a thread-pool thread, so UI subscribers have to switch threads
        /// themselves.
        /// </summary>
        public static event EventHandler<LSMServiceCommand> LSMConnectCommandChanged;

        /// <summary>
        /// Returns true only when the service answered with a success status, even if the reply's
        /// Result was not Success and no event was raised; a failed open, a failed send status or
        /// any exception returns false.
        /// </summary>
        public async static Task<bool> GetDravoVelAllState(bool wait)
        {
            Logs.Log("LSMCommandConnect GetDravoVelAllState");
            var message = new ValueSet();
            message.Add("Key", "GetDravoVelAllState");
            message.Add("Value", "Keys");
            message.Add("Wait", wait);
            try
            {
                using (var connection = new AppServiceConnection())
                {
                    connection.AppServiceName = LSMCommandNames.APP_SERVICENAME;
                    connection.PackageFamilyName = LSMCommandNames.PFN;
                    if (await connection.OpenAsync() != AppServiceConnectionStatus.Success)
                    {
                        connection.Dispose();
                        return false;
                    }
                    //Send message to service and wait for response
                    var response = await connection.SendMessageAsync(message);
                    if (response.Status == AppServiceResponseStatus.Success)
                    {
                        OnLSMConnectCommandChanged(response.Message);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Log("LSMCommandConnect GetDravoVelAllState Exception: " + ex.Message);
            }

            return false;
        }

        public static void GetDravoVelAllStateForever()
        {
            Logs.Log("LSMCommandConnect GetDravoVelAllStateForever");
            // The task is discarded, so the caller cannot await or observe it, and a second call
            // starts a second loop controlled by the same flag.
            _ = Task.Run(async () => {
                _isRequest = true;
                while (_isRequest)
                {
                    await GetDravoVelAllState(true);
                }
            });
        }

        public static void StopGetDravoVelAllStateForever()
        {
            Logs.Log("LSMCommandConnect StopGetDravoVelAllStateForever");
            _isRequest = false;
        }

        private static void OnLSMConnectCommandChanged(ValueSet valuePairs)
        {
            Logs.Log("LSMCommandConnect OnLSMConnectCommandChanged");
            valuePairs.TryGetValue("Result", out var result);
            // Replies whose Result is missing or is not exactly the string Success are dropped
            // without raising the event.
            if ("Success" != result as string)
            {
                return;
            }
            valuePairs.TryGetValue("AppVersion", out var curObjAppVersion);
            valuePairs.TryGetValue("DualCameraMode", out var curObjDualCameraMode);
            valuePairs.TryGetValue("IsLeave", out var curObjIsLeave);
            valuePairs.TryGetValue("DualCameraLayoutMode", out var curObjLayoutMode);
            valuePairs.TryGetValue("UIVisible", out var curObjUIVisible);

            var cmd = new LSMServiceCommand();
            cmd.AppVersion = curObjAppVersion as string;
            // Missing keys give null, which Convert.ToBoolean turns into false; a string other
            // than true or false throws, and the caller's catch swallows it.
            cmd.DualCameraOn = Convert.ToBoolean(curObjDualCameraMode);
            cmd.IsLeaveOn = Convert.ToBoolean(curObjIsLeave);
            cmd.UIVisible = Convert.ToBoolean(curObjUIVisible);
            // Without this key LayoutMode keeps the enum's default value.
            if (curObjLayoutMode != null)
            {
                // An unknown layout name throws here, and GetDravoVelAllState catches it and returns
                // false, with no event raised.
                cmd.LayoutMode = (DualCameraLayoutMode)Enum.Parse(typeof(DualCameraLayoutMode), curObjLayoutMode.ToString());
            }
            Logs.Log("LSMCommandConnect OnLSMConnectCommandChanged AppVersion:" + cmd.AppVersion);
            Logs.Log("LSMCommandConnect OnLSMConnectCommandChanged DualCameraMode:" + cmd.DualCameraOn);
            Logs.Log("LSMCommandConnect OnLSMConnectCommandChanged IsLeave:" + cmd.IsLeaveOn);
            Logs.Log("LSMCommandConnect OnLSMConnectCommandChanged DualCameraLayoutMode:" + cmd.LayoutMode);
            Logs.Log("LSMCommandConnect OnLSMConnectCommandChanged UIVisible:" + cmd.UIVisible);
            LSMConnectCommandChanged?.Invoke(null, cmd);
        }
    }
}
