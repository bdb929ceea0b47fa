/*
 * Two small JSON payloads about vectorization: a single status flag, and a start and finish pair
 * kept as plain strings, so no time format is enforced here.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class VectorStatus
    {
        /// <summary>
        /// 是否已经执行过向量化 true/false
        /// </summary>
        [JsonPropertyName("status")]
        public bool Status { get; set; }

    }

    public class VectorTime
    {
        /// <summary>
        /// 开始
        /// </summary>
        [JsonPropertyName("begin")]
        public string? Begin { get; set; }

        /// <summary>
        /// 结束
        /// </summary>
        [JsonPropertyName("end")]
        public string? End { get; set; }
    }
}
