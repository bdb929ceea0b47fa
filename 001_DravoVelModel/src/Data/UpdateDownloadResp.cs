/*
 * Maps progress counts: "now" fills DownloadSize and "total" fills TotalSize, both as integers.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class UpdateDownloadResp
    {
        [JsonPropertyName("now")]
        public int DownloadSize { get; set; }

        [JsonPropertyName("total")]
        public int TotalSize { get; set; }

    }
}
