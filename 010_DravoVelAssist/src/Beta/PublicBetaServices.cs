/*
 * Queries a remote beta service over HTTP to learn whether a public beta is switched on and what a
 * user's application status is, and to submit an application. Three static endpoint addresses come
 * from the app's parameter config, and each falls back to a built-in default when the configured
 * value is null or empty. Each method builds its own HttpClient with a "token" header, sends one
 * request, logs the raw body and reads a JSON envelope. The envelope's "success" flag decides
 * whether its "data" payload is used. Failures become return values rather than exceptions: null
 * for the switch check and OpenBetaFailed for the two status calls.
 */
using DravoVel.Framework.Configuration;
using DravoVel.Model.Enums;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using static DravoVel.Framework.Logs;

namespace DravoVel.Assist.Beta
{
    public class PublicBetaServices
    {
        /// <summary>
        /// Static initializers run once, on first use of the class, so later changes to the config
        /// values do not affect these addresses.
        /// </summary>
        private static string PublicBetaEnableUrl =
            string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.BetaSwitchUrl) ?
            "https://beta-service.example/api/openBetaTest/getProductConfig" :
            AppConfiguration.Instance.ParamConfig.BetaSwitchUrl;
        private static string GetApplyStatusUrl =
            string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.ApplyStatusUrl) ?
            "https://beta-service.example/api/openBetaTest/getApplyStatus" :
            AppConfiguration.Instance.ParamConfig.ApplyStatusUrl;
        private static string PublicBetaApplyUrl =
            string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.ApplyUrl) ?
            "https://beta-service.example/api/openBetaTest/applyTest" :
            AppConfiguration.Instance.ParamConfig.ApplyUrl;

        /// <summary>
        /// Returns true only when the status is 2xx, the envelope's success is true and
        /// data.testEnabled is true. It returns false when success is true but testEnabled is
        /// missing or not true. It returns null for a non-2xx status, a null body, a success flag
        /// that is false or missing, or any exception, so callers must treat null as unknown rather
        /// than off.
        /// </summary>
        public static async Task<bool?> GetPublicBetaSwitchAsync(string tokenStr)
        {
            try
            {
                Log("PublicBetaServices GetPublicBetaSwitch Start");

                var httpClient = new HttpClient()
                {
                    DefaultRequestHeaders =
                {
                    {"token", tokenStr},
                }
                };
                var response = await httpClient.GetAsync(PublicBetaEnableUrl);

                if (response.IsSuccessStatusCode)
                {
                    var resposeStr = response.Content.ReadAsStringAsync();
                    resposeStr.Wait();
                    var result = resposeStr.Result;
                    Log("PublicBetaServices GetPublicBetaSwitch response result is " + result);

                    if (result != null)
                    {
                        dynamic data = JsonConvert.DeserializeObject(result);
                        Log("PublicBetaServices GetPublicBetaSwitch DeserializeObject successfully.");

                        // A missing "success" property compares unequal to true, so it falls to
                        // the null return rather than to false.
                        if (data.success == true)
                        {
                            // The null-conditional makes a missing data object count as not
                            // enabled, giving false rather than an exception.
                            if (data.data?.testEnabled == true)
                            {
                                return true;
                            }
                            return false;
                        }
                        return null;
                    }
                }

                // Reached only for a non-2xx status or a null body.
                Log($"PublicBetaServices GetPublicBetaSwitch IsSuccessStatusCode is {response.IsSuccessStatusCode}");
                return null;
            }
            catch (Exception ex)
            {
                Log("PublicBetaServices GetPublicBetaSwitch Exception occurred, msg is " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Sends both the token and the phone number as request headers. The result starts as
        /// StandardBeta, which is returned when the status is 2xx but the body is null or success
        /// is not true. A non-2xx status or any exception yields OpenBetaFailed.
        /// </summary>
        public static ApplyStatus GetApplyStatus(string phoneNumber, string tokenStr)
        {
            Log("PublicBetaServices GetApplyStatus Start");
            var applyStatus = ApplyStatus.StandardBeta;

            try
            {
                var httpClient = new HttpClient()
                {
                    DefaultRequestHeaders =
                {
                    {"token", tokenStr},
                    { "phone", phoneNumber}
                }
                };
                var responseTask = httpClient.GetAsync(GetApplyStatusUrl);
                responseTask.Wait();

                if (responseTask.Result.IsSuccessStatusCode)
                {
                    var resposeStr = responseTask.Result.Content.ReadAsStringAsync();
                    resposeStr.Wait();
                    var result = resposeStr.Result;
                    Log("PublicBetaServices GetApplyStatus response result is " + result);

                    if (result != null)
                    {
                        dynamic data = JsonConvert.DeserializeObject(result);

                        if (data.success == true)
                        {
                            // The status text must name an ApplyStatus member or be a numeric
                            // string. If data is missing, the null-conditional chain passes null
                            // to Enum.Parse, which throws. Either failure lands in the catch and
                            // yields OpenBetaFailed.
                            return (ApplyStatus)Enum.Parse(typeof(ApplyStatus), data.data?.openBetaTestApplyStatus.ToString());
                        }
                    }
                }
                else
                {
                    applyStatus = ApplyStatus.OpenBetaFailed;
                    Log($"PublicBetaServices GetApplyStatus get response failed, set applyStatus is {applyStatus}");
                }

                // Only the fallback paths get here, returning StandardBeta or OpenBetaFailed.
                Log($"PublicBetaServices GetApplyStatus IsSuccessStatusCode is {responseTask.Result.IsSuccessStatusCode}");
                return applyStatus;
            }
            catch (Exception ex)
            {
                Log("PublicBetaServices GetApplyStatus Exception occurred, msg is " + ex.Message);
                applyStatus = ApplyStatus.OpenBetaFailed;
                return applyStatus;
            }
        }

        /// <summary>
        /// Posts the phone number in a JSON body instead of a header, then maps the response to an
        /// ApplyStatus by the same rules as GetApplyStatus.
        /// </summary>
        public static ApplyStatus PublicBetaApply(string phoneNumber, string tokenStr)
        {
            Log("PublicBetaServices PublicBetaApply Start");
            var applyStatus = ApplyStatus.StandardBeta;

            try
            {
                // The phone value is inserted verbatim between quotes, so 12345 gives {"phone" :
                // "12345"}.
                var content = new StringContent("{\"phone\" : \"" + phoneNumber + "\"}");
                // Replaces StringContent's default text/plain content type so the body is sent as
                // JSON.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var httpClient = new HttpClient()
                {
                    DefaultRequestHeaders =
                {
                    {"token", tokenStr},
                }
                };
                var responseTask = httpClient.PostAsync(PublicBetaApplyUrl, content);
                responseTask.Wait();

                if (responseTask.Result.IsSuccessStatusCode)
                {
                    var resposeStr = responseTask.Result.Content.ReadAsStringAsync();
                    resposeStr.Wait();
                    var result = resposeStr.Result;
                    Log("PublicBetaServices PublicBetaApply response result is " + result);

                    if (result != null)
                    {
                        dynamic data = JsonConvert.DeserializeObject(result);

                        if (data.success == true)
                        {
                            // Same parsing as the status query: an unknown name or a missing data
                            // object throws and ends as OpenBetaFailed.
                            return (ApplyStatus)Enum.Parse(typeof(ApplyStatus), data.data?.openBetaTestApplyStatus.ToString());
                        }
                    }
                }
                else
                {
                    applyStatus = ApplyStatus.OpenBetaFailed;
                    Log($"PublicBetaServices PublicBetaApply get response failed, set applyStatus is {applyStatus}");
                }

                Log($"PublicBetaServices PublicBetaApply IsSuccessStatusCode is {responseTask.Result.IsSuccessStatusCode}");
                return applyStatus;
            }
            catch (Exception ex)
            {
                Log("PublicBetaServices PublicBetaApply Exception occurred, msg is " + ex.Message);
                applyStatus = ApplyStatus.OpenBetaFailed;
                return applyStatus;
            }
        }
    }
}
