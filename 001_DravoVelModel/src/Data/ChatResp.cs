/*
 * Deserialization target for a chat answer. ChatResp covers several answer kinds at once,
 * including text, file paths, mail fields, one or many images, an action, chunk lists and safety
 * data, so a given reply fills only some of them. ImagesInfo pairs a base64 image with its task
 * id.
 */
using DravoVel.Model.Data.Resp;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// Action is read and written through ActionConverter rather than the default string handling,
    /// so its JSON form follows that converter.
    /// </summary>
    public class ChatResp
    {
        /// <summary>
        /// 对话内容
        /// 当type为text时为文本
        /// </summary>
        [JsonPropertyName("chat")]
        public string? Message { get; set; }

        /// <summary>
        /// 证件照图片路径(电子优盘)
        /// </summary>
        [JsonPropertyName("filePath")]
        public string? ImagePath { get; set; }

        /// <summary>
        /// 文件路径(电子优盘)
        /// </summary>
        [JsonPropertyName("file")]
        public string? FilePath { get; set; }

        /// <summary>
        /// An array of paths under fileList, separate from the single FilePath sent under the key
        /// file.
        /// </summary>
        [JsonPropertyName("fileList")]
        public string[]? FileList { get; set; }
        

        /// <summary>
        /// 邮箱地址，email使用
        /// </summary>
        [JsonPropertyName("mail_list")]
        public string[]? Recipients { get; set; }

        /// <summary>
        /// 标题(证件照模板，导入，电子优盘)，email使用
        /// </summary>
        [JsonPropertyName("subject")]
        public string? Subject { get; set; }

        /// <summary>
        /// 为text但包括图片并且是一张图片时使用(小程序的缺省图片加载)
        /// </summary>
        [JsonPropertyName("base64Image")]
        public ImagesInfo? Base64Image { get; set; }

        /// <summary>
        /// 为text但有多张图片时使用
        /// </summary>
        [JsonPropertyName("base64Images")]
        public List<ImagesInfo>? Base64Images { get; set; }

        /// <summary>
        /// pe动作
        /// </summary>
        [JsonPropertyName("action")]
        [JsonConverter(typeof(ActionConverter))]
        public string? Action { get; set; }

        /// <summary>
        /// 控制端上下文，根据文本识别
        /// </summary>
        [JsonPropertyName("deviceType")]
        public string? DeviceType { get; set; }
        
        /// <summary>
        /// A string here, unlike the bool Status and Result fields on other response types.
        /// </summary>
        [JsonPropertyName("status")]
        public string? Status { get; set; }

        /// <summary>
        /// Declared non-nullable but has no initializer, so it is null when the JSON lacks
        /// chunkList.
        /// </summary>
        [JsonPropertyName("chunkList")]
        public List<ChunkItemResp> Chunks { get; set; }

        /// <summary>
        /// The count comes from the JSON as sent; nothing here ties it to Chunks.Count.
        /// </summary>
        [JsonPropertyName("chunkNum")]
        public int ChunkNum { get; set; }


        /// <summary>
        /// Kept as a raw JsonElement; when relevant is absent it keeps its default, whose ValueKind
        /// is Undefined. AnswerRelevantFile below has no JsonPropertyName, so the serializer
        /// matches it by its own property name.
        /// </summary>
        [JsonPropertyName("relevant")]
        public JsonElement AnswerRelevantFileJson { get; set; }

        /// <summary>
        /// Non-nullable string without an initializer, so it stays null when error is absent.
        /// </summary>
        [JsonPropertyName("error")]
        public string ErrorMessage { get; set; }   
        
        [JsonPropertyName("safety")]
        public SafetyResp Safety { get; set; }
        
        /// <summary>
        /// 关联问相关文档
        /// </summary>
        public AnswerRelevantFileResp AnswerRelevantFile { get; set; }
    }

    /// <summary>
    /// Element type for both Base64Image and Base64Images; both the image text and its task id are
    /// optional.
    /// </summary>
    public class ImagesInfo
    {
        /// <summary>
        /// 图片
        /// </summary>
        [JsonPropertyName("imageBase64")]
        public string? ImageBase64 { get; set; }

        /// <summary>
        /// 图片编号
        /// </summary>
        [JsonPropertyName("taskId")]
        public string? TaskId { get; set; }

    }

}
