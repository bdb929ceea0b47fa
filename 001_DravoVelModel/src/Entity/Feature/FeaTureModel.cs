/*
 * Describes a backend feature rule for one machine: its name, a containment flag, ShowPE
 * categories to remove and intention types to remove. These four are read from JSON under the
 * attribute names. IsEffect has no JSON name attribute.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.Feature
{
    /// <summary>
    /// 后台返回的类
    /// </summary>
    public class FeatureModel
    {
        /// <summary>
        /// 手机型号
        /// </summary>
        [JsonPropertyName("machineName")]
        public string MachineName { get; set; }

        /// <summary>
        /// 是否包含
        /// </summary>
        [JsonPropertyName("contain")]
        public bool IsContain { get; set; }

        /// <summary>
        /// ShowPE移除的category
        /// </summary>
        [JsonPropertyName("peRemoveModelList")]
        public List<PERemoveModel> PERemoveModelList { get; set; }

        /// <summary>
        /// 移除的plugin第一类型的名称
        /// </summary>
        [JsonPropertyName("intentionRemoveTypeList")]
        public List<DravoVel.Model.Enums.IntentionRemoveType> IntentionRemoveTypeList { get; set; }

        /// <summary>
        /// Both lists start empty, because System.Text.Json assigns only the keys that are present.
        /// A payload that omits either key therefore leaves an empty list, not null. An explicit
        /// null in the payload still overwrites it.
        /// </summary>
        public FeatureModel() 
        {
            PERemoveModelList = new List<PERemoveModel>();
            IntentionRemoveTypeList = new List<DravoVel.Model.Enums.IntentionRemoveType>();
        }

        /// <summary>
        /// 是否有效(自己生成)
        /// </summary>
        public bool IsEffect { get; set; }
    }

    /// <summary>
    /// One removal rule: a first-level SumType and the second-level names under it in
    /// LittleTypeList.
    /// </summary>
    public class PERemoveModel
    {
        /// <summary>
        /// 一级类
        /// </summary>
        [JsonPropertyName("sumType")]
        public string SumType { get; set; } 

        /// <summary>
        /// 二级类 多个的时候,分割
        /// </summary>
        [JsonPropertyName("littleTypeList")]
        public List<string> LittleTypeList { get; set; }

        /// <summary>
        /// LittleTypeList starts empty, so an omitted key never leaves it null.
        /// </summary>
        public PERemoveModel() 
        {
            LittleTypeList = new List<string>();
        }
    }
}
