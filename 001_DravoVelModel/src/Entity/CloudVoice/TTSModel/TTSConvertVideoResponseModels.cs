/*
 * Reply to a text-to-speech video request holding two nullable strings, data and audio, with no
 * decoding done here.
 */
using System.Text.Json.Serialization;
namespace DravoVel.Model.Entity.CloudVoice.TTSModel
{
    /// <summary>
    /// TTS生成视频返回数据
    /// </summary>
    public class TTSConvertVideoResponseModels
    {
        [JsonPropertyName("data")]
        public string? Data { get; set; }

        /// <summary>
        /// 音频(MP3 十六进制字符串)
        /// </summary>
        [JsonPropertyName("audio")]
        public string? Audio { get; set; }
    }
}
