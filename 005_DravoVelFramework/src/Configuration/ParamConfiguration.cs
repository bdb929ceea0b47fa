/*
 * Plain settings object that AppConfiguration.ReadConfigToMemory fills from the JSON file at
 * ParamPath. Every property starts as an empty string, so an instance made without that file has
 * none of its endpoints set.
 */
using System.Text.Json;

namespace DravoVel.Framework.Configuration
{
    public class ParamConfiguration
    {
        /// <summary>
        /// 云端问答
        /// </summary>
        public string UrlCsf { get; set; } = string.Empty;

        /// <summary>
        /// Values are kept exactly as given; nothing here checks that they are valid URLs.
        /// </summary>
        public string UrlAuthority { get; set; } = string.Empty;
        public string UrlRefreshAuthority { get; set; } = string.Empty;
        public string CLIENT_KEY { get; set; } = string.Empty;

        public string CardFeedBackUrl { get; set; } = string.Empty;

        public string BetaSwitchUrl { get; set; } = string.Empty;
        public string ApplyStatusUrl { get; set; } = string.Empty;
        public string ApplyUrl { get; set; } = string.Empty;

        public string ExplorerGetUrl { get; set; } = string.Empty;
        public string ExplorerPostUrl { get; set; } = string.Empty;

        public string ApplyUnblockUserUrl { get; set; } = string.Empty;
        public string AccountStatusUrl { get; set; } = string.Empty;
    }
}
