using System.Windows.Forms;

namespace DravoVel.Launcher
{
    /// <summary>
    /// What the WinForms generator writes for .NET 6+; on net48 there is no generator, so the default settings are set here.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
