/*
 * Builds the metadata text that ImageMetadataProcess.Process encodes as UTF-8 and passes to the
 * native addXMPKV call. The constructor stamps Time from the local clock, and ToParameterString
 * joins the three properties as key:value pairs.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.Model
{
    public class AliImageMetaDataParameter
    {
        public string ServiceProvider { get; set; } = "Xiaotian";
        public AliImageMetaDataParameter()
        {
            Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public string ContentId { get; set; }
        public string Time { get; set; }
        
        /// <summary>
        /// Every pair ends in ';' and a null value adds nothing between the colon and the
        /// semicolon, so a null ContentId gives "ContentId:;".
        /// </summary>
        public string ToParameterString()
        {
            var sb = new StringBuilder();
            sb.Append("ServiceProvider").Append(":").Append(ServiceProvider).Append(";");
            sb.Append("ContentId").Append(":").Append(ContentId).Append(";");
            sb.Append("Time").Append(":").Append(Time).Append(";");

            return sb.ToString();
        }
    }
}
