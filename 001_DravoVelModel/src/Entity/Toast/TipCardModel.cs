/*
 * Chat card carrying a single Content string for a tip, with no change notification.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity.Toast
{
    public class TipCardModel:ChatBaseModel
    {
        public string Content { get; set; }
    }
}
