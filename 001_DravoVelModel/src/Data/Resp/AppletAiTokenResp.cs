/*
 * Reply of the applet AiToken call: a code, a message and typed data, where code 10000 marks
 * success. DataConent holds the token and its lifetime.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Resp
{
    /// <summary>
    /// 小程序 AiToken 接口返回
    /// </summary>
    public class AppletAiTokenResp<T>
    {
        /// <summary>
        /// 10000 表示成功
        /// </summary>
        [JsonPropertyName("code")]
        public int Code { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }

        [JsonPropertyName("data")]
        public T Data { get; set; }
    }

    /// <summary>
    /// CurrentSecond is set by the app rather than read from a reply. Because both values are in
    /// seconds, the token ends at CurrentSecond plus ExpiresIn.
    /// </summary>
    public class DataConent
    {
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// 有效时长(秒)
        /// </summary>
        [JsonPropertyName("expiresIn")]
        public long ExpiresIn { get; set; }

        /// <summary>
        /// 本地获取时间(秒，自己生成)
        /// </summary>
        public long CurrentSecond { get; set; }
    }
}
