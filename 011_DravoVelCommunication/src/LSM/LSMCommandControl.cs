/*
 * Sends commands to a separately installed packaged app through a Windows app service, and checks
 * whether that package is installed. Each command method builds a ValueSet whose "Key" entry is an
 * LSMCommand member name and passes it to LSMCommandAsync. That method opens a fresh
 * AppServiceConnection and returns the reply only when the send succeeded and the reply contains
 * "Result". The caller then requires Result to equal "Success" before reading any command-specific
 * entry. The app-service methods turn failures into false or -2 instead of throwing. IsInstalled
 * and GetVersion scan the current user's packages, and the two launch methods open URIs through
 * the system launcher.
 */
using DravoVel.Framework;
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;
using Windows.Management.Deployment;
using Windows.System;


namespace DravoVel.Communication.LSM
{
    /// <summary>
    /// LSM command
    /// </summary>
    public enum LSMCommand
    {
        /// <summary>
        /// Get digital avatar state command
        /// </summary>
        GetDigitalAvatarState = 0,
        /// <summary>
        /// Get dual camera state command
        /// </summary>
        GetDualCameraState = 1,
        /// <summary>
        /// Activate temporary avatar command
        /// </summary>
        ActivateTemporaryAvatar = 2,
        /// <summary>
        /// Exit temporary avatar command
        /// </summary>
        ExitTemporaryAvatar = 3,
        /// <summary>
        /// Entry dual camera mode command
        /// </summary>
        EntryDualCameraMode = 4,
        /// <summary>
        /// Exit dual camera mode command
        /// </summary>
        ExitDualCameraMode = 5,
        /// <summary>
        /// Get dual camera layout mode command
        /// </summary>
        GetDualCameraLayoutMode = 6,
        /// <summary>
        /// Set dual camera layout mode command
        /// </summary>
        SetDualCameraLayoutMode = 7,
        /// <summary>
        /// Toggle dual camera layout mode command
        /// </summary>
        DualCameraSwitchVision = 8,
        /// <summary>
        /// Get LSM UI visible status command
        /// </summary>
        GetUIVisible = 9,
        /// <summary>
        /// Reset all enable states command
        /// </summary>
        Command_ResetEnableAll = 10,
        /// <summary>
        /// Tip the quit state of the temporary avatar command
        /// </summary>
        TipDravovelQuitState = 11

    }

    /// <summary>
    /// Integer values of the layout modes as exchanged with the companion app;
    /// GetDualCameraLayoutModeAsync returns them as int and uses -2 (None) for failure.
    /// </summary>
    public enum DualCameraLayoutMode
    {
        None = -2,

        Auto = -1,

        Integrated = 0,

        PIP = 1,

        OneByOne = 2,

        External = 3,
    }


    /// <summary>
    /// Holds no fields, so calls share no state; each app-service call sets up and disposes its own
    /// connection.
    /// </summary>
    public class LSMCommandControl
    {
        // Launch LSM
        public static async Task<bool> LaunchLSMAsync()
        {
            try
            {
                Logs.Log("LSMCommandControl LaunchLSMAsync");
                // LaunchUriAsync reports whether the launch was started. An exception is logged
                // and also reported as false, so callers cannot tell the two cases apart.
                return await Windows.System.Launcher.LaunchUriAsync(new Uri("evritra-smartmeeting://"));
            }
            catch (Exception e)
            {
                Logs.Log("LSMCommandControl LaunchLSMAsync Failed to launch LSM: " + e.Message);
                return false;
            }
            
        }

        // Navigate to MS store
        public static async Task<bool> NavigateToStoreAsync()
        {
            Logs.Log("LSMCommandControl NavigateToMSStoreAsync");
            // This method has no try/catch, so an exception from the launcher reaches the caller.
            return await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-windows-store://pdp/?productid=9MX16NZ08581"));
        }

        /// <summary>
        /// Check LSM is installed or not
        /// </summary>
        /// <returns></returns>
        public static bool IsInstalled()
        {
            Logs.Log("LSMCommandControl IsInstalled");
            PackageManager pkgManager = new PackageManager();
            // An empty user security identifier asks PackageManager for the current user's
            // packages.
            var pkgs = pkgManager.FindPackagesForUser(string.Empty);
            foreach (var p in pkgs)
            {
                // The full package name is matched by prefix, so any installed version or
                // architecture counts, and the first match ends the scan.
                if (p.Id.FullName.StartsWith("E0469640.EvritraSmartCommunication"))
                {
                    Logs.Log("LSMCommandControl IsInstalled Installed");
                    return true;
                }
            }
            Logs.Log("LSMCommandControl IsInstalled Not install");
            return false;
        }

        /// <summary>
        /// Get LSM version
        /// </summary>
        /// <returns></returns>
        public static Version GetVersion()
        {
            Logs.Log("LSMCommandControl GetVersion");
            PackageManager pkgManager = new PackageManager();
            var pkgs = pkgManager.FindPackagesForUser(string.Empty);
            foreach (var p in pkgs)
            {
                if (p.Id.FullName.StartsWith("E0469640.EvritraSmartCommunication"))
                {
                    Logs.Log("LSMCommandControl GetVersion Installed");
                    return new Version((int)p.Id.Version.Major, (int)p.Id.Version.Minor, (int)p.Id.Version.Build, (int)p.Id.Version.Revision);
                }
            }
            Logs.Log("LSMCommandControl GetVersion Not install");
            return new Version(0, 0, 0, 0);
        }


        /// <summary>
        /// Send command to LSM and get response
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static async Task<bool> SendLSMCommandAsync(LSMCommand command)
        {
            Logs.Log("LSMCommandControl SendLSMCommandAsync Command: " + command.ToString());
            // The command travels as the enum member name, for example "GetDualCameraState", not
            // as its numeric value 1.
            ValueSet request = new ValueSet();
            // Command
            request.Add("Key", command.ToString());

            // Return result
            bool ret = false;

            // Send command to LSM and get response
            ValueSet response = await LSMCommandAsync(request);
            // LSMCommandAsync returns null for a failed connection, a failed send or a reply
            // without Result, so all three read as false here.
            if (response == null)
            {
                return ret;
            }

            // Result is known to be present, but the command-specific entries are not. Indexing a
            // missing key throws, and the catch below turns that into false.
            try
            {
                // Get result string
                string responseString = response["Result"] as string;

                // Check result
                if (string.IsNullOrEmpty(responseString) || responseString != "Success")
                {
                    Logs.Log("LSMCommandControl SendLSMCommandAsync Failed");
                    return ret;
                }

                // Check command
                switch (command)
                {
                    // For the three query commands the reply's bool is the result, so false can
                    // mean either "off" or failure. A missing or non-bool entry also yields false.
                    case LSMCommand.GetDualCameraState:
                        {
                            var boolResponse = response["DualCameraMode"];
                            if (boolResponse is bool)
                            {
                                // Set return result
                                ret = (bool)boolResponse;
                                Logs.Log("LSMCommandControl SendLSMCommandAsync GetDualCameraState state: " + ret);
                            }
                            else
                            {
                                ret = false;
                            }
                        }
                        break;
                    case LSMCommand.GetDigitalAvatarState:
                        {
                            // The result is taken from the IsLeave entry, so true means that entry
                            // was true.
                            var boolResponse = response["IsLeave"];
                            if (boolResponse is bool)
                            {
                                // Set return result
                                ret = (bool)boolResponse;
                                Logs.Log("LSMCommandControl SendLSMCommandAsync GetDigitalAvatarState state: " + ret);
                            }
                            else
                            {
                                ret = false;
                            }
                        }
                        break;
                    case LSMCommand.GetUIVisible:
                        {
                            var boolResponse = response["UIVisible"];
                            if (boolResponse is bool)
                            {
                                // Set return result
                                ret = (bool)boolResponse;
                                Logs.Log("LSMCommandControl SendLSMCommandAsync GetUIVisible visible: " + ret);
                            }
                            else
                            {
                                ret = false;
                            }
                        }
                        break;
                    // Action commands return no payload, so a Success result alone makes them
                    // true.
                    case LSMCommand.ActivateTemporaryAvatar:
                    case LSMCommand.ExitTemporaryAvatar:
                    case LSMCommand.EntryDualCameraMode:
                    case LSMCommand.ExitDualCameraMode:
                    case LSMCommand.DualCameraSwitchVision:
                    case LSMCommand.Command_ResetEnableAll:
                    case LSMCommand.TipDravovelQuitState:
                        ret = true;
                        Logs.Log("LSMCommandControl SendLSMCommandAsync Succeed");
                        break;
                    // The get and set layout mode commands have their own methods, so sending them
                    // through here always returns false even when the app reports success.
                    default:
                        ret = false;
                        Logs.Log("LSMCommandControl SendLSMCommandAsync Failed");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing key or a failed cast, ends as false after
                // logging.
                ret = false;
                Logs.Log("LSMCommandControl SendLSMCommandAsync Exception: " + ex.Message);
            }

            return ret;
        }

        // Get dua camera layout mode
        public static async Task<int> GetDualCameraLayoutModeAsync()
        {
            // Every failure path below returns -2, which matches DualCameraLayoutMode.None, so
            // callers can test the result against that value.
            try
            {
                Logs.Log("LSMCommandControl GetDualCameraLayoutModeAsync");
                ValueSet request = new ValueSet();
                // Command
                request.Add("Key", LSMCommand.GetDualCameraLayoutMode.ToString());

                
                // Send command to LSM and get response
                ValueSet response = await LSMCommandAsync(request);
                if (response == null)
                {
                    return -2;
                }
                // Get result string
                string responseString = response["Result"] as string;
                // Check result
                if (responseString != "Success")
                {
                    Logs.Log("LSMCommandControl GetDualCameraLayoutModeAsync Failed");
                    return -2;
                }
                var mode = response["DualCameraLayoutMode"];
                Logs.Log("LSMCommandControl GetDualCameraLayoutModeAsync state: " + mode?.ToString());
                // The mode must arrive boxed as an int. Any other type, such as a long or a
                // string, gives -2 rather than being converted. A returned 1 corresponds to
                // DualCameraLayoutMode.PIP.
                if (mode is int)
                {
                    return (int)mode;
                }
                return -2;
            }
            catch (Exception ex) 
            { 
                Logs.Log("LSMCommandControl GetDualCameraLayoutModeAsync Exception: " + ex.Message);
            }
            
            return -2;
        }

        // Set dual camera layout mode
        public static async Task<bool> SetDualCameraLayoutModeAsync(int mode)
        {
            try
            {
                Logs.Log("LSMCommandControl SetDualCameraLayoutModeAsync");
                ValueSet request = new ValueSet();
                // Command
                request.Add("Key", LSMCommand.SetDualCameraLayoutMode.ToString());
                // The mode is sent as given with no range check, so any int, including -2, reaches
                // the app.
                request.Add("Mode", mode);

                

                // Send command to LSM and get response
                ValueSet response = await LSMCommandAsync(request);
                if (response == null)
                {
                    return false;
                }
                // Every reply entry is logged before Result is checked, so a failed reply still
                // leaves its contents in the log.
                foreach (var keyValuePair in response)
                {
                    Logs.Log("LSMCommandControl SetDualCameraLayoutModeAsync " + keyValuePair.Key + " " + keyValuePair.Value?.ToString());
                }

                // Get result string
                string responseString = response["Result"] as string;
                // Check result
                if (string.IsNullOrEmpty(responseString) || responseString != "Success")
                {
                    Logs.Log("LSMCommandControl SendLSMCommandAsync Failed");
                    return false;
                }

                // Only Result is checked; the reply does not need to echo the mode back.
                return true;
            }
            catch (Exception ex)
            {
                Logs.Log("LSMCommandControl SetDualCameraLayoutModeAsync Exception: " + ex.Message);
            }

            return false;
        }

        // Send command to LSM
        private static async Task<ValueSet> LSMCommandAsync(ValueSet inputs)
        {
            // Assigned only on the success path; every other path returns null first, so the final
            // return always sees a value.
            ValueSet outputs;
            try
            {
                Logs.Log("LSMCommandControl LSMCommandAsync");

                // open a connection to the desktop app
                using (var connection = new AppServiceConnection())
                {
                    // The service name and the package family name must both match what the target
                    // app declares, or OpenAsync returns a non-Success status.
                    connection.AppServiceName = "Evritra.CameraControlBackgroundService";
                    connection.PackageFamilyName = "E0469640.EvritraSmartCommunication_5grkq8ppsgwt4";
                    // The handler only logs; the connection is disposed when the using block ends
                    // either way.
                    connection.ServiceClosed += ServiceConnection_ServiceClosed;

                    // Connecting can fail, for example when the package is not installed. That
                    // surfaces as a status, which is logged and turned into null.
                    AppServiceConnectionStatus status = await connection.OpenAsync();
                    if (status != AppServiceConnectionStatus.Success)
                    {
                        // Could not connect
                        Logs.Log("LSMCommandControl LSMCommandAsync Connected status: " + status.ToString());
                        return null;
                    }
                    else
                    {
                        AppServiceResponse response = await connection.SendMessageAsync(inputs);

                        // A non-Success status means no usable message came back, so Message is
                        // not read in that case.
                        if (response.Status != AppServiceResponseStatus.Success)
                        {
                            Logs.Log("LSMCommandControl LSMCommandAsync Response failed");
                            return null;
                        }

                        // Requiring Result here lets every caller index response["Result"] without
                        // a missing-key exception.
                        if (!response.Message.ContainsKey("Result"))
                        {
                            Logs.Log("LSMCommandControl LSMCommandAsync Response result error");
                            return null;
                        }

                        outputs = response.Message;
                    }
                }
            }
            catch (Exception ex)
            {

                // Exceptions from opening or sending are logged and become null, so callers treat
                // them like a failed connection.
                Logs.Log("LSMCommandControl LSMCommandAsync Exception: " + ex.Message);
                return null;
            }
            return outputs;
        }

        private static void ServiceConnection_ServiceClosed(AppServiceConnection sender, AppServiceClosedEventArgs args)
        {
            Logs.Log("LSMCommandControl ServiceConnection_ServiceClosed");
        }
    }
}
