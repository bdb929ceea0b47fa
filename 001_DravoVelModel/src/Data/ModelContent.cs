/*
 * Defines the JSON shapes of structured reply content. ModelContent gathers optional parts: a
 * button, a list, text, a title, a hardware form, a battery image, a main toggle, a checkbox, a
 * slider, a switch, a link and device details. ModelButton, ModelList and ModelEntity describe the
 * interactive controls inside it, each carrying bindType-style strings. VantageTypeName collects
 * string constants, mostly snake_case names of power, battery, display, sound, wallpaper and
 * Windows-settings operations. Every part is optional: keys missing from the JSON leave reference
 * properties null, and the nullable bools keep an absent value apart from false.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    /// <summary>
    /// Several JSON keys differ from their property names: "text" fills ContentText, "title" fills
    /// ContentTitle, "form" fills HardwareList, "image" fills ImageType and "sku" fills SkuModel.
    /// Search by the JSON key when tracing where a field comes from.
    /// </summary>
    public class ModelContent
    {

        /// <summary>
        /// 按钮数据
        /// </summary>
        [JsonPropertyName("button")]
        public ModelButton Button { get; set; }

        /// <summary>
        /// 列表数据
        /// </summary>
        [JsonPropertyName("list")]
        public List<ModelList> List { get; set; }

        /// <summary>
        /// 文本内容
        /// </summary>
        [JsonPropertyName("text")]
        public string ContentText { get; set; }


        /// <summary>
        /// 标题
        /// </summary>
        [JsonPropertyName("title")]
        public string ContentTitle { get; set; }

        /// <summary>
        /// 列表数据
        /// </summary>
        [JsonPropertyName("form")]
        public List<HardwareList> HardwareList { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        [JsonPropertyName("image")]
        public BatteryImageType ImageType { get; set; }

        /// <summary>
        /// This uses the same ModelButton shape as Button but sits under its own key, so one reply
        /// can carry both a main toggle and an ordinary button.
        /// </summary>
        [JsonPropertyName("mainToggleButton")]
        public ModelButton MainToggleButton { get; set; }

        /// <summary>
        /// The checkbox reuses ModelList, so its BindType, IsSelect and Status work as they do for
        /// list rows. Here, though, it is a single object rather than a list.
        /// </summary>
        [JsonPropertyName("checkbox")]
        public ModelList VoIPOptimizationCheckbox { get; set; }

        /// <summary>
        /// Slider and Switch share the ModelEntity shape, so both read the same four keys. Any key
        /// the JSON leaves out stays null.
        /// </summary>
        [JsonPropertyName("slider")]
        public ModelEntity Slider { get; set; }

        [JsonPropertyName("switch")]
        public ModelEntity Switch { get; set; }

        /// <summary>
        /// Link is a bare string, unlike the nested objects around it.
        /// </summary>
        [JsonPropertyName("link")]
        public string Link { get; set; }

        [JsonPropertyName("intentsList")]
        public ShowPEType IntentsList { get; set; }

        /// <summary>
        /// Family, SkuModel and EnclosureType are kept exactly as sent. Nothing here checks their
        /// format or maps them to other values.
        /// </summary>
        [JsonPropertyName("family")]
        public string Family { get; set; }

        [JsonPropertyName("sku")]
        public string SkuModel { get; set; }

        [JsonPropertyName("enclosureType")]
        public string EnclosureType { get; set; }


    }


    /// <summary>
    /// ModelEntity's property names start in lower case and map to "text" and "type". They do not
    /// map to the "bindText" and "bindType" keys that ModelButton reads, so the same JSON fragment
    /// fills the two classes differently.
    /// </summary>
    public class ModelEntity
    {
        [JsonPropertyName("text")]
        public string bindText { get; set; }

        [JsonPropertyName("type")]
        public string bindType { get; set; }


        /// <summary>
        /// These limits arrive as strings. A JSON number under "maxText" or "minText" fails to
        /// deserialize into a string property under System.Text.Json's default settings.
        /// </summary>
        [JsonPropertyName("maxText")]
        public string maxText { get; set; }

        [JsonPropertyName("minText")]
        public string minText { get; set; }

    }


    /// <summary>
    /// 自然语言模型 按钮
    /// </summary>
    public class ModelButton
    {
        /// <summary>
        /// 切换文案
        /// tips:不传右件不会展示文案
        /// </summary>
        [JsonPropertyName("backTips")]
        public string BackTips { get; set; }

        /// <summary>
        /// 按钮文案
        /// </summary>
        [JsonPropertyName("text")]
        public string Text { get; set; }

        /// <summary>
        /// 按钮类型
        /// tips：默认为toggle1，可不传
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; }

        /// <summary>
        /// 按钮绑定文案
        /// </summary>
        [JsonPropertyName("bindText")]
        public string BindText { get; set; }

        /// <summary>
        /// 按钮绑定类型
        /// </summary>
        [JsonPropertyName("bindType")]
        public string BindType { get; set; }

        /// <summary>
        /// 状态类按键状态
        /// </summary>
        [JsonPropertyName("status")]
        public bool? Status { get; set; }


        /// <summary>
        /// 错误返回类型 -- 接口返回Disable值才改变按钮样式
        /// tips：bindTypeDisable 和 bindTypeEnable 同时存在才可处理状态类按钮
        /// </summary>
        [JsonPropertyName("bindTypeDisable")]
        public string BindTypeDisable { get; set; }

        /// <summary>
        /// 正确访问类型 -- 接口返回Enable值才改变按钮样式
        /// </summary>
        [JsonPropertyName("bindTypeEnable")]
        public string BindTypeEnable { get; set; }
    }


    /// <summary>
    /// 列表/复选项：Text 为文案，BindType 为选中后下发的设备命令
    /// </summary>
    public class ModelList
    {
        /// <summary>
        /// A row reads the same "text" and "bindType" keys as ModelButton, but it has no backTips,
        /// type or bindText.
        /// </summary>
        [JsonPropertyName("text")]
        public string Text { get; set; }

        [JsonPropertyName("bindType")]
        public string BindType { get; set; }

        /// <summary>
        /// IsSelect and Status are nullable, so a row sent without them reads as null rather than
        /// false. Code that uses them must handle three states: true, false and null.
        /// </summary>
        [JsonPropertyName("isSelect")]
        public bool? IsSelect { get; set; }

        [JsonPropertyName("status")]
        public bool? Status { get; set; }

        /// <summary>
        /// This mirrors ModelButton's bindTypeDisable and bindTypeEnable pair, so a row can carry
        /// separate disable and enable strings next to BindType.
        /// </summary>
        [JsonPropertyName("bindTypeDisable")]
        public string BindTypeDisable { get; set; }

        [JsonPropertyName("bindTypeEnable")]
        public string BindTypeEnable { get; set; }
    }

    /// <summary>
    /// 硬件诊断表单的一行：Title 为项目，Text 为结果
    /// </summary>
    public class HardwareList
    {
        /// <summary>
        /// Both fields are raw strings, kept as sent with no parsing or formatting here.
        /// </summary>
        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("text")]
        public string Text { get; set; }
    }


    /// <summary>
    /// 图片
    /// </summary>
    public class BatteryImageType
    {
        /// <summary>
        /// The image comes nested as "image": { "battery": "…" }. A flat "image" string would not
        /// fill this.
        /// </summary>
        [JsonPropertyName("battery")]
        public string BatteryImage { get; set; }
    }

    /// <summary>
    /// Because these are const fields, their values are copied into each calling assembly at
    /// compile time. Changing a value therefore means rebuilding every assembly that references it,
    /// or those assemblies keep the old string.
    /// </summary>
    public class VantageTypeName
    {

        /// <summary>
        ///高/性能模式读取
        /// </summary>
        public const string Power_power_modes_get = "power_power_modes_get";
        /// <summary>
        /// 高/智能模式设置
        /// </summary>
        public const string Power_power_modes_set_intelligent = "power_power_modes_set_intelligent";
        /// <summary>
        /// 高/节能模式设置
        /// </summary>
        public const string Power_power_modes_set_energy_saving = "power_power_modes_set_energy_saving";
        /// <summary>
        /// 高/性能模式设置
        /// </summary>
        public const string Power_power_modes_set_beast = "power_power_modes_set_beast";
        /// <summary>
        /// 快充状态读取
        /// </summary>
        public const string Power_battery_charge_capacity_get = "power_battery_charge_capacity_get";
        /// <summary>
        /// 睡眠唤醒状态读取
        /// </summary>
        public const string Power_smart_standby_enable = "Power-Smart_standby_enable";

        /// <summary>
        /// 屏幕状态读取
        /// </summary>
        public const string Display_eye_care_mode_set_enable = "display_eye_care_mode_set_enable";
        /// <summary>
        /// 系统状态读取
        /// </summary>
        public const string System_get_os = "system_get_os";

        /// <summary>
        /// 快充设置
        /// </summary>
        public const string Battery_modes_set_rapid_charge = "battery_modes_set_rapid_charge";


        /// <summary>
        /// 翻转开关机 高级设置
        /// </summary>
        public const string Power_flip_to_start_set_enable = "power_flip_to_start_set_enable";

        /// <summary>
        /// 切换背景
        /// </summary>
        public const string Wallpaper_modification_set_enable = "wallpaper_modification_set_enable";

        /// <summary>
        /// 设备助手状态读取
        /// </summary>
        public const string Device_assistant_windows_setting_uninstall = "windows_setting_uninstall";

        /// <summary>
        /// Like Device_assistant_windows_setting_uninstall, this value and the two below start with
        /// windows_setting_ and do not repeat the device_assistant part of the constant name.
        /// </summary>
        public const string Device_assistant_windows_setting_mobile_hotspot = "windows_setting_mobile_hotspot";
        public const string Device_assistant_windows_setting_bluetooth = "windows_setting_bluetooth";

        public const string Device_assistant_windows_setting_display = "windows_setting_display";

        /// <summary>
        /// 文本类型切换背景
        /// </summary>
        public const string Device_control_set_wallpaper = "device_control_set_wallpaper";

        /// <summary>
        /// 文生图切换背景
        /// </summary>
        public const string Device_control_image_to_image = "device_control_image_to_image";

        /// <summary>
        /// 快充读取
        /// </summary>
        public const string Power_rapid_charge_get = "power_rapid_charge_get";



        /// <summary>
        /// 电池模式读取 有可能为空
        /// </summary>
        public const string Battery_modes_get_null = "battery_modes_get_null";
        /// <summary>
        /// 电池模式读取 常规模式
        /// </summary>
        public const string Battery_modes_get_common = "battery_modes_get_common";
        /// <summary>
        /// 电池模式读取 快充模式
        /// </summary>
        public const string Battery_modes_get_rapid_charge = "battery_modes_get_rapid_charge";
        /// <summary>
        /// 电池模式读取 阈值充电模式
        /// </summary>
        public const string Battery_modes_get_threshold = "battery_modes_get_threshold";


        /// <summary>
        /// 电池模式设置 选择模式
        /// </summary>
        public const string Battery_modes_set_enable = "battery_modes_set_enable";
        /// <summary>
        /// 电池模式支持判断 用于判断机器是否支持电池模式设置
        /// </summary>

        public const string Battery_modes_support = "battery_modes_support";
        /// <summary>
        /// 电池模式支持判断 支持常规模式
        /// </summary>
        public const string Battery_modes_support_common = "battery_modes_support_common";
        /// <summary>
        /// 电池模式支持判断 支持快充模式
        /// </summary>
        public const string Battery_modes_support_rapid_charge = "battery_modes_support_rapid_charge";
        /// <summary>
        /// 电池模式支持判断 支持阈值充电模式
        /// </summary>
        public const string Battery_modes_support_threshold = "battery_modes_support_threshold";

        /// <summary>
        /// 影音双引擎读取 读取失败或者未读取到
        /// </summary>
        public const string Color_management_get_null = "color_management_get_null";
        /// <summary>
        /// 影音双引擎支持判断 影音双引擎设置
        /// </summary>
        public const string Color_management_support = "color_management_support";





        /// <summary>
        /// 影音双引擎设置
        /// </summary>
        public const string Color_management_set_enable = "color_management_set_enable";


        /// <summary>
        /// 高/智能模式支持判断
        /// </summary>

        public const string Power_power_modes_support = "power_power_modes_support";
        /// <summary>
        /// 高/智能模式支持判断
        /// </summary>
        public const string Power_power_modes_support_intelligent = "power_power_modes_support_intelligent";
        /// <summary>
        /// 高/节能模式支持判断
        /// </summary>
        public const string Power_power_modes_support_energy_saving = "power_power_modes_support_energy_saving";
        /// <summary>
        /// 高/性能模式支持判断
        /// </summary>
        public const string Power_power_modes_support_beast = "power_power_modes_support_beast";

        /// <summary>
        /// This shares the power_power_modes_support_ prefix with the intelligent, energy_saving
        /// and beast values above, and ends in geek.
        /// </summary>
        public const string Power_power_modes_support_geek = "power_power_modes_support_geek";

        /// <summary>
        /// 高低模式设置控制
        /// </summary>

        public const string Power_power_modes_set_enable = "power_power_modes_set_enable";

        /// <summary>
        /// 音效读取
        /// </summary>
        public const string Sound_dolby_atmos_get = "sound_dolby_atmos_get";

        /// <summary>
        /// 音效支持判断
        /// </summary>
        public const string Sound_dolby_atmos_support = "sound_dolby_atmos_support";

        /// <summary>
        /// 音效支持动态
        /// </summary>
        public const string Sound_dolby_atmos_support_dynamic = "sound_dolby_atmos_support_dynamic";
        /// <summary>
        /// 音效支持电影
        /// </summary>
        public const string Sound_dolby_atmos_support_movie = "sound_dolby_atmos_support_movie";
        /// <summary>
        /// 音效支持音乐
        /// </summary>
        public const string Sound_dolby_atmos_support_music = "sound_dolby_atmos_support_music";
        /// <summary>
        /// 音效支持游戏
        /// </summary>
        public const string Sound_dolby_atmos_support_game = "sound_dolby_atmos_support_game";

        /// <summary>
        /// This is the fifth dolby_atmos support value, after dynamic, movie, music and game.
        /// </summary>
        public const string Sound_dolby_atmos_support_voice = "sound_dolby_atmos_support_voice";

        /// <summary>
        /// always_on_usb模式读取
        /// </summary>
        public const string Power_always_on_usb_get = "power_always_on_usb_get";

        /// <summary>
        /// always_on_usb模式支持判断
        /// </summary>
        public const string Power_always_on_usb_support = "power_always_on_usb_support";


        /// <summary>
        ///`VoIP音频优化开关读取失败
        /// </summary>
        public const string Sound_microphone_settings_get_null = "sound_microphone_settings_get_null";
        /// <summary>
        /// VoIP音频优化开关切换
        /// </summary>
        public const string Sound_microphone_settings_set_enable = "sound_microphone_settings_set_enable";

        /// <summary>
        /// This is the disable counterpart of Sound_microphone_settings_set_enable, so the VoIP
        /// audio switch has one string for each direction.
        /// </summary>
        public const string Sound_microphone_settings_set_disable = "sound_microphone_settings_set_disable";



        /// <summary>
        /// // 多屏融合宿主命令，宿主调用gpu从多个支持中返回支持状态
        /// </summary>
        public const string Get_pe_support_state_internal = "get_pe_support_state_internal";
        /// <summary>
        /// 获取助手设备信息
        /// </summary>
        public const string Get_device_info_internal = "get_device_info_internal";



        /// <summary>
        /// The value is "Toggle" with a capital T, so an ordinal comparison against "toggle" does
        /// not match.
        /// </summary>
        public const string SwitchToggle = "Toggle";
        /// <summary>
        /// Unlike the snake_case command strings above, this constant's value is just "text".
        /// </summary>
        public const string Text = "text";
        /// <summary>
        /// Despite the name, this holds the text "No result" and not a null reference, so a null
        /// check does not catch it.
        /// </summary>
        public const string Null = "No result";
    }
}
