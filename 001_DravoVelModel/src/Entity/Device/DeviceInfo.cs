/*
 * Holds a microphone mute flag and the volume, kept as a string. The flag is nullable, so an
 * unknown state differs from false.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity.Device
{
    public class DeviceInfo
    {
        private bool? _mic;
        public bool? Microphone_IsMute { get; set; }

        public string Microphone_Volume { get; set; }
    }
}
