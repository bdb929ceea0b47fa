using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Resp
{
    /// <summary>
    /// 内容安全结果：Clear 为 true 时撤下已显示的回答，Chat 为替换显示的文案
    /// </summary>
    public class SafetyResp
    {
        [JsonPropertyName("clear")]
        public bool Clear { get; set; }

        [JsonPropertyName("chat")]
        public string Chat { get; set; }
    }
}
