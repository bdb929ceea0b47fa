/*
 * Uses the same folderPath and result keys as CreateFolderResp, so both replies can be read the
 * same way.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class DeleteFolderResp
    {
        /// <summary>
        /// 知识库选择的文件路径
        /// </summary>
        [JsonPropertyName("folderPath")]
        public string? FolderPath { get; set; }

        /// <summary>
        /// 操作结果，true：成功 false：失败
        /// </summary>
        [JsonPropertyName("result")]
        public bool Result { get; set; }
    }
}
