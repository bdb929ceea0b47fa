/*
 * Looks up a device's warranty record by serial number from a remote service. Client credentials
 * and an enable flag come from a config endpoint and are kept in static fields that every later
 * call shares. GetMaintenceInfos runs the sequence: it loads the config if needed, checks the
 * flag, gets a client-credentials token using Basic auth, then queries the warranty endpoint with
 * that token as Bearer. It returns null when the feature is disabled or any step fails.
 */
using DravoVel.Model.Entity.Device;
using DravoVel.Framework;
using DravoVel.Framework.Extension;
using DravoVel.Model.Entity.Cloud;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DravoVel.Assist.EvritraId;
using System.Windows;
using DravoVel.Assist.Network;
using Evritra.VantageService.Utilities;

namespace DravoVel.Assist.ServiceAssistant
{
    public class SAService
    {
        /// <summary>
        /// These three fields are written only by GetMaintenanceConfigAsync after a successful
        /// config response. They are read by GetAccessToken and GetMaintenceInfos, and they stay
        /// set for the life of the process.
        /// </summary>
        private static string _clientId = string.Empty;
        private static string _clientSecret = string.Empty;
        /// <summary>
        /// Must equal "1" for lookups to run; empty, null or any other value makes
        /// GetMaintenceInfos return null.
        /// </summary>
        private static string _enable = string.Empty;

        private static string _maintenanceUrl = "https://config.example/api/enduser/systemconfig/getMaintenance";

        private const string TokenUrl = "https://service-api.example/token";
        private const string MaintenceInfoUrl = "https://service-api.example/v1.0/service/prc_warrany/GetProductWarrantyBySn";

        /// <summary>
        /// Runs the config request on a thread-pool task. It leaves the fields untouched when the
        /// user is not logged in, when the status is nondefault, when the body is empty, when the
        /// model is null or when the model is not successful. Exceptions end the task quietly, so
        /// callers only see the outcome through the fields.
        /// </summary>
        private static async Task GetMaintenanceConfigAsync()
        {
            await Task.Run(async () =>
            {
                try
                {
                    if (!AccountManager.IsLogin)
                    {
                        return;
                    }

                    // The session values from AccountManager identify the logged-in user;
                    // app_version is added after the version is computed.
                    IDictionary<string, string> header = new Dictionary<string, string>
                    {
                        { "realm", "realm.example" },
                        { "lpsust", AccountManager.Token },
                        { "token", AccountManager.AccessToken }
                    };

                    var appVersion = "0.0.0";
                    var assemblyVersion = Application.ResourceAssembly.GetName().Version;
                    if (assemblyVersion != null)
                    {
                        var versionArray = assemblyVersion.ToString().Split(".");
                        appVersion = string.Format("{0}.{1}.{2}", versionArray[0], versionArray[1], versionArray[2]);
                    }
                    header.Add("app_version", appVersion);

                    var request = new HttpRequest(_maintenanceUrl, header);

                    HttpResult result = await request.GetRequestAsync();
                    // Success is a StatusCode equal to its type's default value, not a comparison
                    // with 200.
                    if (result.StatusCode == default)
                    {
                        string resultStr = result.Result;
                        if (!string.IsNullOrEmpty(resultStr))
                        {
                            Logs.Log("MainVM GetVoiceConfigAsync Success");
                            MaintenanceCloudModel model = JsonSerializeAssist.DeserializeByJsonNet<MaintenanceCloudModel>(resultStr);
                            if (model != null)
                            {
                                if (model.Success)
                                {
                                    // If Data is null, all three fields become null, which makes
                                    // the later enable check fail.
                                    _clientId = model.Data?.ClientId;
                                    _clientSecret = model.Data?.ClientSecret;
                                    _enable = model.Data?.Enable;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    
                }
            });
        }

        /// <summary>
        /// Builds Basic credentials from "clientId:clientSecret" and posts a client_credentials
        /// form grant, blocking until the response arrives. It returns access_token from the JSON,
        /// or an empty string on a failed status, a missing field or an exception.
        /// </summary>
        private static string GetAccessToken()
        {
            string accessToken = string.Empty;
            try
            {
                var encodeString = _clientId + ":" + _clientSecret;
                var autho = "Basic " + encodeString.StringToBase64String();

                HttpContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                {

                    {"grant_type", "client_credentials"}

                });
                content.Headers.ContentType =
                    new MediaTypeHeaderValue("application/x-www-form-urlencoded");

                var httpClient = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        { "Authorization", autho }
                    }
                };
                var task = httpClient.PostAsync(TokenUrl, content);
                task.Wait();

                if (task.Result.IsSuccessStatusCode)
                {
                    var response = task.Result.Content.ReadAsStringAsync();
                    response.Wait();
                    var responseStr = response.Result;
                    Logs.Log("GetAccessToken response result received");
                    if (responseStr != null)
                    {
                        dynamic jsonToken = JsonConvert.DeserializeObject(responseStr);
                        if (jsonToken != null)
                        {
                            if (jsonToken.access_token != null)
                            {
                                return jsonToken.access_token;
                            }
                        }
                    }
                }
                else
                {
                    Logs.Log("GetAccessToken  get response failed");
                }

                // Reached only when no token was returned; it logs the status flag before the
                // empty result is returned.
                Logs.Log($"GetAccessToken  IsSuccessStatusCode is {task.Result.IsSuccessStatusCode}");
            }
            catch (System.Exception ex)
            {
                Logs.Log("GetAccessToken  exception occurred, msg is " + ex.Message);
            }

            return accessToken;
        }

        /// <summary>
        /// 本机序列号
        /// </summary>
        public static string GetMachineSerialNumber() => DeviceInformation.Device.Smbios.EvritraSerialNumber;

        /// <summary>
        /// Returns the first record in the response's Data array when the body's StatusCode is 200.
        /// Any other outcome, including an exception, yields null.
        /// </summary>
        public static async Task<ChatAnswerDeviceMaintenceModel> GetMaintenceInfos(string snStr)
        {
            ChatAnswerDeviceMaintenceModel result = null;
            try
            {
                // The config is fetched only while the id or secret is missing, so after one
                // successful load the stored values are reused.
                if (string.IsNullOrEmpty(_clientId) || string.IsNullOrEmpty(_clientSecret))
                {
                    await GetMaintenanceConfigAsync();
                }

                if (!"1".Equals(_enable))
                {
                    return result;
                }

                // The token is not checked here; whatever GetAccessToken returns, even an empty
                // string, goes into the Bearer header.
                var accessToken = GetAccessToken();

                using (var client = new HttpClient())
                {

                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    StringBuilder requestUrl = new StringBuilder(MaintenceInfoUrl);
                    requestUrl.Append("?");

                    // snStr is appended as the single productSn query parameter, exactly as given.
                    requestUrl.Append($"productSn={snStr}");

                    var task = client.GetAsync(requestUrl.ToString());
                    task.Wait();
                    if (task.Result.IsSuccessStatusCode)
                    {
                        var response = task.Result.Content.ReadAsStringAsync();
                        response.Wait();

                        var responseStr = response.Result;
                        Logs.Log("GetMaintenceInfos response result is " + responseStr);
                        if (responseStr != null)
                        {
                            dynamic jsonToken = JsonConvert.DeserializeObject(responseStr);
                            if (jsonToken != null)
                            {
                                // This StatusCode is read from the JSON body, separately from the
                                // HTTP status checked above.
                                if (jsonToken.StatusCode == 200)
                                {
                                    if (jsonToken.Data is JArray)
                                    {
                                        // Only the first record is returned. An empty array throws
                                        // on the index, and the catch below turns that into a log
                                        // entry and a null result.
                                        return ((JArray)jsonToken.Data).ToObject<List<ChatAnswerDeviceMaintenceModel>>()?[0];
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Logs.Log("GetMaintenceInfos  get response failed");
                    }

                    Logs.Log($"GetMaintenceInfos  IsSuccessStatusCode is {task.Result.IsSuccessStatusCode}");
                }
            }
            catch (System.Exception ex)
            {
                Logs.Log("GetMaintenceInfos  exception occurred, msg is " + ex.Message);
            }

            return result;
        }
    }
}
