using System;
using System.Windows.Forms;

namespace DravoVel.Launcher
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();

            if (IsApplicationAlreadyRunning())
            {
                Logs.Log($"Program Main App is already running.");
                return;
            }

            Logs.Log($"DravoVelStartup StartupLLM start");
            Application.Run(new TrayApp());
        }

        /// <summary>
        /// Counts processes with this executable's name; the current one is included, so more than
        /// one means another copy runs.
        /// </summary>
        static bool IsApplicationAlreadyRunning()
        {
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            Logs.Log($"Program IsApplicationAlreadyRunning Process count: {processes.Length}");
            return processes.Length > 1;
        }
    }
}
