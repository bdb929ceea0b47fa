/*
 * Settings deserialized from param.json, each a string that defaults to empty; HttpHelper uses
 * ApplyStatusUrl and falls back to a built-in address when it is empty.
 */
namespace DravoVel.TostNotification
{
    public class ParamConfiguration
    {
        public string UrlCsf { get; set; } = string.Empty;

        public string UrlAuthority { get; set; } = string.Empty;

        public string CLIENT_KEY { get; set; } = string.Empty;

        public string CardFeedBackUrl { get; set; } = string.Empty;

        public string BetaSwitchUrl { get; set; } = string.Empty;

        public string ApplyStatusUrl { get; set; } = string.Empty;

        public string ApplyUrl { get; set; } = string.Empty;
    }
}
