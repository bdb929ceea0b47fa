/*
 * Holds static connection settings for a cloud service: server and API path, signing type,
 * application ID and private key, realm, a token server and two web page addresses.
 */
namespace DravoVel.Assist.CloudService
{
    public class CommonInfo
    {
        public static readonly string SERVER = "https://cloud-test.example";
        public static readonly string URL = "/cloud-watermark-id-service-start/api/v1/watermarkidmapping";
        public static readonly string SignType = "RSA2";
        public static readonly string AppID = "<TEST_APP_ID>";
        public static readonly string PrivateKey = "<TEST_PRIVATE_KEY>";
        /// <summary>
        /// MappingID is the only field that is not readonly; it starts empty, and any code can
        /// assign it at run time.
        /// </summary>
        public static string MappingID = string.Empty;
        public static readonly string REALM = "realm.example";
        public static readonly string XiaotianAiTokenServer = "https://token-test.example/xiaotian";
        
        public static readonly string AiPPTUrl = "https://app-test.example/webapps/micro/#/micro/AiPPT";
        public static readonly string AppletIndexUrl = "https://app-test.example/webapps/micro/#/micro/index";
    }
}
