/*
 * Defines the JSON shape of a history reply, which holds a list of sentences and a session object.
 * Each sentence carries its text, time, regen flag and speaker type. IntentionsConverter turns the
 * "type" value into InterlocutorType and writes it back as an upper-case name.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class HistoryResp
    {
        [JsonPropertyName("sentenceList")]
        public List<SentenceList> SessionList { get; set; }

        [JsonPropertyName("session")]
        public HistoryAllResp Session { get; set; }

    }

    public class SentenceList
    {
        /// <summary>
        /// The JSON key is "content", so the sentence text lands in Name.
        /// </summary>
        [JsonPropertyName("content")]
        public string Name { get; set; }

        [JsonPropertyName("type")]
        [JsonConverter(typeof(IntentionsConverter))]
        public InterlocutorType? Type { get; set; }
        /// <summary>
        ///  time：当使用混元时的时间（即创建时间）
        /// </summary>
        [JsonPropertyName("time")]
        public string Time { get; set; }

        [JsonPropertyName("regen")]
        public bool Regen { get; set; }
    }

    public class IntentionsConverter : JsonConverter<InterlocutorType>
    {
        /// <summary>
        /// A string token is parsed without regard to case, and numeric strings are accepted too:
        /// "system" gives SYSTEM and "2" gives INTERVAL. An unknown name makes Enum.Parse throw.
        /// Any other token, such as a JSON number, yields USER.
        /// </summary>
        public override InterlocutorType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                return Enum.Parse<InterlocutorType>(reader.GetString(), true);
            }
            return InterlocutorType.USER;
        }

        /// <summary>
        /// All three member names are already upper case, so ToUpper only guards the output. Read
        /// parses it back to the same value.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, InterlocutorType value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString().ToUpper());
        }
    }

    public enum InterlocutorType
    {
        USER,
        SYSTEM,
        INTERVAL
    }
}
