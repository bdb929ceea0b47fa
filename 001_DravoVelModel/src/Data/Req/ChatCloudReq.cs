/*
 * Adds a "file" path field to the fields inherited from BaseReq.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Req
{
    public class ChatCloudReq : BaseReq
    {
        [JsonPropertyName("file")]
        public string FilePath { get; set; }
    }
}
