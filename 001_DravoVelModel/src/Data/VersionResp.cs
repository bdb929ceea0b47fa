/*
 * Reads the "newVersion" flag into CanUpdate. An absent key means false.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class VersionResp
    {
        [JsonPropertyName("newVersion")]
        public bool CanUpdate { get; set; }

    }
}
