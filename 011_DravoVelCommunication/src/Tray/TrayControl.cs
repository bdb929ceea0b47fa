/*
 * Runs the tray launcher as a separate OS process, found by process name. ShowTray starts
 * DravoVel.Launcher.exe from the application base directory on a background task when no such
 * process exists. ExitTray tells the main service to exit and then kills each matching process.
 * Exceptions in both are caught and logged, not thrown to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using DravoVel.Framework;
using DravoVel.Communication.Service;

namespace DravoVel.Communication.Tray
{
    /// <summary>
    /// Starts and stops the tray launcher process, found by its process name "DravoVel.Launcher".
    /// </summary>
    public class TrayControl
    {
        public static bool IsLacunched() {

             // Matches by name only, so any running process with that name counts, including one
             // started from another folder.
             Process[] processes = Process.GetProcessesByName("DravoVel.Launcher");
            if (processes.Length != 0)
            {
                return true;
            }
            return false;
        }

        public static void ShowTray()
        {
            Task.Run(() =>
            {
                try
                {
                    bool bRet = IsLacunched();
                    if (!bRet)
                    {
                        Logs.Log("TrayControl ShowTray Not exist");
                        Process process = new Process();
                        ProcessStartInfo info = new ProcessStartInfo();
                        info.CreateNoWindow = true;
                        info.UseShellExecute = true;
                        // The executable path is built from AppDomain.CurrentDomain.BaseDirectory,
                        // not from the current working directory.
                        info.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoVel.Launcher.exe");
                        process.StartInfo = info;
                        process.Start();
                    }
                }
                catch (Exception ex)
                {
                    Logs.Log("TrayControl ShowTray Exception: " + ex.Message);
                }
            });
        }

        public static void ExitTray()
        {
            try
            {
                // The returned task is not awaited. The exit notification may still be running
                // while the launcher processes are killed, and its bool result is ignored.
                MainServiceCommandControl.AppExitAsync();

                Process[] processes = Process.GetProcessesByName("DravoVel.Launcher");
                if (processes.Length != 0)
                {
                    foreach (Process p in processes)
                    {
                        Logs.Log("TrayControl ExitTray ProcessID: " + p.Id.ToString());
                        // An exception from Kill jumps straight to the catch, so any processes
                        // later in the array are left running.
                        p.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Log("TrayControl ExitTray Exception: " + ex.Message);
            }

        }
    }
}
