/*
 * Talks to a separate update service through its own UpdateServiceCommandNative instance,
 * independent of the one in MainServiceCommandControl. It adds or removes the single "OTAStatus"
 * handler and sends cancel and restart notifications. It also reports whether that native
 * connection finished initializing.
 */
using DravoVel.Framework;

namespace DravoVel.Communication.Service
{
    public class UpdateServiceCommandControl
    {
        private static readonly UpdateServiceCommandNative _serviceCommand = new UpdateServiceCommandNative();

        public static ServiceCommandCode RegisterUpdateHandle(Pipe_CallBack callback)
        {
            ServiceCommandCode result = _serviceCommand.RegisterHandler("OTAStatus", callback);
            return result;
        }

        public static ServiceCommandCode CancelUpdate()
        {
            ServiceCommandCode result = _serviceCommand.NotifyMethod("CancelUpdate", "{}");
            return result;
        }

        /// <summary>
        /// Removes the "OTAStatus" handler that RegisterUpdateHandle registers.
        /// </summary>
        public static ServiceCommandCode UnregisterUpdateHandle()
        {
            ServiceCommandCode result = _serviceCommand.UnregisterHandler("OTAStatus");
            return result;
        }
        public static ServiceCommandCode RestartAPP()
        {
            ServiceCommandCode result = _serviceCommand.NotifyMethod("RestartMainUI","{}");
            return result;
        }
        /// <summary>
        /// Returns true only when CheckInitializationStatus returns Success. Any other code gives
        /// false.
        /// </summary>
        public static bool ConnectService()
        {
            if (_serviceCommand.CheckInitializationStatus() == ServiceCommandCode.Success)
                return true;
            else
                return false;
        }
    }
}
