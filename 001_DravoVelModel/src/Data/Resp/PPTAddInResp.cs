/*
 * Defines the JSON message a PowerPoint add-in sends: a command, the selected text and an
 * operation name. PPTConverter reads the command from a JSON number by position, following the
 * same pattern as the Outlook converter.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data.Resp
{
    public class PPTAddInResp
    {
        [JsonConverter(typeof(PPTConverter))]
        [JsonPropertyName("OCommand")]
        public PPTCommand OCommand { get; set; }

        [JsonPropertyName("SelectionText")]
        public string SelectionText { get; set; }

        [JsonPropertyName("OperateName")]
        public string OperateName { get; set; }
    }

    public class PPTConverter : JsonConverter<PPTCommand>
    {
        /// <summary>
        /// For example, 0 gives OnFindPages and 3 gives OnCopyWriting. Any non-number token yields
        /// None.
        /// </summary>
        public override PPTCommand Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
            {
                return Enum.Parse<PPTCommand>(reader.GetInt32().ToString(), true);
            }
            return PPTCommand.None;
        }

        /// <summary>
        /// The value is written as an upper-case name such as "ONFINDPAGES". Read returns None for
        /// strings, so the name does not round-trip.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, PPTCommand value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString().ToUpper());
        }
    }
    /// <summary>
    /// Member order fixes the numbers that Read accepts, from 0 through 4.
    /// </summary>
    public enum PPTCommand
    {
        OnFindPages,
        OnFindFiles,
        OnGoToDravoVelAction,
        OnCopyWriting,
        None
    }
}
