using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.Cloud
{
    /// <summary>
    /// 云端知识库(保修)
    /// </summary>
    public class MaintenanceCloudModel : CloudBaseModel
    {
        /// <summary>
        /// 保修信息集合
        /// </summary>
        [JsonPropertyName("data")]
        public MaintenanceDataCloudModel Data { get; set; }
    }
}
