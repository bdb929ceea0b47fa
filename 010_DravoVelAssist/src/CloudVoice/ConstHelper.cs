/*
 * Holds shared endpoint addresses plus the merchant and app identifiers, signature type and realm
 * that the voice-config lookup and the signed text-to-speech requests put into their calls.
 */
namespace DravoVel.Assist.CloudVoice
{
    public class ConstHelper
    {
        public const string TTSConvertVoiceUrl = "https://tts.voice.example/rest/v1/tts/stream";
        public const string VideoConvertTextUrl = "wss://tts.voice.example/api/v1/asr/websocket?";
        public const string MerchantId = "YOUR_MERCHANT_ID";
        public const string AppId = "YOUR_APP_ID";
        public const string SignType = "RSA2";
        public const string CloudVoiceConfig = "https://assistant.example/api/enduser/systemconfig/getVoiceConfig";
        public const string Realm = "realm.assistant.example";

    }
}
