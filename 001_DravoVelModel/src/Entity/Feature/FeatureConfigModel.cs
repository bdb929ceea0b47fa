/*
 * Cloud feature-switch reply: a success flag and a list of FeatureModel, plus IsEffect, which the
 * app sets itself.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.Feature
{
    /// <summary>
    /// 云端功能开关配置：按机型给出的 FeatureModel 列表
    /// </summary>
    public class FeatureConfigModel
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }

        [JsonPropertyName("data")]
        public List<FeatureModel> Data { get; set; }

        /// <summary>
        /// 是否有机型配置生效(自己生成)
        /// </summary>
        public bool IsEffect { get; set; }
    }
}
