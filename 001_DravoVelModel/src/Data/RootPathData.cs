/*
 * Two shapes for the same rootKBPath key: RootPathData also carries userUuid, while
 * SetRootPathData carries the path alone.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class RootPathData
    {
        /// <summary>
        /// 知识库本地根路径
        /// </summary>
        [JsonPropertyName("rootKBPath")]
        public string RootKBPath { get; set; }

        /// <summary>
        /// 用户uuid
        /// </summary>
        [JsonPropertyName("userUuid")]
        public string UserUuid { get; set; }

    }

    public class SetRootPathData
    {

        /// <summary>
        /// 知识库本地根路径
        /// </summary>
        [JsonPropertyName("rootKBPath")]
        public string RootKBPath { get; set; }

    }


}
