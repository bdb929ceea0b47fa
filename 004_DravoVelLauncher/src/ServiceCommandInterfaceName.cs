namespace DravoVel.Launcher
{
    /// <summary>
    /// Method names sent over the pipe; they must match the service's names exactly.
    /// </summary>
    internal static class ServiceCommandInterfaceName
    {
        /// <summary>
        /// App start up
        /// </summary>
        public const string APP_STARTUP = "AppStart";
        /// <summary>
        /// App exit
        /// </summary>
        public const string APP_EXIT = "AppExit";
        /// <summary>
        /// Service ready
        /// </summary>
        public const string APP_SERVICEREADY = "IsServiceReady";
    }
}
