/*
 * Update state in one object: Data describes the available package, while Progress, Status and
 * Download track a running download. UpdateDetailResp carries version, size, names, level and an
 * update flag.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 升级状态：检查结果、进度、状态与下载量
    /// </summary>
    public class UpdateResp
    {
        [JsonPropertyName("data")]
        public UpdateDetailResp Data { get; set; }

        [JsonPropertyName("progress")]
        public int Progress { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("download")]
        public UpdateDownloadResp Download { get; set; }
    }

    public class UpdateDetailResp
    {
        [JsonPropertyName("newVersion")]
        public string NewVersion { get; set; }

        /// <summary>
        /// The JSON key is spelled fileLenth and must match it to bind. The size is a float whose
        /// unit arrives separately in Unit.
        /// </summary>
        [JsonPropertyName("fileLenth")]
        public float FileLenth { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("object2name")]
        public string Object2name { get; set; }

        [JsonPropertyName("unit")]
        public string Unit { get; set; }

        [JsonPropertyName("level")]
        public int Level { get; set; }

        [JsonPropertyName("update")]
        public bool Update { get; set; }
    }
}
