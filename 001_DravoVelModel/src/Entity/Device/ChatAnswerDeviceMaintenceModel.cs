/*
 * Chat answer card for a device's warranty record: product and coverage dates, an MTM, body text,
 * an IsNoSearch flag and a list of further entries. The dates are plain strings and are never
 * parsed here, so their format is whatever the source supplies.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity.Device
{
    public class ChatAnswerDeviceMaintenceModel : ChatBaseModel
    {
        public string? Name { get; set; }

        public string? ProductDate { get; set; }

        public string? WarrantyStartDate { get; set; }

        public string? WarrantyEndDate { get; set; }

        public string? ServiceStartDate { get; set; }

        public string? LaborStartDate { get; set; }

        public string? LaborEndDate { get; set; }

        public string? OnSiteStartDate { get; set; }

        public string? OnSiteEndDate { get; set; }

        public string MTM { get; set; }

        public string ContentText { get; set; }

        public bool IsNoSearch { get; set; }

        /// <summary>
        /// The list is not initialised, so it stays null until assigned. Each entry is a
        /// MaintenceInfos name/value pair.
        /// </summary>
        public List<MaintenceInfos> MaintenceInfoList { get; set; }
    }
}
