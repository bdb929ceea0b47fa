/*
 * Maps a "result" flag, a "mode" flag and an integer "turn". Keys that are absent stay false or
 * zero.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class ResultResp
    {
        [JsonPropertyName("result")]
        public bool Result { get; set; }


        [JsonPropertyName("mode")]
        public bool Mode { get; set; }

        [JsonPropertyName("turn")]
        public int Turn { get; set; }
    }
}
