/*
 * Messages sent to the applet page. AuthenticationInfo carries a key, app id, AI token, code and
 * message. AppletPage tells the page which applet type to open, together with a prompt.
 */
namespace DravoVel.Model.Entity.Applet
{
    using System.Text.Json.Serialization;

    /// <summary>
    /// 回复小程序页面的鉴权信息（c.ToAuthentication）
    /// </summary>
    public class AuthenticationInfo
    {
        [JsonPropertyName("privatekey")]
        public string Privatekey { get; set; }

        [JsonPropertyName("appid")]
        public string Appid { get; set; }

        [JsonPropertyName("aiToken")]
        public string AiToken { get; set; }

        [JsonPropertyName("code")]
        public int Code { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// 通知小程序页面打开哪个小程序（c.Page）
    /// </summary>
    public class AppletPage
    {
        /// <summary>
        /// AppType uses the serializer's default enum handling, so it is written as a number unless
        /// the options add a string converter.
        /// </summary>
        [JsonPropertyName("appType")]
        public AppletType AppType { get; set; }

        [JsonPropertyName("prompt")]
        public string Prompt { get; set; }
    }
}
