/*
 * Carries the performance mode both ways: Action is used when setting it, and Performance is used
 * when reading the current mode back. Both are plain strings.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 系统性能模式：设置时带 action（enable/disable），查询时返回 performance（MMC_Cool、MMC_Auto、MMC_Performance）
    /// </summary>
    public class PerformanceResp
    {
        [JsonPropertyName("action")]
        public string Action { get; set; }

        [JsonPropertyName("performance")]
        public string Performance { get; set; }
    }
}
