/*
 * Two binding converters that turn a string into something to display. One maps a chat card key to
 * its localized caption from StringResources. The other maps a device-related key to the pack URI
 * of a category icon. Both work on the value's ToString and return null for null or whitespace
 * input and for anything they don't recognize, so the target shows nothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DravoVel.Localization;

namespace DravoVel.WinUI.Converter
{
    public class ChatCardImageTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = value?.ToString();
            if (string.IsNullOrWhiteSpace(v))
                return null;
            // Keys are matched exactly and case-sensitively, and they are the same keys
            // ChatCardImageConverter uses. The Translation key takes its caption from a
            // ChatTemplate resource rather than a ChatCard one.
            switch (v)
            {
                case "DocRefine":
                    return StringResources.ChatCard_DocRefine;
                case "DocSummary":
                    return StringResources.ChatCard_DocSummary;
                case "EmailSummary":
                    return StringResources.ChatCard_EmailSummary;
                case "MeetingSummary":
                    return StringResources.ChatCard_MeetingSummary;
                case "PPTGenerate":
                    return StringResources.ChatCard_PPTGenerate;
                case "Translation":
                    return StringResources.ChatTemplate_CommercialTranslation;
                case "MeetingInvitation":
                    return StringResources.ChatCard_MeetingInvite;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class DeviceImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = value?.ToString();
            if (string.IsNullOrWhiteSpace(v))
                return null;

            // The checks run top to bottom and the first substring match wins, so their order
            // decides keys that overlap. For example, 'system_get_hardware_info' contains both
            // 'system_get_hardware_' and 'system_get_'. It gets GPU.png because the GPU check
            // comes before the Display one.
            if (v.Contains("battery_modes_") || v.Contains("power_"))
            {
                return @"pack://application:,,,/Theme/Images/Device/Beast.png";
            }

            if (v.Contains("gpu_") || v.Contains("system_get_hardware_"))
            {
                return @"pack://application:,,,/Theme/Images/Device/GPU.png";
            }

            // Broad substrings such as 'display' and 'system_get_' are checked here, after the
            // narrower GPU check. Moving this block above that check would send
            // 'system_get_hardware_' keys to Display.png.
            if (v.Contains("display") || v.Contains("color_management_") || v.Contains("power_flip_to_start_") ||
                v.Contains("get_os") || v.Contains("local_device") || v.Contains("_bios") || v.Contains("system_get_"))
            {
                return @"pack://application:,,,/Theme/Images/Device/Display.png";
            }

            if (v.Contains("keyboard_"))
            {
                return @"pack://application:,,,/Theme/Images/Device/Keyboard.png";
            }

            if (v.Contains("wifi_security_"))
            {
                return @"pack://application:,,,/Theme/Images/Device/Network.png";
            }

            if (v.Contains("sound_"))
            {
                return @"pack://application:,,,/Theme/Images/Device/Sound.png";
            }

            if (v.Contains("windows_setting_") || v.Contains("_modification_"))
            {
                return @"pack://application:,,,/Theme/Images/Device/Windows.png";
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
