/*
 * Maps a JSON reply that carries an appeal's handling result, its progress and a blacklisting
 * reason, all as plain strings.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Resp
{
    public class AppealResp
    {
        [JsonPropertyName("handleResult")]
        public string HandleResult { get; set; }

        [JsonPropertyName("blacklistedReason")]
        public string BlackListedReason { get; set; }

        [JsonPropertyName("handleProgress")]
        public string HandleProgress { get; set; }
    }
}
