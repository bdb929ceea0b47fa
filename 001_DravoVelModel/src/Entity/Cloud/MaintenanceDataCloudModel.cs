/*
 * Access settings for the cloud warranty knowledge base: client credentials plus an enable flag
 * kept as a string, where "1" means on.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.Cloud
{
    /// <summary>
    /// 云端知识库(保修)接入信息
    /// </summary>
    public class MaintenanceDataCloudModel
    {
        [JsonPropertyName("clientId")]
        public string ClientId { get; set; }

        [JsonPropertyName("clientSecret")]
        public string ClientSecret { get; set; }

        /// <summary>
        /// "1" 为开启
        /// </summary>
        [JsonPropertyName("enable")]
        public string Enable { get; set; }
    }
}
