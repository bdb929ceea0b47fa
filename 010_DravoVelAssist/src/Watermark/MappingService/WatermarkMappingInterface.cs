/*
 * Exchanges an account id for a mapping id through a signed HTTP call. It builds a parameter set
 * of app id, account id, a random nonce, a fixed sid of 2, the sign type and a millisecond
 * timestamp, then signs it with the configured private key. The same fields plus the signature are
 * posted as JSON. It returns data.id, or an empty string on an empty response or a code other than
 * 10000.
 */
using DravoVel.Assist.CloudService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DravoVel.Assist.Watermark.MappingService
{
    public class WatermarkMappingInterface
    {
        public static async Task<string> GetMappingID(ulong evritraId)
        {
            string appId = CommonInfoProd.AppID;
            /*userID， wsId， realm是访问头部签名需要的字段。
              当前阶段签名中无法一定无法添加感谢大家的理解*/
            string userId = string.Empty;
            // A fresh nonce and the current timestamp make each request's signature different.
            string nonce = Guid.NewGuid().ToString();
            int sid = 2;
            string signType = CommonInfoProd.SignType;
            string timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();

            // The signed values are the same ones serialised below; changing one without the other
            // makes the signature cover different data than what is sent.
            string signData = SignatureAlgorithm.Sign(new Dictionary<string, string>
            {
                { "appId", appId },
                { "evritraId", $"{evritraId}" },
                { "nonce", nonce },
                { "sid", $"{sid}" },
                { "sign_type", signType },
                { "timestamp", $"{timestamp}" }
            }, CommonInfoProd.PrivateKey);
            var requestData = new
            {
                appId,
                evritraId,
                nonce,
                sid,
                sign = signData,
                sign_type = signType,
                timestamp
            };
            string jsonData = JsonConvert.SerializeObject(requestData, Formatting.Indented);

            string responseContent = await HttpClientWrapper.Post(CommonInfoProd.SERVER + CommonInfoProd.URL, jsonData);
            if (string.IsNullOrEmpty(responseContent))
            {
                return string.Empty;
            }

            JObject data = JObject.Parse(responseContent);
            // A missing or non-numeric code passes this check and falls through to reading
            // data.id.
            if (int.TryParse(data["code"]?.ToString(), out int code) && code != 10000)
            {
                Console.WriteLine($"POST response error. error code：{code} ");
                return string.Empty;
            }


            string resultJsonString = JsonConvert.SerializeObject(data, Formatting.Indented);
            Console.WriteLine($"\n[+] watermarkidmapping API resulted :\n{resultJsonString}\n");

            // Throws if the response has no data object, and also when data has no id.
            return data["data"]["id"].ToString();
        }
    }
}
