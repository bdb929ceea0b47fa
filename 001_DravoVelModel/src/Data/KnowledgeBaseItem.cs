/*
 * Describes knowledge-base documents as the service reports them. KnowledgeBaseItem holds one
 * document's names, paths, status and hash. The chunk and relevant-file types wrap it with the
 * page or id that ties it to an answer.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 知识库中的一个文档
    /// </summary>
    public class KnowledgeBaseItem
    {
        [JsonPropertyName("docName")]
        public string DocName { get; set; }

        /// <summary>
        /// 文档在知识库中的路径
        /// </summary>
        [JsonPropertyName("targetPath")]
        public string TargetPath { get; set; }

        /// <summary>
        /// 源文件路径
        /// </summary>
        [JsonPropertyName("filePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// The modify time stays as the raw string from the reply and is not parsed into a date.
        /// </summary>
        [JsonPropertyName("targetLastModifyTime")]
        public string TargetLastModifyTime { get; set; }

        [JsonPropertyName("previewPDFPath")]
        public string PreviewPDFPath { get; set; }

        /// <summary>
        /// Status goes through StatusConverter into DocStatus instead of the default enum binding.
        /// </summary>
        [JsonPropertyName("status")]
        [JsonConverter(typeof(StatusConverter))]
        public DocStatus Status { get; set; }

        [JsonPropertyName("errorDesc")]
        public string ErrorDesc { get; set; }

        [JsonPropertyName("md5")]
        public string MD5 { get; set; }
    }

    /// <summary>
    /// 回答引用的文档块：Page 为文档页码（从 1 开始）
    /// </summary>
    public class ChunkItemResp
    {
        [JsonPropertyName("document")]
        public KnowledgeBaseItem Document { get; set; }

        /// <summary>
        /// Pages count from 1, so a document's first page arrives as 1, not 0.
        /// </summary>
        [JsonPropertyName("page")]
        public int Page { get; set; }
    }

    /// <summary>
    /// 回答关联的相关文档
    /// </summary>
    public class AnswerRelevantFileResp
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// Here the JSON key document binds to RelevantFile, while in ChunkItemResp the same key
        /// binds to Document.
        /// </summary>
        [JsonPropertyName("document")]
        public KnowledgeBaseItem RelevantFile { get; set; }
    }
}
