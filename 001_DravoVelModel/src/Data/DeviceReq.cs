/*
 * Device-control request: DeviceReq adds a nested data object, an image, an intent, a language and
 * a message to the BaseReq identity fields. The nested object goes three levels down, through
 * DevicePEReq and DeviceIntentsList, to ShowPEType, whose settings are nullable ints under long
 * snake_case keys.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class DeviceReq : BaseReq
    {
        /// <summary>
        /// Nested settings object sent under the data key.
        /// </summary>
        [JsonPropertyName("data")]
        public DevicePEReq? PEData { get; set; }//IsPEIntention使用

        /// <summary>
        /// 图片的Base64内容
        /// </summary>
        [JsonPropertyName("base64Image")]
        public string? ImageBase64 { get; set; }

        /// <summary>
        ///意图类型
        /// </summary>
        [JsonPropertyName("type")]
        public string? Intention { get; set; }

        /// <summary>
        ///发送的语言
        /// </summary>
        [JsonPropertyName("language")]
        public string? DeviceLanguage { get; set; }

        /// <summary>
        /// Sent under msg, the same key ChatReq uses for Msg.
        /// </summary>
        [JsonPropertyName("msg")]
        public string? Message { get; set; }
    }

    /// <summary>
    /// VantageType goes through ActionConverter, the same converter ChatResp.Action uses, so both
    /// follow one JSON form.
    /// </summary>
    public class DevicePEReq
    {
        [JsonPropertyName("content")]
        public DeviceIntentsList? Content { get; set; }

        [JsonPropertyName("vantageType")]
        [JsonConverter(typeof(ActionConverter))]
        public string? VantageType { get; set; }
    }

    public class DeviceIntentsList
    {
        /// <summary>
        /// The property named IntentsList holds a single ShowPEType object, not a list.
        /// </summary>
        [JsonPropertyName("intentsList")]
        public ShowPEType? IntentsList { get; set; }
    }

    /// <summary>
    /// Every setting is int?, so an unset one stays null and can be told apart from 0.
    /// </summary>
    public class ShowPEType
    {
        //性能
        /// <summary>
        /// 性能模式开启-野兽模式
        /// </summary>
        [JsonPropertyName("power_power_modes_set_beast")]
        public int? Beast { get; set; }

        /// <summary>
        /// 性能模式开启-节能模式
        /// </summary>
        [JsonPropertyName("power_power_modes_set_energy_saving")]
        public int? EnergySaving { get; set; }

        /// <summary>
        /// 电池模式开启-快速充电
        /// </summary>
        [JsonPropertyName("battery_modes_set_rapid_charge")]
        public int? RapidCharge { get; set; }

        /// <summary>
        /// 开启盒起即启
        /// </summary>
        [JsonPropertyName("power_flip_to_start_set_enable")]
        public int? FlipToStart { get; set; }

        //显示
        /// <summary>
        /// 开启护眼模式
        /// </summary>
        [JsonPropertyName("display_eye_care_mode_set_enable")]
        public int? EyeCare { get; set; }
    }

}
