/*
 * Cloud voice token read from snake_case fields. ExpiresIn gives its lifetime in seconds, and no
 * fetch time is stored alongside it.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.CloudVoice.CloudTokenModel
{
    /// <summary>
    /// 云端语音 token
    /// </summary>
    public class CloudTokenModel
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// 有效时长(秒)
        /// </summary>
        [JsonPropertyName("expires_in")]
        public long ExpiresIn { get; set; }
    }
}
