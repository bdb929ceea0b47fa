/*
 * Lets a string property accept any JSON value. A JSON string is read as its text, and an object,
 * array, number or literal is kept as its raw JSON text. Writing emits the value as a JSON string.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// 动作字段可能是字符串，也可能是对象/数组/数字：字符串原样读取，其他内容以其 JSON 原文读取
    /// </summary>
    public class ActionConverter : JsonConverter<string>
    {
        public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
                return reader.GetString();
            // ParseValue consumes the whole value and leaves the reader past it, as a converter
            // must. For example, {"a":1} comes back as the text {"a":1}.
            using var doc = JsonDocument.ParseValue(ref reader);
            return doc.RootElement.GetRawText();
        }

        public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value);
        }
    }
}
