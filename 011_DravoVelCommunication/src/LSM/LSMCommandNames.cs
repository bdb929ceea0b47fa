/*
 * Holds the constants for reaching the external app: its launch URI scheme, app service name,
 * package family name and store page URI.
 */
namespace DravoVel.Communication.LSM
{
    public class LSMCommandNames
    {
        public const string LSM_URI = "evritra-smartmeeting://";
        public const string APP_SERVICENAME = "Evritra.CameraControlBackgroundService";
        public const string PFN = "<PACKAGE_FAMILY_NAME>";
        public const string STORE_URI = "ms-windows-store://pdp/?productid=<STORE_PRODUCT_ID>";
    }
}
