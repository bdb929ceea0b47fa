/*
 * Chat answer card that pairs a VantageType string with a ShowPEType value in IntentsList. Neither
 * property notifies bindings.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity
{
    public class DeviceToPEModel : ChatBaseModel
    {
        public string? VantageType { get; set; }

        public ShowPEType IntentsList { get; set; }
    }
}
