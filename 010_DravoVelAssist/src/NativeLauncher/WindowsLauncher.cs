/*
 * Opens Windows Settings pages through ms-settings URIs and opens files with their associated
 * program through ShellExecute. It also starts DravoVel.Utility.exe with the "startservice"
 * argument. Before starting it, a thread-pool task asks the main service whether it is ready, and
 * the launch is skipped when the reply says Ready is true.
 */
using Windows.System;
using System.Runtime.InteropServices;
using DravoVel.Model.Data;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data.Resp;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.Assist.NativeLauncher
{
    public class WindowsLauncher
    {
        private const int SW_SHOWNORMAL = 1;

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        public static async Task LaunchPersonalBackgroundAsync()
        {
            // Each launcher awaits the URI activation and ignores the returned success flag.
            await Launcher.LaunchUriAsync(new Uri("ms-settings:personalization-background"));
        }

        public static async Task LaunchPersonalAppsfeaturesAsync()
        {
            await Launcher.LaunchUriAsync(new Uri("ms-settings:appsfeatures"));
        }

        public static async Task LaunchPersonalNetworkMobilehotspotAsync()
        {
            await Launcher.LaunchUriAsync(new Uri("ms-settings:network-mobilehotspot"));
        }

        public static async Task LaunchPersonalPrivacyCustomdevicesAsync()
        {
            // Opens the Bluetooth settings page.
            await Launcher.LaunchUriAsync(new Uri("ms-settings:bluetooth"));
        }
        public static async Task LaunchPersonalCcreenrotationAsync()
        {
            await Launcher.LaunchUriAsync(new Uri("ms-settings:screenrotation"));
        }
      
        public static void LaunchPhoto(string filePath)
        {
            // The "open" verb uses the file's default associated application; the return code is
            // not checked.
            ShellExecute(IntPtr.Zero, "open", filePath, null, null, SW_SHOWNORMAL);
        }

        public static void LaunchDravoVelUtility()
        {
            // ServiceIsReady fills this through ref with the service's raw reply.
            string result = string.Empty;
            Task.Run(() => 
            {
                var  servierstatus = MainServiceCommandControl.ServiceIsReady(ref result);
                Logs.Log($"WindowsLauncher LaunchDravoVelUtility Code {servierstatus.ToString()}");
                if (servierstatus == ServiceCommandCode.Success)
                {
                    // Trailing null characters are trimmed from the reply before parsing, so the
                    // JSON parser does not see them.
                    var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ServiceReadyResp>>(result.TrimEnd('\0'));
                    // A failed command, an unparsable reply, or Ready being false or missing all
                    // fall through to the launch below.
                    if (resp?.Data?.Ready==true)
                    {
                        Logs.Log($"WindowsLauncher LaunchDravoVelUtility Service is ready");
                        return;
                    }
                }
                var appPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoVel.Utility.exe");
                Logs.Log($"WindowsLauncher LaunchDravoVelUtility Path: {appPath}");
                // If the executable is missing, it returns silently without logging a failure.
                if (!File.Exists(appPath))
                {
                    return;
                }
                try
                {   // 不等待，直接启动
                    Process.Start(appPath, "startservice"); 
                }
                catch (Exception ex)
                {
                    Logs.Log($"WindowsLauncher LaunchDravoVelUtility Exception: {ex.Message}");
                }
            });
        }
    }
      
}
