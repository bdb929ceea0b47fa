/*
 * A key and value pair, both strings, used to read or write one service configuration item.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 服务配置项的读写：key 与 value
    /// </summary>
    public class GetConfig
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("value")]
        public string Value { get; set; }
    }
}
