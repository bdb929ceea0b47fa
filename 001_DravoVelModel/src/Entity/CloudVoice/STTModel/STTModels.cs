/*
 * Speech-to-text shapes: the request sends base64 audio with its encoding and format. Two replies
 * return recognized text, one under text and the other under rawText.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.CloudVoice.STTModel
{
    /// <summary>
    /// 语音转文字请求
    /// </summary>
    public class STTConvertTextModel
    {
        /// <summary>
        /// base64 音频
        /// </summary>
        [JsonPropertyName("audio")]
        public string Audio { get; set; }

        /// <summary>
        /// Encoding and Format are free strings rather than enums, so any value passes through
        /// unchecked.
        /// </summary>
        [JsonPropertyName("encoding")]
        public string Encoding { get; set; }

        [JsonPropertyName("format")]
        public string Format { get; set; }
    }

    /// <summary>
    /// 语音转文字返回
    /// </summary>
    public class STTConvertTextResponseModel
    {
        [JsonPropertyName("text")]
        public string Text { get; set; }
    }

    /// <summary>
    /// 云端语音识别返回
    /// </summary>
    public class VideoEvritraResponseModel
    {
        [JsonPropertyName("rawText")]
        public string RawText { get; set; }
    }
}
