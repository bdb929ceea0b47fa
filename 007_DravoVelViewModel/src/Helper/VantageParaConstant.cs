/*
 * Fixed string keys: four for device types that only open a Windows settings page (uninstall,
 * mobile hotspot, Bluetooth, display) and one for enabling wallpaper changes. Because they are
 * const, their values are compiled into the callers.
 */
namespace DravoVel.ViewModel.Helper
{
    /// <summary>
    /// 只打开 Windows 设置页的设备类型（VantageType）
    /// </summary>
    public static class VantageParaConstant
    {
        public const string WallpaperModificationSetEnable = "wallpaper_modification_set_enable";
        public const string WindowsSettingUninstall = "windows_setting_uninstall";
        public const string WindowsSettingMobileHotspot = "windows_setting_mobile_hotspot";
        public const string WindowsSettingBluetooth = "windows_setting_bluetooth";
        public const string WindowsSettingDisplay = "windows_setting_display";
    }
}
