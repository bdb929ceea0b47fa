/*
 * A stop request that carries only lid, and a converter mapping ChatIntention to and from JSON
 * strings that falls back to UNCLEAR_INTENT whenever a value cannot be matched.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class StopChatReq
    {
        /// <summary>
        /// evritraID
        /// </summary>
        [JsonPropertyName("lid")]
        public string? Lid { get; set; }
    }

    public class IntentionConverter : JsonConverter<ChatIntention>
    {
        public override ChatIntention Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // Any token that is not a string, such as a number or null, yields UNCLEAR_INTENT.
            if (reader.TokenType == JsonTokenType.String)
            {
                var str = reader.GetString();
                // Empty or whitespace text is replaced with UNCLEAR_INTENT before parsing.
                if(string.IsNullOrWhiteSpace(str))
                    str = "UNCLEAR_INTENT";
                // The match ignores case, so "unclear_intent" and "Unclear_Intent" give the same
                // member; Enum.TryParse also accepts numeric strings.
                if (Enum.TryParse(str, true, out ChatIntention _result))
                    return _result; // 如果解析成功，返回枚举值
                else
                    return ChatIntention.UNCLEAR_INTENT; // 如果解析失败，返回默认值
            }
            // 将其他类型的值映射到特定的枚举值
            return ChatIntention.UNCLEAR_INTENT;
        }

        public override void Write(
            Utf8JsonWriter writer,
            ChatIntention value,
            JsonSerializerOptions options)
        {
            // Upper-cases the member name; because Read ignores case, written values still parse
            // back.
            writer.WriteStringValue(value.ToString().ToUpper());
        }
    }
}
