/*
 * Checks and updates a device's trial application on a remote HTTP service. GetExplorerStatus
 * sends the serial number and turns the JSON reply into an integer status code. PostExplorerInfos
 * sends contact details together with the serial number and mtm, and returns the service's success
 * flag, code and message. Both methods log each stage. Neither throws: on any exception they
 * return their default results.
 */
using DravoVel.Framework.Configuration;
using DravoVel.Framework;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace DravoVel.Assist.Explorer
{
    public class ExplorerService
    {
        /// <summary>
        /// Both URLs are read from configuration once, when the class is first used; a null or
        /// empty setting falls back to the built-in address.
        /// </summary>
        private static string selectUrl = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig!.ExplorerGetUrl) ? "https://trialservice.example/api/anyone/trialapply/summary" : AppConfiguration.Instance.ParamConfig.ExplorerGetUrl;
        private static string postUrl = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig!.ExplorerPostUrl) ? "https://trialservice.example/api/anyone/trialapply/submit" : AppConfiguration.Instance.ParamConfig.ExplorerPostUrl;   //当Register端返回Explorer状态为2(审核中)，此Url为提交个人信息接口。

        public static async Task<int> GetExplorerStatus(string sn)
        {
            // -1 stays the result for a non-success status, a null body, a reply without success
            // true, or an exception.
            var result = -1;
            try
            {
                Logs.Log($"ExplorerService GetExplorerStatus Start");
                var client = new HttpClient();
                // An empty or null serial sends the bare URL with no query string.
                var uri = string.IsNullOrEmpty(sn) ? $"{selectUrl}" : $"{selectUrl}?sn={sn}";
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The body read is awaited by blocking on Wait and then taking Result.
                    var result_string = response.Content.ReadAsStringAsync();
                    result_string.Wait();
                    var result_json = result_string.Result;
                    Logs.Log($"ExplorerService GetExplorerStatus response result is {result_json}");
                    if (result_json != null)
                    {
                        dynamic o = JsonConvert.DeserializeObject<dynamic>(result_json);
                        Logs.Log($"ExplorerService GetExplorerStatus DeserializeObject successfully.");
                        if (o?.success == true)
                        {
                            // An enable value other than the string "1" yields 0, whatever the
                            // progress says.
                            if (o?.data?.enable == "1")
                            {
                                if (o?.data?.handleProgress != null)
                                {
                                    // Example: enable "1", handleProgress "PROCESSED",
                                    // handleResult "REJECTED" returns 4. "PROCESSING" returns 2,
                                    // and "PROCESSED" with "APPROVED" returns 3.
                                    if (o?.data?.handleProgress == "PROCESSING")
                                    {
                                        return 2;
                                    }
                                    else if (o?.data?.handleProgress == "PROCESSED")
                                    {
                                        var handleResult = o?.data?.handleResult;
                                        if (handleResult == "APPROVED")
                                        {
                                            return 3;
                                        }
                                        else
                                        {
                                            return 4;
                                        }
                                    }
                                    else
                                    {
                                        // Any other progress value falls back to enable converted
                                        // to int, the same as when progress is absent.
                                        result = (int)o?.data?.enable;
                                    }
                                }
                                else
                                {
                                    result = (int)o?.data?.enable;
                                }
                            }
                            else
                            {
                                result = 0;
                            }
                        }
                    }
                }
                Logs.Log($"ExplorerService GetExplorerStatus IsSuccessStatusCode is {response.IsSuccessStatusCode}");
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so the caller gets the result as it stood, normally
                // -1.
                Logs.Log($"ExplorerService GetExplorerStatus Exception occurred, msg is {ex.Message}");
            }
            return result;
        }

        /// <summary>
        /// 当Register端返回Explorer状态为2(审核中)，用此接口提交个人信息
        /// </summary>
        public static async Task<(bool? success, string code, string? msg)> PostExplorerInfos(string sn, string mtm, string name, string phone, string email)
        {
            // success stays null when no reply body is parsed, so callers can tell "no answer"
            // apart from an explicit false.
            bool? success = null;
            string code = string.Empty;
            string msg = string.Empty;
            Logs.Log($"ExplorerService PostExplorerInfos Start");
            try
            {
                // The body is built by string formatting with the five fields in a fixed order:
                // name, phone, email, mtm and sn.
                var json = $"{{\"name\" : \"{name}\",\"phone\" : \"{phone}\",\"email\" : \"{email}\",\"mtm\" : \"{mtm}\",\"sn\" : \"{sn}\"}}";
                HttpContent contentPost = new StringContent(json);
                contentPost.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var client = new HttpClient();
                // The post is started and then waited on synchronously, although the method is
                // async.
                var result = client.PostAsync(postUrl, contentPost);
                result.Wait();
                if (result.Result.IsSuccessStatusCode)
                {
                    var result_string = result.Result.Content.ReadAsStringAsync();
                    result_string.Wait();
                    var result_json = result_string.Result;
                    Logs.Log($"ExplorerService PostExplorerInfos response result is {result_json}");
                    if (result_json != null)
                    {
                        dynamic o = JsonConvert.DeserializeObject<dynamic>(result_json);
                        // A reply without a success field leaves success null.
                        success = o?.success;
                        // code and msg are read only on an explicit false, so a successful reply
                        // returns them empty.
                        if (success == false)
                        {
                            code = o?.code;
                            msg = o?.msg;
                        }
                    }
                }
                else
                {
                    Logs.Log($"ExplorerService PostExplorerInfos get response failed.");
                }

                Logs.Log($"ExplorerService PostExplorerInfos IsSuccessStatusCode is {result.Result.IsSuccessStatusCode}");
            }
            catch (Exception ex)
            {
                // After an exception the tuple returns whatever was set before it, usually null
                // with empty strings.
                Logs.Log($"ExplorerService PostExplorerInfos Exception occurred, msg is {ex.Message}");
            }
            return (success, code, msg);
        }
    }
}
