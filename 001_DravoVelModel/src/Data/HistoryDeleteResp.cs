/*
 * Maps a JSON reply whose "ids" string array fills Ids.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class HistoryDeleteResp
    {
        [JsonPropertyName("ids")]
        public string[] Ids { get; set; }
    }
}
