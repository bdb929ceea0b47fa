/*
 * Holds metadata about generated content: a provider, a time string and a content ID.
 * ExtendFiledEntity wraps it together with a Notify string.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity.ExtendFields
{
    public class ExtendFieldDetail
    {

        /// <summary>
        /// 服务商
        /// </summary>
        public string ServiceProvider { get; set; }

        /// <summary>
        /// 生成时间
        /// </summary>
        public string Time { get; set; }

        public string ContentID { get; set; }
    }

    /// <summary>
    /// The AIGC property holds the detail above, and both properties start null.
    /// </summary>
    public class ExtendFiledEntity
    {
        public ExtendFieldDetail AIGC { get; set; }
        public string Notify { get; set; }
    }

}
