/*
 * Defines the JSON shape of a knowledge-base listing, which holds files and folders, plus a
 * separate reply that carries a file-load error string.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class KnowledgeBaseResp
    {
        /// <summary>
        /// Being an ObservableCollection, the list raises change notifications when items are added
        /// or removed after deserialization.
        /// </summary>
        [JsonPropertyName("files")]
        public ObservableCollection<KnowledgeBaseItem> Documents { get; set; }

        [JsonPropertyName("folders")]
        public ObservableCollection<KnowLedgeDirctoryInfo> Folders { get; set; }
    }

    public class KnowLedgeDirctoryInfo
    {

        [JsonPropertyName("name")]
        public string FolderName { get; set; }


        [JsonPropertyName("targetPath")]
        public string FolderPath { get; set; }
    }

    /// <summary>
    /// Unlike the camel-case keys elsewhere, this JSON key is spelled "FileLoadErr" exactly.
    /// </summary>
    public class KnowledgeFileErrResp
    {
        [JsonPropertyName("FileLoadErr")]
        public string FileLoadErr { get; set; }
    }

}
