/*
 * Supplies a cached cloud access token for the voice features. The cache lives in the user
 * configuration as three fields: the token, its lifetime in seconds and the local time it was
 * obtained. GetAccessToken returns the cached token while VerifyExpiredCloudToken reports it
 * valid. Otherwise GetToken posts the account token and client credentials as a form and stores
 * the reply. GetRefreshToken empties the cache before requesting, and WebSocketService calls it
 * after a failed connect. Failures are logged and yield an empty string; a missing account token,
 * or a reply without a token, triggers a silent login.
 */
using DravoVel.Framework.Configuration;
using System.Collections.Generic;
using DravoVel.Assist.EvritraId;
using DravoVel.Framework;
using DravoVel.Model.Entity.CloudVoice.CloudTokenModel;
using System.Text.Json;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DravoVel.Assist.CloudVoice.CloudToken
{
    public class ClondTokenHelper
    {
        private const string TokenUrl = @"https://cloud-auth.example/cloud-auth/oauth/token";
        private const string ClientId = "YOUR_APP_ID";
        private const string ClientSecret = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// 对date时间进行验证
        /// </summary>
        public static bool VerifyExpiredCloudToken()
        {
            // True means unusable: a missing token or missing time is treated as expired.
            if (string.IsNullOrEmpty(AppConfiguration.Instance.UserConfigModel.VideoToken) ||
                string.IsNullOrEmpty(AppConfiguration.Instance.UserConfigModel.VideoTokenDateTime))
            {
                return true;
            }

            // A zero lifetime also counts as expired, which is the state GetRefreshToken leaves.
            if (AppConfiguration.Instance.UserConfigModel.VideoTokenTimestamp == 0)
            {
                return true;
            }

            DateTime tokenDateTime;
            try
            {
                // Parsed with the current culture from the text GetToken wrote with
                // DateTime.Now.ToString(); any text that fails to parse counts as expired.
                tokenDateTime = Convert.ToDateTime(AppConfiguration.Instance.UserConfigModel.VideoTokenDateTime);
            }
            catch (Exception ex)
            {
                return true;
            }

            TimeSpan ts = DateTime.Now - tokenDateTime;
            long difference = (long)ts.TotalSeconds;
            // Example: lifetime 7200, obtained 7000 s ago gives 200 > 0, so still valid; from 7200
            // s onward it is expired.
            if (AppConfiguration.Instance.UserConfigModel.VideoTokenTimestamp - difference > 0)
            {
                return false;
            }
            return true;
        }

        public static string GetAccessToken()
        {
            try
            {
                Logs.Log("ClondTokenHelper GetAccessToken start");
                if (!VerifyExpiredCloudToken())
                {
                    return AppConfiguration.Instance.UserConfigModel.VideoToken;
                }
                else
                {
                    if (string.IsNullOrEmpty(AccountManager.Token))
                    {
                        // With no account token a silent login is started and this call returns
                        // empty.
                        AccountManager.SilentLogin(true);
                        return string.Empty;
                    }
                    Logs.Log("ClondTokenHelper GetAccessToken GetToken");
                    return GetToken();
                }
            }
            catch (Exception ex)
            {
                Logs.Log("ClondTokenHelper GetAccessToken" + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Blocks the calling thread by waiting on the HTTP tasks; returns the new token or an
        /// empty string.
        /// </summary>
        public static string GetToken()
        {
            try
            {
                Logs.Log("ClondTokenHelper GetToken start");
                var content = new Dictionary<string, string>
                {
                    {"realm", "realm.example"},
                    {"lpsust", AccountManager.Token},
                    {"grant_type", "lenovoid"},
                    {"client_id", ClientId},
                    {"client_secret", ClientSecret},
                };

                // The server certificate is accepted only when the callback below sees no SSL
                // policy errors.
                var handler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = CertificateValidationCallback
                };

                var httpClient = new HttpClient(handler);
                var httpContent = new FormUrlEncodedContent(content);
                var response = httpClient.PostAsync(TokenUrl, httpContent);
                response.Wait();
                if (response.Result.IsSuccessStatusCode)
                {
                    var task = response.Result.Content.ReadAsStringAsync();
                    task.Wait();
                    string result = task.Result;
                    Logs.Log("ClondTokenHelper GetToken return");
                    if (result != null)
                    {
                        var cloudModel = System.Text.Json.JsonSerializer.Deserialize<CloudTokenModel>(result);
                        //正常返回
                        if (cloudModel != null && !string.IsNullOrEmpty(cloudModel.AccessToken))
                        {
                            AppConfiguration.Instance.UserConfigModel.VideoToken = cloudModel.AccessToken;
                            AppConfiguration.Instance.UserConfigModel.VideoTokenTimestamp = cloudModel.ExpiresIn;
                            AppConfiguration.Instance.UserConfigModel.VideoTokenDateTime = DateTime.Now.ToString();
                            return cloudModel.AccessToken;
                        }
                    }
                }
                // Reached on a failing status, a null body or a reply without an access token.
                AccountManager.SilentLogin(true);
            }
            catch (Exception ex)
            {
                // Failures from Wait surface here (as AggregateException) and are only logged.
                Logs.Log("ClondTokenHelper GetToken start_err" + ex.Message);
            }

            return string.Empty;
        }

        public static string GetRefreshToken()
        {
            try
            {
                Logs.Log("ClondTokenHelper GetRefreshToken start");
                // Clearing all three fields makes the cache read as expired even if GetToken then
                // fails, so the next GetAccessToken requests again instead of reusing the old
                // token.
                AppConfiguration.Instance.UserConfigModel.VideoToken = string.Empty;
                AppConfiguration.Instance.UserConfigModel.VideoTokenTimestamp = 0;
                AppConfiguration.Instance.UserConfigModel.VideoTokenDateTime = string.Empty;
                return GetToken();
            }
            catch (Exception ex)
            {

            }
            return string.Empty;
        }

        public static bool CertificateValidationCallback(
  object sender,
  X509Certificate certificate,
  X509Chain chain,
  SslPolicyErrors sslPolicyErrors)
        {
            // True only when the TLS handshake reported no errors at all.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
