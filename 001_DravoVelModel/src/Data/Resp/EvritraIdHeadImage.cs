/*
 * Maps a JSON reply whose upper-case "INFO" object holds "NICKNAME" and "URL" strings.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Resp
{
    public class EvritraIdHeadImage
    {
        [JsonPropertyName("INFO")]
        public HarderImage Info { get; set; }
    }

    public class HarderImage
    {
        [JsonPropertyName("NICKNAME")]
        public string NickName { get; set; }

        [JsonPropertyName("URL")]
        public string Url { get; set; }
    }
}
