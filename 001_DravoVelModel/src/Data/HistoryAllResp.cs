/*
 * Two history shapes: one names a stored conversation by id and title, and the other is one
 * role-and-content entry of cloud chat context.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 一条历史会话：Id 为会话 id，Name 为会话标题
    /// </summary>
    public class HistoryAllResp
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// 云端对话的一条上下文
    /// </summary>
    public class historyMessageReq
    {
        [JsonPropertyName("role")]
        public string Role { get; set; }

        [JsonPropertyName("content")]
        public string Content { get; set; }
    }
}
