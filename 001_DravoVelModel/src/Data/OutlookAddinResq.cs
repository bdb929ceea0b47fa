/*
 * Defines the JSON message an Outlook add-in sends: a command, an operation name, an email path
 * and a knowledge-base flag. AddinResp is a simple result and message pair. OutlookConverter reads
 * the command from a JSON number.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class OutlookAddinResq
    {
        [JsonConverter(typeof(OutlookConverter))]
        [JsonPropertyName("OCommand")]
        public OutlookCommand OCommand { get; set; }

        [JsonPropertyName("OperateName")]
        public string OperateName { get; set; }

        [JsonPropertyName("EmailPath")]
        public string EmailPath { get; set; }
        [JsonPropertyName("IsUseKB")]
        public bool IsUseKB { get; set; }
    }

    /// <summary>
    /// Having no JsonPropertyName attributes, these serialize under the property names themselves,
    /// "Result" and "Message", by default.
    /// </summary>
    public class AddinResp
    {
        public bool Result { get; set; }
        public string Message { get; set; }
    }

    public class OutlookConverter : JsonConverter<OutlookCommand>
    {
        /// <summary>
        /// A number is turned into its text and parsed as an enum value: 1 gives EmailSummary, 5
        /// gives RemoveToKB and 6 gives None. Numbers with no named member, such as 9, still parse
        /// to an unnamed value. Any non-number token, including a name string, yields None.
        /// </summary>
        public override OutlookCommand Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
            {
                return Enum.Parse<OutlookCommand>(reader.GetInt32().ToString(), true);
            }
            return OutlookCommand.None;
        }

        /// <summary>
        /// The value is written as an upper-case name such as "EMAILSUMMARY". Read maps any string
        /// to None, so a value written and read back through this converter returns as None.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, OutlookCommand value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString().ToUpper());
        }
    }
    /// <summary>
    /// Read maps numbers to members by position, so inserting or reordering members changes what
    /// each incoming number means.
    /// </summary>
    public enum OutlookCommand
    {
        /// <summary>
        /// 加入知识库
        /// </summary>
        AddToKB,
        /// <summary>
        /// 邮件摘要
        /// </summary>
        EmailSummary,
        /// <summary>
        /// 周报写作
        /// </summary>
        WeeklyReport,
        /// <summary>
        /// 会议邀请
        /// </summary>
        MeetingInvitation,
        /// <summary>
        /// 问答
        /// </summary>
        AIQuestion,
        RemoveToKB,
        None
    }
}
