/*
 * Keeps the signed-in account state for the whole process in static members and runs the sign-in
 * flow against remote identity and token services. RefreshAccountAsync takes a login ticket and
 * exchanges it for an access token. It then fetches the account name, id and avatar, persists them
 * in AppConfiguration and publishes Notify_AccountStatus. LogoutAsync and ClearLIDInfo undo that
 * state and remove cached files, while OnRefreshTokenTimerTick renews the access token from the
 * refresh token once its stored deadlines allow. Each token request first obtains a CSRF token
 * from GetCsrfToken and sends it as a header, and EvritraIdAPI holds the endpoint addresses.
 */
using DravoVel.Assist.Enums;
using DravoVel.Assist.Native;
using DravoVel.Assist.Network;
using DravoVel.Communication;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Data.Resp.EvritraId;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Security;
using System.Security.Authentication;
using System.Text.Json;
using System.Threading.Tasks;

namespace DravoVel.Assist.EvritraId
{
    /// <summary>
    /// Account state lives in static members, so every caller shares one copy whether or not it
    /// creates an instance.
    /// </summary>
    public class AccountManager
    {
        /// <summary>
        /// Sent as product_id in the body of every token request.
        /// </summary>
        private const string PRODUCT_ID = "YOUR_PRODUCT_ID";
        /// <summary>
        /// Set once in the static constructor from ParamConfig.CLIENT_KEY, or from the built-in
        /// value when that setting is null or empty; sent as client_key with each token request.
        /// </summary>
        private static string CLIENT_KEY;
        /// <summary>
        /// Access-token deadline: once DateTime.Now passes it, OnRefreshTokenTimerTick asks for a
        /// new access token; later set 1800 seconds ahead of the server's stated expiry.
        /// </summary>
        private static DateTime _tokenExpireDate;
        /// <summary>
        /// Refresh-token deadline: once DateTime.Now passes it, OnRefreshTokenTimerTick does
        /// nothing; later set 36000 seconds ahead of the refresh token's stated expiry.
        /// </summary>
        private static DateTime _refreshExpireDate;
        private System.Timers.Timer _tokenExpireTimer;


        public AccountManager()
        {
        }

        /// <summary>
        /// Runs before first use of the class and restores the last session's id, name, avatar path
        /// and login flag from AppConfiguration, so IsLogin can be true before any request; Token
        /// is not restored and stays null until RefreshAccountAsync sets it.
        /// </summary>
        static AccountManager()
        {
            CLIENT_KEY = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.CLIENT_KEY)
                ? "YOUR_CLIENT_KEY"
                : AppConfiguration.Instance.ParamConfig.CLIENT_KEY;

            // Both deadlines start at construction time, and only OnRefreshTokenTimerTick moves
            // them forward.
            _tokenExpireDate = DateTime.Now;
            _refreshExpireDate = DateTime.Now;
            LID = AppConfiguration.Instance.EvritraIDUserID;
            UserName = AppConfiguration.Instance.EvritraIDUserName;
            HeadImage = AppConfiguration.Instance.EvritraIDImage;
            IsLogin = AppConfiguration.Instance.IsLogin;
            AccessToken = AccessToken;
        }

        /// <summary>
        /// Set true by RefreshAccountAsync and false by ClearLIDInfo; RefreshAccountAsync and
        /// LogoutAsync copy the new value to AppConfiguration.IsLogin.
        /// </summary>
        public static bool IsLogin { get; private set; }

        public static string LID { get; private set; }

        /// <summary>
        /// Login ticket passed to RefreshAccountAsync; used as the ticket in the token exchange,
        /// appended to the login-status URL and posted as lpsust for the profile lookup.
        /// </summary>
        public static string Token { get; private set; }

        public static string Phone { get; private set; }

        public static string UserName { get; private set; }

        public static string NickName { get; private set; }

        public static string HeadImage { get; private set; }

        /// <summary>
        /// Set by GetAccessTokenLid and GetAccessTokenRefresh, then overwritten with their return
        /// value, which may be null, by PublicAccessTokenLid and OnRefreshTokenTimerTick.
        /// </summary>
        public static string AccessToken { get; private set; }

        /// <summary>
        /// Access token lifetime in seconds from the last token reply; OnRefreshTokenTimerTick
        /// turns it into a deadline and then resets it to 0.
        /// </summary>
        public static int ExpireIn { get; private set; }

        /// <summary>
        /// Refresh token from the last token reply, which OnRefreshTokenTimerTick sends to get a
        /// new access token.
        /// </summary>
        public static string RefreshAccessToken { get; private set; }

        /// <summary>
        /// Refresh token lifetime in seconds, consumed and zeroed the same way as ExpireIn.
        /// </summary>
        public static int RefreshExpireIn { get; private set; }

        /// <summary>
        /// 刷新用户信息
        /// </summary>
        public static async Task<bool> RefreshAccountAsync(string token)
        {
            // Returns true for any non-blank token, even when the token exchange or profile lookup
            // fails. Only the avatar step sits in a try block, so an exception escaping the other
            // two calls propagates before anything is persisted or published.
            Logs.Log("AccountManager RefreshAccountAsync Start");

            if (string.IsNullOrWhiteSpace(token))
            {
                Logs.Log("AccountManager RefreshAccountAsync Token is null");
                return false;
            }

            // Token must be set before the calls below, because the token exchange, the status
            // lookup and the avatar request all read it.
            Token = token;
            IsLogin = true;
            AppConfiguration.Instance.IsLogin = IsLogin;

            // The token exchange and the profile lookup run in sequence, and their bool results
            // are not checked.
            await PublicAccessTokenLid();

            await RefreshUserInfoAsync();

            try
            {
                await RefreshHeadImageAsync();
            }
            catch (Exception ex)
            {
                Logs.Log("AccountManager RefreshHeadImageAsync Error" + ex.Message);
            }

            // Writes the current values back to AppConfiguration; when a step failed, these are
            // the values restored by the static constructor or left from an earlier refresh.
            AppConfiguration.Instance.EvritraIDUserID = LID;
            AppConfiguration.Instance.EvritraIDUserName = UserName;
            AppConfiguration.Instance.EvritraIDImage = HeadImage;

            // Subscribers always receive true here, since IsLogin was set above.
            EventAggregator.Instance.Publish<bool>("Notify_AccountStatus", IsLogin);

            Logs.Log("AccountManager RefreshAccountAsync End");
            return true;
        }

        public static async Task<bool> LogoutAsync()
        {
            // Asks the server to end the session with a GET; an error or an empty body returns
            // false and leaves the local login state untouched.
            Logs.Log("AccountManager Logout");
            var httpRequest = new HttpRequest(EvritraIdAPI.LogoutURL);
            var rtnStr = await httpRequest.GetRequestAsync();
            if (rtnStr.HasError || string.IsNullOrEmpty(rtnStr.Result))
            {
                Logs.Log("AccountManager Logout Failed");
                return false;
            }

            // Local state is wiped only after the server call succeeds, and the now-false IsLogin
            // is then persisted and published.
            ClearLIDInfo();
            AppConfiguration.Instance.IsLogin = IsLogin;
           
            EventAggregator.Instance.Publish<bool>("Notify_AccountStatus", IsLogin);
            return true;
        }

        public static void SilentLogin(bool isForce = false)
        {
            // Publishes the payload-less Notify_SlientLogin event only when not logged in or when
            // isForce is true; the sign-in itself is left to whatever handles that event.
            if (!isForce && IsLogin)
            {
                Logs.Log($"AccountManager SilentLogin IsLogin {IsLogin} is force {isForce}");
                return;
            }

            Logs.Log("AccountManager SilentLogin");
            EventAggregator.Instance.Publish("Notify_SlientLogin");
        }

        /// <summary>
        /// Exchanges a login ticket for an access token. It fetches one CSRF token, then posts the
        /// ticket, realm, product id, client key and device details. On success it stores
        /// AccessToken, RefreshAccessToken and both lifetimes and returns the token; otherwise it
        /// returns null.
        /// </summary>
        public static async Task<string> GetAccessTokenLid(string realm, string ticketid, int expireTime, int errcode)
        {
            Logs.Log("HttpRequestAgent GetAccessTokenLid Start");
            // A null or empty ticket returns null before any request is made.
            if (string.IsNullOrEmpty(ticketid))
            {
                errcode = -1;
                return null;
            }

            //get csrf_token first so that get access token successfully!!!

            int callbackCount = 0;
            // The CSRF token is fetched once and reused for every retry below; failing to get it
            // returns null without posting.
            var csrf = await GetCsrfToken(errcode);
            Logs.Log("HttpRequestAgent GetAccessTokenLid csrf received");

            if (errcode != 0 || string.IsNullOrEmpty(csrf))
            {
                return null;
            }

            try
            {
                // callbackCount runs from 0 through 3, so at most four posts are made, each failed
                // one followed by a one-second wait: four failures take about four seconds plus
                // request time.
                while (callbackCount <= 3)
                {
                    errcode = -1;

                    // The JSON body is assembled as text: realm and ticket come from the arguments
                    // and the device fields from NativeWrapper.
                    string strRequest = $"{{\"product_id\" : \"{PRODUCT_ID}\",\"client_key\": \"{CLIENT_KEY}\",";
                    strRequest+=$"\"device_info\":{{\"vendor\":\"{"Evritra"}\",\"mac\":\"{NativeWrapper.MacAddress}\",\"sn\":\"{NativeWrapper.DeviceSN}\",\"hw_model\":\"{NativeWrapper.ModelName}\",\"client_sw_ver\":\"{AppConfiguration.Instance.HubVersion}\",\"device_id\":\"{NativeWrapper.DeviceUUID}\",\"client_channel\":\"mta\"}},";
                    strRequest+=$"\"evritra_id_info\":{{\"ticket\":\"{ticketid}\",\"realm\":\"{realm}\"}} }}";

                    // A new handler and client are built on every pass; the handler's callback
                    // accepts a server certificate only when there were no SSL policy errors.
                    HttpClientHandler clientHandler = new HttpClientHandler();
                    clientHandler.ServerCertificateCustomValidationCallback = CertificateValidationCallback;
                    var client = new HttpClient(clientHandler);

                    client.DefaultRequestHeaders.Add("csrf_token", csrf);
                    client.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                    HttpContent httpContent = new StringContent(strRequest);
                    httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                    var response = await client.PostAsync(EvritraIdAPI.UrlAuthority, httpContent);
                    // A non-2xx status skips parsing and goes straight to the wait and the next
                    // pass.
                    if (response.IsSuccessStatusCode)
                    {
                        var re = response.Content.ReadAsStringAsync();
                        re.Wait();
                        var result = re.Result;
                        Logs.Log("HttpRequestAgent GetAccessTokenLid return");
                        if (result != null)
                        {
                            AccessTokenResp data = JsonSerializeAssist.DeserializeByJsonNet<AccessTokenResp>(result);
                            if (data != null)
                            {
                                // Code 0 with a data block counts as success; any other code leads
                                // to another pass.
                                errcode = data.Code;
                                if (errcode == 0 && data.Data != null)
                                {
                                    AccessToken = data.Data.AccessToken;
                                    RefreshAccessToken = data.Data.RefreshToken;
                                    // A lifetime value that Convert.ToInt32 cannot convert throws,
                                    // and the catch below then ends all retries.
                                    ExpireIn = Convert.ToInt32(data.Data.ExpireIn);
                                    RefreshExpireIn = Convert.ToInt32(data.Data.RefreshExpireIn);
                                    Logs.Log("HttpRequestAgent GetAccessTokenLid AccessToken received");
                                    return AccessToken;
                                }
                            }
                        }

                        // A 2xx reply with an error code or no data waits and counts toward the
                        // limit like any other failed pass.
                    }

                    await Task.Delay(1000);

                    callbackCount++;
                }


                Logs.Log("HttpRequestAgent GetAccessTokenLidCan't get access token");
            }
            catch (Exception e)
            {
                // Any exception leaves the loop at once with no further retries, and the method
                // returns null.
                Logs.Log("HttpRequestAgent GetAccessTokenLid Error" + e.Message);
                if (e.InnerException?.InnerException?.InnerException is AuthenticationException)
                {
                    errcode = 60;
                }
            }

            return null;
        }

        /// <summary>
        /// async void, so callers cannot await it or observe its exceptions. It does nothing once
        /// the refresh deadline has passed, and it requests a new access token only after the
        /// access deadline has passed.
        /// </summary>
        public static async void OnRefreshTokenTimerTick()
        {
            Logs.Log("HttpRequestAgent OnRefreshTokenTimerTick Start");
            if (DateTime.Now > _refreshExpireDate)
            {
                Logs.Log("HttpRequestAgent OnRefreshTokenTimerTick Refresh token expired");
                return;
            }

            if (DateTime.Now > _tokenExpireDate)
            {
                Logs.Log("HttpRequestAgent OnRefreshTokenTimerTick Access token expired");
                var expireTime = 0;
                var errcode = 0;

                // A failed refresh leaves AccessToken null, since the result is assigned directly.
                AccessToken = await GetAccessTokenRefresh(RefreshAccessToken, errcode, expireTime);
                if (!string.IsNullOrEmpty(AccessToken))
                {
                    // Deadlines move only when the reply supplied positive lifetimes; resetting
                    // both to 0 means a later tick cannot reapply the same values.
                    if (ExpireIn > 0 && RefreshExpireIn > 0)
                    {
                        // Renewal is scheduled 1800 s early: with ExpireIn 7200 the next refresh
                        // is due in 5400 s. An ExpireIn under 1800 puts the deadline in the past,
                        // so the next tick refreshes again.
                        _tokenExpireDate = DateTime.Now + TimeSpan.FromSeconds(ExpireIn - 1800);
                        // With RefreshExpireIn 2592000 the deadline is 2556000 s away; a lifetime
                        // under 36000 puts it in the past, so later ticks return at once.
                        _refreshExpireDate = DateTime.Now + TimeSpan.FromSeconds(RefreshExpireIn - 36000);
                        ExpireIn = 0;
                        RefreshExpireIn = 0;
                    }
                }
                else
                {
                    Logs.Log("HttpRequestAgent OnRefreshTokenTimerTick Refresh the acccess token failed");
                }
            }
        }

        /// <summary>
        /// Trades a refresh token for a new access token with one CSRF fetch and a single post,
        /// with no retries. It stores the reply's tokens and lifetimes as GetAccessTokenLid does
        /// and returns null on any failure.
        /// </summary>
        private static async Task<string> GetAccessTokenRefresh(string refreshToken, int expireTime, int errcode)
        {
            Logs.Log("HttpRequestAgent GetAccessTokenRefresh Start");
            var csrf = await GetCsrfToken(errcode);

            if (errcode != 0 || string.IsNullOrEmpty(csrf))
            {
                return null;
            }

            try
            {
                errcode = -1;
                string strRequest = $"{{\"product_id\" : \"{PRODUCT_ID}\",\"client_key\": \"{CLIENT_KEY}\", \"refresh_token\": \"{refreshToken}\" }}";

                // Unlike GetAccessTokenLid, this client uses the default handler without the
                // custom certificate callback.
                var client = new HttpClient();
                client.DefaultRequestHeaders.Add("csrf_token", csrf);
                client.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                HttpContent httpContent = new StringContent(strRequest);
                httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                var response = await client.PostAsync(EvritraIdAPI.UrlAuthorityRefresh, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    Logs.Log("HttpRequestAgent GetAccessTokenRefresh return");
                    if (result != null)
                    {
                        AccessTokenResp data = JsonSerializeAssist.DeserializeByJsonNet<AccessTokenResp>(result);
                        if (data != null)
                        {
                            errcode = data.Code;
                            if (errcode == 0 && data.Data != null)
                            {
                                AccessToken = data.Data.AccessToken;
                                RefreshAccessToken = data.Data.RefreshToken;
                                ExpireIn = Convert.ToInt32(data.Data.ExpireIn);
                                RefreshExpireIn = Convert.ToInt32(data.Data.RefreshExpireIn);
                                Logs.Log("HttpRequestAgent GetAccessTokenLid AccessToken received");
                                return AccessToken;
                            }
                        }
                    }
                }

                Logs.Log("HttpRequestAgent GetAccessTokenLidCan't get access token");
            }
            catch (Exception e)
            {
                Logs.Log("HttpRequestAgent GetAccessTokenLid Error" + e.Message);
                if (e.InnerException?.InnerException?.InnerException is AuthenticationException)
                {
                    errcode = 60;
                }
            }

            return null;
        }

        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors is None, so a name mismatch, an
        /// unavailable certificate or a chain error rejects the connection.
        /// </summary>
        public static bool CertificateValidationCallback(
             object sender, System.Security.Cryptography.X509Certificates.X509Certificate? certificate,
             System.Security.Cryptography.X509Certificates.X509Chain? chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Resets the in-memory account fields and ForceLoginTime, then deletes cached web view
        /// data and the avatar file. RefreshAccessToken, both lifetimes and the id, name and image
        /// stored in AppConfiguration are not touched here.
        /// </summary>
        public static void ClearLIDInfo()
        {
            AppConfiguration.Instance.ForceLoginTime = string.Empty;
            Token = null;
            LID = null;
            Phone = null;
            UserName = null;
            NickName = null;
            HeadImage = null;
            IsLogin = false;
            AccessToken = null;
            DeleteAccountInfo();
        }

        /// <summary>
        /// Pulls the account id and user name out of the reply text with SubString; a non-success
        /// status or an empty body returns false. A missing tag yields an empty string, which is
        /// still stored and persisted.
        /// </summary>
        private static async Task<bool> RefreshUserInfoAsync()
        {
            var httpRequest = new HttpRequest(EvritraIdAPI.GetLoginStatusUrl + Token);
            var rtnStr = await httpRequest.GetRequestAsync();
            if (rtnStr.StatusCode == HttpStatusCode.Success)
            {
                string source = rtnStr.Result;
                if (!string.IsNullOrEmpty(source))
                {
                    Logs.Log("AccountManager RefreshUserName Success");
                    UserName = SubString(source, "<Username>", "</Username>");
                    LID = SubString(source, "<AccountID>", "</AccountID>");

                    AppConfiguration.Instance.EvritraIDUserName = UserName;
                    AppConfiguration.Instance.EvritraIDUserID = LID;

                    return true;
                }
            }

            return false;

        }


        /// <summary>
        /// Posts a form with the login ticket, realm, requested items and device UUID, then parses
        /// the JSON reply with System.Text.Json. NickName is updated whenever a reply parses, and
        /// the avatar is replaced only when the reply carries a URL.
        /// </summary>
        private static async Task<bool> RefreshHeadImageAsync()
        {
            var httpRequest = new HttpRequest(EvritraIdAPI.UkiInfoUrl);
            httpRequest.HttpWebRequest.ContentType = "application/x-www-form-urlencoded";

            System.Text.StringBuilder strParam = new System.Text.StringBuilder();
            strParam.Append($"lpsust={Token}");
            strParam.Append("&realm=solutions.example");
            strParam.Append("&items=username;nickname;url;email;");
            strParam.Append("&deviceidtype=muuid");
            strParam.Append($"&deviceid={NativeWrapper.DeviceUUID}");

            var rtnStr = await httpRequest.PostSrtingRequestAsync(strParam.ToString(), true);

            if (rtnStr.StatusCode == HttpStatusCode.Success)
            {
                string strInfo = rtnStr.Result;
                if (strInfo != null)
                {
                    EvritraIdHeadImage headImage = JsonSerializer.Deserialize<EvritraIdHeadImage>(strInfo);
                    if (headImage != null)
                    {
                        NickName = headImage.Info?.NickName;
                        if (!string.IsNullOrEmpty(headImage?.Info?.Url))
                        {
                            Logs.Log("EvritraIDVM GetHeadImageAsync Success");

                            var avatarPath = Path.Combine(AppConfiguration.Instance.BasePath, "avatar.png");
                            // The old avatar is deleted before the download, so a failed download
                            // leaves no avatar file while HeadImage keeps its previous path.
                            if (File.Exists(avatarPath))
                            {
                                File.Delete(avatarPath);
                            }

                            await SaveAvatarAsync(headImage.Info?.Url.ToString(), avatarPath);
                            HeadImage = avatarPath;
                            AppConfiguration.Instance.EvritraIDImage = avatarPath;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Downloads the image bytes and re-encodes them as PNG through System.Drawing, so any
        /// format it can decode is accepted; the memory stream stays open until after Save because
        /// Image.FromStream needs its stream for the image's lifetime.
        /// </summary>
        private static async Task SaveAvatarAsync(string jpegUrl, string pngFilePath)
        {
            using (var httpClient = new HttpClient())
            {
                using (var memoryStream = new MemoryStream(await httpClient.GetByteArrayAsync(jpegUrl)))
                {
                    using (System.Drawing.Image localImage = System.Drawing.Image.FromStream(memoryStream))
                    {
                        localImage.Save(pngFilePath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text between the first startStr and the next endStr after it, or empty when
        /// either is missing. Example: source
        /// &lt;r&gt;&lt;Username&gt;abc&lt;/Username&gt;&lt;/r&gt; gives start 3, moved past the
        /// 10-character tag to 13, end 16, length 3, so abc. A start tag at index 0 also returns
        /// empty, since the check is start &lt;= 0.
        /// </summary>
        private static string SubString(string source, string startStr, string endStr)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            int start = source.IndexOf(startStr);
            if (start <= 0)
            {
                return string.Empty;
            }

            start = start + startStr.Length;
            int end = source.IndexOf(endStr, start);
            if (end <= 0)
            {
                return string.Empty;
            }

            int length = end - start;
            return source.Substring(start, length);
        }

        /// <summary>
        /// Fetches a CSRF token with a GET and returns its Data string when the reply's code is 0;
        /// a non-2xx status, an unparsable reply or an exception gives null.
        /// </summary>
        private static async Task<string> GetCsrfToken(int errcode)
        {
            try
            {
                errcode = -1;
                var client = new HttpClient()
                {
                    DefaultRequestHeaders = {
                        { "Accept", "application/json;charset=UTF-8" },
                    }
                };
                HttpResponseMessage response = await client.GetAsync(EvritraIdAPI.UrlCsf);
                if (response.IsSuccessStatusCode)
                {
                    var re = response.Content.ReadAsStringAsync();
                    re.Wait();
                    var result = re.Result;
                    if (result != null)
                    {
                        CsrfResp? data = JsonSerializeAssist.DeserializeByJsonNet<CsrfResp>(result);

                        if (data != null)
                        {
                            errcode = data.Code;
                            if (errcode == 0 && data.Data != null)
                            {
                                Logs.Log("HttpRequestAgent GetCsrfToken return");
                                return data.Data;
                            }
                        }
                    }
                }

                Logs.Log("HttpRequestAgent GetCsrfToken Failed");
            }
            catch (Exception ex)
            {
                if (ex.InnerException?.InnerException?.InnerException is AuthenticationException)
                {
                    errcode = 60;
                }
                Logs.Log("HttpRequestAgent GetCsrfToken" + ex.Message);
            }
            return null;
        }

       
        /// <summary>
        /// Removes the EBWebview folder recursively and avatar.png under BasePath; the first
        /// failure is logged and skips any deletion after it.
        /// </summary>
        private static void DeleteAccountInfo()
        {
            Logs.Log("AccountManager DeleteAccountInfo");
            try
            {
                var webPath = Path.Combine(AppConfiguration.Instance.BasePath, "EBWebview");
                if (Directory.Exists(webPath))
                {
                    Logs.Log("AccountManager Logout Delete EBWebview");
                    Directory.Delete(webPath, true);
                }

                var avatarPath = Path.Combine(AppConfiguration.Instance.BasePath, "avatar.png");
                if (File.Exists(avatarPath))
                {
                    File.Delete(avatarPath);
                }
            }
            catch (Exception ex)
            {
                Logs.Log("AccountManager DeleteAccountInfo" + ex.Message);
            }
        }

        /// <summary>
        /// Uses Token as the ticket with a fixed realm and stores the result in AccessToken, so a
        /// failure sets it to null; returns whether a token came back.
        /// </summary>
        public static async Task<bool> PublicAccessTokenLid()
        {
            Logs.Log("AccountManager PublicAccessTokenLid Start");
            var expireTime = 0;
            var errcode = 0;

            AccessToken = await GetAccessTokenLid("solutions.example", Token, expireTime, errcode);

            if (!string.IsNullOrEmpty(AccessToken))
            {
                Logs.Log("AccountManager PublicAccessTokenLid AccessToken received");
                return true;
            }
           
            Logs.Log("AccountManager PublicAccessTokenLid AccessToken is Null");
            return false;
        }
    }

    /// <summary>
    /// The constant addresses are fixed, while UrlCsf, UrlAuthority and UrlAuthorityRefresh are
    /// read from ParamConfig once at type initialization, falling back to the built-in addresses
    /// when a setting is null or empty.
    /// </summary>
    public class EvritraIdAPI
    {
        public const string LoginUrl = "https://id-gateway.example/cnwebauthnv3/gateway?lenovoid.action=uilogin&lenovoid.realm=solutions.example&lenovoid.cb=https://app.example/&lenovoid.lang=zh-CN&lenovoid.hideregemail=0&lenovoid.hideqrlogin=0&lenovoid.hidemaillogin=0&lenovoid.authnseq=0&lenovoid.hidewechat=0&lenovoid.hideqq=0&lenovoid.hidesina=0";

        public const string LogoutURL = "https://id-gateway.example/cnwebauthnv3/gateway?lenovoid.action=uilogout&lenovoid.realm=solutions.example";

        /// <summary>
        /// Ends with the lpsust= parameter, so RefreshUserInfoAsync appends Token directly.
        /// </summary>
        public const string GetLoginStatusUrl = "https://id-gateway.example/interserver/authen/1.2/getaccountid?realm=solutions.example&lpsust=";

        public const string UkiInfoUrl = "https://id-gateway.example/uki/1.0/getukiuserinfohtml?";

        public static string UrlCsf = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.UrlCsf)
            ? "https://auth-api.example/auth/v2/nonce"
            : AppConfiguration.Instance.ParamConfig.UrlCsf;

        public static string UrlAuthority = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.UrlAuthority)
            ? "https://auth-api.example/auth/v2/token"
            : AppConfiguration.Instance.ParamConfig.UrlAuthority;

        public static string UrlAuthorityRefresh = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.UrlRefreshAuthority)
            ? "https://auth-api.example/auth/v2/refresh"
            : AppConfiguration.Instance.ParamConfig.UrlRefreshAuthority;
    }
}
