/*
 * Delete reply with a result flag and a target path that starts null.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class DeleteDocResp
    {
        [JsonPropertyName("result")]
        public bool Result { get; set; }

        [JsonPropertyName("targetPath")]
        public string TargetPath { get; set; }

    }
}
