/*
 * Text-to-speech request: the text and voice id, app and merchant ids, and a timestamp with a
 * signature and its signing type.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.CloudVoice.TTSModel
{
    /// <summary>
    /// 文字转语音请求
    /// </summary>
    public class TTSConvertVideoModel
    {
        [JsonPropertyName("appId")]
        public string AppId { get; set; }

        [JsonPropertyName("merchantId")]
        public string MerchantId { get; set; }

        [JsonPropertyName("text")]
        public string Text { get; set; }

        /// <summary>
        /// Timestamp is a string, so its format is decided by whoever fills it, not by this type.
        /// </summary>
        [JsonPropertyName("timestamp")]
        public string Timestamp { get; set; }

        [JsonPropertyName("sign")]
        public string Sign { get; set; }

        [JsonPropertyName("sign_type")]
        public string SignType { get; set; }

        [JsonPropertyName("voiceId")]
        public string VoiceId { get; set; }
    }
}
