/*
 * Cloud voice configuration reply that extends CloudBaseModel and adds Data, the name of the voice
 * provider.
 */
using DravoVel.Model.Entity.Cloud;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.CloudVoice.CloudVoiceConfig
{
    /// <summary>
    /// 云端语音配置，Data 为语音服务商名称
    /// </summary>
    public class CloudVoiceConfigModel : CloudBaseModel
    {
        [JsonPropertyName("data")]
        public string Data { get; set; }
    }
}
