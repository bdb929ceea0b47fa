/*
 * Chat answer card that pairs a VantageType string with a ModelContent payload. Neither property
 * notifies bindings.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity
{
    public class DeviceToAskCardModel : ChatBaseModel
    {
        public string? VantageType { get; set; }

        public ModelContent Content { get; set; }
    }
}
