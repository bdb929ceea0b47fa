/*
 * Request body naming the folder path to delete; it may be null.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class DeleteFolderReq
    {
        [JsonPropertyName("folderPath")]
        public string? FolderPath { get; set; }
    }
}
