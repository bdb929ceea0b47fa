/*
 * Reply to a folder creation: the folder path echoed back and a success flag, which is false when
 * absent.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public  class CreateFolderResp
    {
        /// <summary>
        /// 知识库选择的文件路径
        /// </summary>
        [JsonPropertyName("folderPath")]
        public string? FolderPath { get; set; }

        [JsonPropertyName("result")]
        public bool Result { get; set; }
    }

}
