/*
 * Feedback settings read from JSON. Each property is mapped by JsonPropertyName to a camel-case
 * key, and all are nullable, so absent keys stay null.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.FeedBack
{
    public class SettingFeedBackResp
    {

        /// <summary>
        /// The mapped keys equal the property names of FeedBackData, so the two classes share one
        /// set of keys.
        /// </summary>
        [JsonPropertyName("appChannel")]
        public string? AppChannel { get; set; }

        [JsonPropertyName("appSource")]
        public string? AppSource { get; set; }

        [JsonPropertyName("appVersion")]
        public string? AppVersion { get; set; }

        [JsonPropertyName("deviceType")]
        public string? DeviceType { get; set; }

        [JsonPropertyName("mac")]
        public string? Mac { get; set; }

        [JsonPropertyName("osVersion")]
        public string? OsVersion { get; set; }

        [JsonPropertyName("sn")]
        public string? Sn { get; set; }

        [JsonPropertyName("note")]
        public string? Note { get; set; }

        [JsonPropertyName("email")]
        public string? Email { get; set; }

        [JsonPropertyName("phone")]
        public string? Phone { get; set; }

        [JsonPropertyName("qq")]
        public string? Qq { get; set; }

        [JsonPropertyName("weixin")]
        public string? Weixin { get; set; }

        /// <summary>
        /// QuesType is read as a string here, while FeedBackData holds it as int?. Copying between
        /// them needs a parse, which fails on non-numeric text.
        /// </summary>
        [JsonPropertyName("quesType")]
        public string? QuesType { get; set; }

        /// <summary>
        /// Only one attachment path is carried here, against three in FeedBackData.
        /// </summary>
        [JsonPropertyName("attach1Path")]
        public string? Attach1Path { get; set; }
    }

}
