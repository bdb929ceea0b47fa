/*
 * Action/data pair for System.Text.Json under the JSON keys action and data; a deserialized Data
 * arrives as a JsonElement.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity
{
    public class AppletModel
    {
        [JsonPropertyName("action")]
        public string Aciton { get; set; }

        [JsonPropertyName("data")]
        public object Data { get; set; }
    }
}
