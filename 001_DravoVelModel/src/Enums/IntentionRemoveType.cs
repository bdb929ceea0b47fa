/*
 * Names one intention to hide, read from the nameType field.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Enums
{
    /// <summary>
    /// 需要隐藏的意图，NameType 为意图名称
    /// </summary>
    public class IntentionRemoveType
    {
        [JsonPropertyName("nameType")]
        public string NameType { get; set; }
    }
}
