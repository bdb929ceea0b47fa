/*
 * Holds the same set of static settings as CommonInfo, with the same API path, sign type and realm
 * but its own server, token server, page addresses, application ID and private key.
 */
namespace DravoVel.Assist.CloudService
{
    public class CommonInfoProd
    {
        public static readonly string SERVER = "https://cloud.example";
        public static readonly string URL = "/cloud-watermark-id-service-start/api/v1/watermarkidmapping";
        public static readonly string SignType = "RSA2";
        public static readonly string AppID = "<PROD_APP_ID>";
        public static readonly string PrivateKey = "<PROD_PRIVATE_KEY>";
        /// <summary>
        /// This is a separate writable field from CommonInfo.MappingID, so setting one leaves the
        /// other unchanged.
        /// </summary>
        public static string MappingID = string.Empty;
        public static readonly string REALM = "realm.example";
        public static readonly string XiaotianAiTokenServer = "https://token.example/xiaotian";
        
        public static readonly string AiPPTUrl = "https://app.example/webapps/micro/#/micro/AiPPT";
        public static readonly string AppletIndexUrl = "https://app.example/webapps/micro/#/micro/index";
    }
}
