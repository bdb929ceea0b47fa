/*
 * Chat answer card with a ModelList checkbox, a ModelButton toggle, a nullable Status, separate
 * enable and disable bind strings, and display texts.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity.Device
{
    public class ChatAnswerDeviceUSBModel : ChatBaseModel
    {
        public ModelList VoIPOptimizationCheckbox { get; set; }
        public ModelButton MainToggleButton { get; set; }

        /// <summary>
        /// Status is nullable, so a card can hold no known state as well as true or false.
        /// </summary>
        public bool? Status { get; set; }

        public string BindTypeEnable { get; set; }

        public string BindTypeDisable { get; set; }

        public string ContentText { get; set; }

        public string ContentTitle { get; set; }

        public string VantageType { get; set; }
    }
}
