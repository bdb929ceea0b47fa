/*
 * Describes a mini app by name, icon, id, type and description, plus an AppVo with its URL and
 * size hints. The type is a plain int, while every AppVo field is nullable.
 */
namespace DravoVel.Model.Entity.Applet
{
    using System.Text.Json.Serialization;

    public class AppletDetails
    {
        [JsonPropertyName("miniAppDescription")]
        public string? MiniAppDescription { get; set; }

        [JsonPropertyName("miniAppIcon")]
        public string? MiniAppIcon { get; set; }

        [JsonPropertyName("miniAppId")]
        public string? MiniAppId { get; set; }

        [JsonPropertyName("miniAppName")]
        public string? MiniAppName { get; set; }

        /// <summary>
        /// Non-nullable int, so a missing miniAppType reads as 0.
        /// </summary>
        [JsonPropertyName("miniAppType")]
        public int MiniAppType { get; set; }

        [JsonPropertyName("miniAppVO")]
        public AppVo? MiniAppVO { get; set; }
    }


    public class AppVo
    {
        /// <summary>
        /// Size hints are int?, so an absent bound stays null rather than 0.
        /// </summary>
        [JsonPropertyName("adaptivePageSize")]
        public bool? AdaptivePageSize { get; set; }

        [JsonPropertyName("maxHeight")]
        public int? MaxHeight { get; set; }

        [JsonPropertyName("maxWidth")]
        public int? MaxWidth { get; set; }

        [JsonPropertyName("minHeight")]
        public int? MinHeight { get; set; }

        [JsonPropertyName("minWidth")]
        public int? MinWidth { get; set; }

        [JsonPropertyName("miniAppUrl")]
        public string? MiniAppUrl { get; set; }

        [JsonPropertyName("suggestedHeight")]
        public int? SuggestedHeight { get; set; }

        [JsonPropertyName("suggestedWidth")]
        public int? SuggestedWidth { get; set; }
    }



}
