/*
 * Holds one nullable int flag read from the isexpired key.
 */
namespace DravoVel.Model.Entity.Applet
{
    using Microsoft.Win32;
    using System.Text.Json.Serialization;

    public class AuthenticationInfoData
    {
        [JsonPropertyName("isexpired")]
        public int? Isexpired { get; set; }
    }

}
