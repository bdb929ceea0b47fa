/*
 * Request body naming a set of files and a folder; either may be null.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class AllDocReq
    {
        [JsonPropertyName("fileList")]
        public string[]? FileList { get; set; }
        
        [JsonPropertyName("folderPath")]
        public string? FolderPath { get; set; }

    }
}
