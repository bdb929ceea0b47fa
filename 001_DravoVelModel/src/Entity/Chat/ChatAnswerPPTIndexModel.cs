/*
 * Chat entry listing slides, each with a file path, slide number and thumbnail. The JSON converter
 * for slide items writes the path and number but drops the image, and reads nothing back.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Windows.Media.Imaging;
using System.Security.Cryptography;
using DravoVel.Localization;

namespace DravoVel.Model.Entity.Chat
{
    public class ChatAnswerPPTIndexModel : ChatBaseModel
    {
        /// <summary>
        /// No initializer, so Slides is null until it is assigned.
        /// </summary>
        public ObservableCollection<ChatAnswerPPTItem> Slides { get; set; }
        /// <summary>
        /// A public field, not a property, so it raises no change notice, and System.Text.Json
        /// skips it unless fields are included.
        /// </summary>
        public int SlideCount;


        public ChatAnswerPPTIndexModel() : base()
        {
            
        }

    }

    public class ChatAnswerPPTItem
    {
        /// <summary>
        /// 文件路径（含文件名称）
        /// </summary>
        [JsonPropertyName("FilePath")]
        public string? FilePath { get; set; }

        /// <summary>
        /// 幻灯片序号
        /// </summary>
        [JsonPropertyName("Slide")]
        public int Slide { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        [JsonPropertyName("SlideImage")]
        public BitmapImage? SlideImage { get; set; }
    }

    public class BitMapConverter : JsonConverter<ChatAnswerPPTItem>
    {
        public override ChatAnswerPPTItem  Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // Skip consumes the whole value, so Read returns an empty item with a null path and
            // Slide 0.
            reader.Skip();
            return new ChatAnswerPPTItem();
        }

        public override void Write(Utf8JsonWriter writer,
            ChatAnswerPPTItem value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("FilePath", value.FilePath);
            // Slide is written as a string, so 3 becomes "3", and SlideImage is always an empty
            // string, so the output cannot be turned back into a bitmap.
            writer.WriteString("Slide", value.Slide.ToString());
            writer.WriteString("SlideImage", string.Empty);
            writer.WriteEndObject();
        }
        
    }
}
