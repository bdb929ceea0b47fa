/*
 * Payload of a device reply: the command name, an action, card content and a safety result,
 * reusing types from the Resp namespace.
 */
using DravoVel.Model.Data.Resp;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 设备类应答：VantageType 为设备命令名，Content 为卡片内容
    /// </summary>
    public class DeviceResp
    {
        [JsonPropertyName("vantageType")]
        public string VantageType { get; set; }

        /// <summary>
        /// Action has no converter attached here, so it binds only from a JSON string.
        /// </summary>
        [JsonPropertyName("action")]
        public string Action { get; set; }

        [JsonPropertyName("content")]
        public ModelContent Content { get; set; }

        [JsonPropertyName("safety")]
        public SafetyResp Safety { get; set; }
    }
}
