/*
 * Maps a JSON reply that says whether a document exists ("result") and gives its "targetPath".
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class IsExistDocResp
    {
        //文档是否存在（true：存在/ false：不存在）
        [JsonPropertyName("result")]
        public bool Result { get; set; }

        //文档路径
        [JsonPropertyName("targetPath")]
        public string TargetPath { get; set; }
    }

}
