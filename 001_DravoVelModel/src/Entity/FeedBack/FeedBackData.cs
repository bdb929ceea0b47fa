/*
 * Outgoing feedback record: app and device identifiers, the note, contact fields and up to three
 * attachment paths. The names are lower-case and have no JSON attributes, so default serialization
 * emits them as written.
 */
namespace DravoVel.Model.Entity.FeedBack
{
    public class FeedBackData
    {
        public string appChannel { get; set; }

        public string appSource { get; set; }
        public string appVersion { get; set; }

        public string deviceType { get; set; }

        public string mac { get; set; }

        public string osVersion { get; set; }

        public string sn { get; set; }

        public string note { get; set; }

        public string? email { get; set; }

        public string phone { get; set; }
        public string qq { get; set; }

        public string weixin { get; set; }

        /// <summary>
        /// quesType is int? here, so it can be left unset. The matching field in
        /// SettingFeedBackResp is a string.
        /// </summary>
        public int? quesType { get; set; }

        public string? attach1Path { get; set; }

        public string? attach2Path { get; set; }

        public string? attach3Path { get; set; }
    }
}
