/*
 * Maps a JSON reply's "ready" flag. A missing key leaves it false.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Resp
{
    public class ServiceReadyResp
    {
        [JsonPropertyName("ready")]
        public bool Ready { get; set; }

    }
}
