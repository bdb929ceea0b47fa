/*
 * Chat answer card for a device on/off setting: display texts, a nullable Status, and separate
 * bind strings for the enable and disable paths. None of its properties raise change notification.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity
{
    public class ChatAnswerDeviceSwitchModel : ChatBaseModel
    {
        public string? ContentText { get; set; }

        public string? ContentTitle { get; set; }

        public string? VantageType { get; set; }

        public string? Text { get; set; }

        public string? BackTips { get; set; }

        public string BindText { get; set; }

        public string BindType { get; set; }

        public string? SwitchType { get; set; }

        /// <summary>
        /// Status has three states, so null stays apart from false; check HasValue before reading
        /// Value.
        /// </summary>
        public bool? Status { get; set; }

        public string? BindTypeDisable { get; set; }

        public string BindTypeEnable { get; set; }
    }
}
