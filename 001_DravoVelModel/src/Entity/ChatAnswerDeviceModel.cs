/*
 * Chat answer card for a device setting, with display texts, bind strings and an enable flag. Only
 * IsEnabledDevice tells bindings when it changes; the rest are plain auto-properties.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity
{
    public class ChatAnswerDeviceModel : ChatBaseModel
    {
        public string? ContentText { get; set; }

        public string? ContentTitle { get; set; }

        public string? VantageType { get; set; }

        public string? Text { get; set; }

        public string? BackTips { get; set; }

        public string BindText { get; set; }

        public string BindType { get; set; }

        private bool _isEnabledDevice;
        public bool IsEnabledDevice
        {
            get { return _isEnabledDevice; }
            // SetProperty is reached through ChatBaseModel. It stores the value and raises the
            // notification under this literal name, which must stay equal to the property name.
            set => SetProperty(ref _isEnabledDevice, value, "IsEnabledDevice"); 
        }
    }
}
