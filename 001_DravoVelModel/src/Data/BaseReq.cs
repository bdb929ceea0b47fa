/*
 * Shared identity fields that ChatReq and DeviceReq inherit, so their request bodies also carry
 * these four nullable keys.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// Token is sent as lidToken and AccessToken as dravovelToken, so the JSON names set the wire
    /// format, not the property names.
    /// </summary>
    public class BaseReq
    {
        /// <summary>
        /// evritraID
        /// </summary>
        [JsonPropertyName("lid")]
        public string? Lid { get; set; }

        /// <summary>
        /// evritraID登录的Token
        /// </summary>
        [JsonPropertyName("lidToken")]
        public string? Token { get; set; }

        /// <summary>
        /// ainow登录的Token
        /// </summary>
        [JsonPropertyName("dravovelToken")]
        public string? AccessToken { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        [JsonPropertyName("realm")]
        public string? Realm { get; set; }
    }
}
