/*
 * A single name/value text pair. It is the element type of
 * ChatAnswerDeviceMaintenceModel.MaintenceInfoList.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity.Device
{
    public class MaintenceInfos
    {
        public string InfoName { get; set; }

        public string InfoValue { get; set; }
    }
}
