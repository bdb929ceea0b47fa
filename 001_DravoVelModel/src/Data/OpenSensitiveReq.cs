/*
 * Request body holding one boolean mode flag, which is false when unset.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class OpenSensitiveReq
    {
        [JsonPropertyName("mode")]
        public bool Mode { get; set; }
    }
}
