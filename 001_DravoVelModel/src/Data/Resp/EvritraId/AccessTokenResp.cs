/*
 * Replies of the account token and nonce calls. AccessTokenResp wraps the access and refresh
 * tokens with their lifetimes under a code where 0 means success. CsrfResp returns the csrf token
 * as a bare string in Data.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Resp.EvritraId
{
    /// <summary>
    /// 账号 token 接口返回，Code 为 0 表示成功
    /// </summary>
    public class AccessTokenResp
    {
        [JsonPropertyName("code")]
        public int Code { get; set; }

        [JsonPropertyName("data")]
        public AccessTokenData Data { get; set; }
    }

    public class AccessTokenData
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }

        [JsonPropertyName("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Both lifetimes are plain numbers under snake_case JSON names, copied as received.
        /// </summary>
        [JsonPropertyName("expire_in")]
        public long ExpireIn { get; set; }

        [JsonPropertyName("refresh_expire_in")]
        public long RefreshExpireIn { get; set; }
    }

    /// <summary>
    /// nonce 接口返回，Data 为 csrf_token
    /// </summary>
    public class CsrfResp
    {
        [JsonPropertyName("code")]
        public int Code { get; set; }

        [JsonPropertyName("data")]
        public string Data { get; set; }
    }
}
