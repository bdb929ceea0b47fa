/*
 * Chat answer card that pairs a text and a VantageType string with a list of HardwareList entries.
 * The list is not created here and stays null until it is assigned.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity
{
    public class ChatAnswerHardwareInfoModel : ChatBaseModel
    {
        public string ContentText { get; set; }

        public List<HardwareList> HardwareList { get; set; }

        public string VantageType { get; set; }
    }
}
