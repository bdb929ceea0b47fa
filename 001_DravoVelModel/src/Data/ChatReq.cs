/*
 * ChatReq extends BaseReq with what one chat turn sends: the user text and its intent (sent under
 * the key type), attachments, the prior answer, cloud and regeneration flags, and cloud history.
 * ChatTurnsReq holds just a turn number.
 */
using DravoVel.Model.Data.Req;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class ChatReq : BaseReq
    {
        /// <summary>
        /// 用户本地输入
        /// </summary>
        [JsonPropertyName("msg")]
        public string? Msg { get; set; }


        /// <summary>
        /// Attached file paths as a string array sent under fileList; may be null.
        /// </summary>
        [JsonPropertyName("fileList")]
        public string[]? FileList { get; set; }

        /// <summary>
        ///用户本地输入语意
        /// </summary>
        [JsonPropertyName("type")]
        public string? Intention { get; set; }

        /// <summary>
        /// 上一轮的回答
        /// </summary>
        [JsonPropertyName("roundContent")]
        public string? RoundContent { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value is false.
        /// </summary>
        [JsonPropertyName("usingLVC")]
        public bool IsUsingLVC { get; set; }

        /// <summary>
        /// A plain base64 string here, whereas ChatResp uses ImagesInfo objects under the same key.
        /// </summary>
        [JsonPropertyName("base64Image")]
        public string? Base64Image { get; set; }

        /// <summary>
        ///为“点击后档案查询搜索”时，查询的档案的路径/关键字
        /// </summary>
        [JsonPropertyName("action")]
        public string? Action { get; set; }

        /// <summary>
        /// 是否云端聊天对话
        /// </summary>
        [JsonPropertyName("cloud")]
        public bool IsUseCloud { get; set; }

        /// <summary>
        /// 是否重新生成
        /// </summary>
        [JsonPropertyName("regen")]
        public bool IsRegenerate { get; set; }

        /// <summary>
        /// 云端context
        /// </summary>
        [JsonPropertyName("historyMessageList")]
        public List<historyMessageReq>? HistoryMessageList { get; set; }

        /// <summary>
        /// The JSON key is sessionId without the Cloud prefix, so a search by wire name must use
        /// sessionId.
        /// </summary>
        [JsonPropertyName("sessionId")]
        public string? CloudSessionId { get; set; }

    }

    /// <summary>
    /// Not based on BaseReq, so it carries no identity fields; Turns is 0 until set.
    /// </summary>
    public class ChatTurnsReq
    {
        /// <summary>
        /// 本次对话是第几轮
        /// </summary>
        [JsonPropertyName("turn")]
        public int Turns { get; set; }
    }
   
}
