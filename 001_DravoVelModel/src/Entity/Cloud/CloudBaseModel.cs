using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.Cloud
{
    /// <summary>
    /// aiNow云端知识库,子模型基类
    /// </summary>
    public class CloudBaseModel
    {
        /// <summary>
        /// 接口是否调用成功(false=知识库接口请求失败)
        /// </summary>
        [JsonPropertyName("success")]
        public bool Success { get; set; }
    }
}
