/*
 * Converts DocStatus to and from JSON strings. It reads names case-insensitively and writes them
 * in upper case, which matches the member names, so values round-trip.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class StatusConverter : JsonConverter<DocStatus>
    {
        /// <summary>
        /// "completed" gives COMPLETED. An unknown name makes Enum.Parse throw, and any non-string
        /// token throws a JsonException.
        /// </summary>
        public override DocStatus Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                return Enum.Parse<DocStatus>(reader.GetString(), true);
            }
            throw new JsonException("Invalid status value.");
        }

        public override void Write(Utf8JsonWriter writer, DocStatus value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString().ToUpper());
        }
    }

    /// <summary>
    /// 文档状态
    /// </summary>
    public enum DocStatus
    {
        RUNNING,
        ADDED,
        COMPLETED,
        FAILED
    }
}
