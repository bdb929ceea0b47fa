/*
 * Sends card feedback as a JSON POST carrying the account access token in a "token" header. It
 * also uploads a local image file by HTTP PUT to a given URL. Both report success as a bool taken
 * from the HTTP status code. One lazily created instance is shared.
 */
using DravoVel.Model.Entity.FeedBack;
using DravoVel.Framework;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Network;
using Newtonsoft.Json;
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;
using DravoVel.Framework.Configuration;
using System.IO;

namespace DravoVel.Assist.FeedBack
{
    public class FeedBackAPI
    {


        private static FeedBackAPI _instance;
        private static object _lock = new object();

        /// <summary>
        /// Read once, when the instance is created; an empty configured value falls back to the
        /// default address.
        /// </summary>
        public string CardFeedBackUrl = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.CardFeedBackUrl) ? "https://assistant.example/api/enduser/likefeedback/add" : AppConfiguration.Instance.ParamConfig.CardFeedBackUrl;
        public static FeedBackAPI Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // 双重检查确保线程安全
                        if (_instance == null)
                        {
                            _instance = new FeedBackAPI();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Blocks on Wait instead of awaiting, so the call finishes synchronously. Network failures
        /// surface as AggregateException from Wait, while non-2xx statuses return false.
        /// </summary>
        public async Task<bool> SendFeedbackAsync(FeedBackToCardData feedBackData)
        {
            var httpRequest = new HttpRequest(CardFeedBackUrl);
            var feedBackJson = JsonSerializeAssist.SerializeByJsonNet<FeedBackToCardData>(feedBackData);
            HttpClient httpClient1 = new HttpClient();
            httpClient1.DefaultRequestHeaders.Add("token", AccountManager.AccessToken);
            HttpContent httpContent = new StringContent(feedBackJson);
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resp = httpClient1.PostAsync(CardFeedBackUrl, httpContent);
            resp.Wait();
            if (resp.Result.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The file is streamed from disk as the PUT body. A missing file throws from
        /// File.OpenRead, and a non-2xx response returns false.
        /// </summary>
        public async Task<bool> UploadImageToServerAsync(string objectUrl, string imagePath)
        {
                using (var client = new HttpClient())
                {
                    using(var content = new StreamContent(File.OpenRead(imagePath))) 
                    {
                        using (var request = new HttpRequestMessage(HttpMethod.Put, objectUrl))
                        {
                            request.Content = content;
                            var response = await client.SendAsync(request);
                            if (response.IsSuccessStatusCode)
                            {
                                return true;
                            }
                        }
                    }  
                }
           
            return false;
        }
    }
}
