/*
 * Request body naming the folder path to create; null is allowed.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class CreateFolderReq
    {
        [JsonPropertyName("folderPath")]
        public string? FolderPath { get; set; }
    }
}
