/*
 * Queries a remote endpoint for the user's application status. The URL comes from the loaded
 * parameter configuration when it has one, or else from a built-in address. The request carries
 * the token and phone number as headers and blocks until the response arrives. Any exception or
 * non-success reply leaves the result at NOT_ENABLED.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Web;

namespace DravoVel.TostNotification
{
    public class HttpHelper
    {
        /// <summary>
        /// Evaluated once, when the class is first used, so ParamConfig must already be loaded by
        /// then for its URL to take effect.
        /// </summary>
        static string GetApplyStatusUrl = string.IsNullOrEmpty(LocalConfig.Instance.ParamConfig?.ApplyStatusUrl) ? "https://dravovel.evritra.com/api/openBetaTest/getApplyStatus" : LocalConfig.Instance.ParamConfig.ApplyStatusUrl;

        public static ApplyStatus GetApplyStatus(string phoneNumber, string tokenStr)
        {
            ApplyStatus applyStatus = ApplyStatus.NOT_ENABLED;

            try
            {
                var task = new HttpClient()
                {
                    DefaultRequestHeaders =
                    {
                        { "token", tokenStr },
                        { "phone", phoneNumber }
                    }
                }.GetAsync($"{GetApplyStatusUrl}");
                task.Wait();
                if (task.Result.IsSuccessStatusCode)
                {
                    var readStringTask = task.Result.Content.ReadAsStringAsync();
                    readStringTask.Wait();
                    var respStr = readStringTask.Result;
                    Logs.Log($"GetApplyStatus response : {respStr}");
                    if (respStr != null)
                    {
                        dynamic result = JsonConvert.DeserializeObject(respStr);
                        // The status is parsed by name from data.openBetaTestApplyStatus. A name
                        // not defined in ApplyStatus makes Enum.Parse throw, and the catch then
                        // returns NOT_ENABLED.
                        if (result.success == true)
                        {
                            applyStatus = (ApplyStatus)Enum.Parse(typeof(ApplyStatus), result.data?.openBetaTestApplyStatus.ToString());
                        }
                    }
                }
                return applyStatus;
            }
            catch(Exception ex)
            {
                Logs.Log($"HttpHelper GetApplyStatus exception msg is :" + ex.Message);
                return applyStatus;
            }

        }
    }


}
