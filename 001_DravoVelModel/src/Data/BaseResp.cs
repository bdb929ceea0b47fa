/*
 * Envelope for service replies: BaseResp<T> carries the per-reply fields and the typed payload in
 * Data, with an optional device suggestion nested inside. ErrorCode names only the success value.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 服务返回的通用信封：Data 为业务数据，其余为本次应答的公共字段
    /// </summary>
    public class BaseResp<T>
    {
        [JsonPropertyName("errorCode")]
        public ErrorCode ErrorCode { get; set; }

        /// <summary>
        /// 对应请求的 Lid
        /// </summary>
        [JsonPropertyName("lid")]
        public string Lid { get; set; }

        /// <summary>
        /// 流式应答是否结束
        /// </summary>
        [JsonPropertyName("done")]
        public bool Done { get; set; }

        /// <summary>
        /// The type field is mapped to ChatIntention through IntentionConverter instead of the
        /// default enum binding.
        /// </summary>
        [JsonPropertyName("type")]
        [JsonConverter(typeof(IntentionConverter))]
        public ChatIntention Intention { get; set; }

        [JsonPropertyName("cloud")]
        public bool IsUseCloud { get; set; }

        [JsonPropertyName("language")]
        public string DeviceLanguage { get; set; }

        [JsonPropertyName("deviceSuggestion")]
        public DeviceSuggestionResp DeviceSuggestion { get; set; }

        /// <summary>
        /// Data is deserialized as T, so one envelope serves every payload type, such as
        /// BaseResp&lt;DeviceResp&gt;.
        /// </summary>
        [JsonPropertyName("data")]
        public T Data { get; set; }
    }

    /// <summary>
    /// 设备建议：Text 为展示文案，DeviceCommand 为点击后下发的设备命令
    /// </summary>
    public class DeviceSuggestionResp
    {
        [JsonPropertyName("text")]
        public string Text { get; set; }

        [JsonPropertyName("deviceCommand")]
        public string DeviceCommand { get; set; }
    }

    /// <summary>
    /// 服务应答错误码，0 为成功
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Only success is named; any other integer read from a reply is still accepted as an
        /// unnamed enum value.
        /// </summary>
        Success = 0
    }
}
