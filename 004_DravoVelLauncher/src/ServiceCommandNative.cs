/*
 * Talks to a background service over a named pipe through native IpcClient.dll calls and maps each
 * outcome to a ServiceCommandCode. CallMethod and NotifyMethod both begin with
 * CheckInitializationStatus, which initializes and connects the pipe once per process and caches
 * that success in a static flag under a lock. A failed call or notification starts the service
 * utility in the background, so a later request may find it running, but the failing request still
 * returns an error code. Failures before the pipe call return their code without launching
 * anything.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace DravoVel.Launcher
{
    /// <summary>
    /// Success is zero and every failure code is negative.
    /// </summary>
    internal enum ServiceCommandCode : int
    {
        Success = 0,
        ParametersInvalid = -1000,
        InitializationError = -999,
        ConnectionError = -998,
        NotifyError = -997,
        CallMethosError = -996,
        RegisterHandleError = -995
    }

    internal class ServiceCommandNative
    {
        private static readonly string _pipeName = "DRAVOVEL_SERVICE";
        private static readonly object _lock = new object();
        /// <summary>
        /// Set only after both IpcInit and IpcConnect succeed, and never reset in this class.
        /// Because it is static, every instance shares it.
        /// </summary>
        private static bool _isInitialize;

        [DllImport("IpcClient.dll")]
        public static extern bool IpcInit(string pipeName);
        [DllImport("IpcClient.dll")]
        public static extern bool IpcConnect(string pipeName);
        [DllImport("IpcClient.dll")]
        public static extern bool IpcNotifyMethod(string pipeName, string methodName, byte[] msg);
        [DllImport("IpcClient.dll")]
        public static extern bool IpcCallMethod(string pipeName,string method_name, byte[] msg, byte[] respString, int size, int timeout);

        [DllImport("IpcClient.dll")]
        public static extern bool IpcRelease();

        /// <summary>
        /// Runs under _lock so concurrent callers cannot initialize twice. A failed init or connect
        /// leaves the flag false, so the next call tries both steps again. Exceptions, such as a
        /// DLL that cannot be loaded, come back as InitializationError.
        /// </summary>
        internal ServiceCommandCode CheckInitializationStatus()
        {
            do
            {
                ServiceCommandCode code = ServiceCommandCode.Success;
                lock (_lock)
                {
                    try
                    {
                        Logs.Log($"ServiceCommandNative CheckInitializationStatus Initialize: {_isInitialize}");
                        if (_isInitialize)
                            return ServiceCommandCode.Success;

                        bool result = IpcInit(_pipeName);
                        Logs.Log($"ServiceCommandNative CheckInitializationStatus Init: {result}");
                        if (result)
                        {
                            result = IpcConnect(_pipeName);
                            Logs.Log($"ServiceCommandNative CheckInitializationStatus Connect: {result}");
                            if (result)
                            {
                                _isInitialize = true;
                                return ServiceCommandCode.Success;
                            }
                            else
                            {
                                code = ServiceCommandCode.ConnectionError;
                            }
                        }
                        else
                        {
                            code = ServiceCommandCode.InitializationError;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logs.Log($"ServiceCommandNative CheckInitializationStatus Exception: {ex.Message}");
                        return ServiceCommandCode.InitializationError;
                    }
                }
                return code;
            } while (false);
        }

        /// <summary>
        /// Sends methodName with a UTF-8 payload and waits up to timeout for the reply.
        /// receiveMessage is changed only on success, so on failure the caller keeps its earlier
        /// value. A blank method name is rejected only after the connection is set up.
        /// </summary>
        internal ServiceCommandCode CallMethod(ref string receiveMessage, string methodName, string message = "{}", int timeout = 6000)
        {
            try
            {
                ServiceCommandCode code = CheckInitializationStatus();
                if (code != ServiceCommandCode.Success)
                    return code;

                if (string.IsNullOrWhiteSpace(methodName))
                {
                    return ServiceCommandCode.ParametersInvalid;
                }

                int size = 1000000;
                int num = 2;
                // The reply buffer is 2 * 1,000,000 = 2,000,000 bytes, allocated anew on each
                // call.
                num *= size;
                byte[] messageBytes = Encoding.UTF8.GetBytes(message);
                byte[] receiveMessages = new byte[num];
                bool result = IpcCallMethod(_pipeName, methodName, messageBytes, receiveMessages, num, timeout);
                Logs.Log($"ServiceCommandNative CallMethod {methodName} : {result} ");
                if (result)
                {
                    receiveMessage = Encoding.UTF8.GetString(receiveMessages);
                    // The whole buffer is decoded, so the unused zero bytes after the reply become
                    // '\0' characters, which this trim removes.
                    receiveMessage = receiveMessage.TrimEnd('\0');
                }
                else
                {
                    code = ServiceCommandCode.CallMethosError;
                    LaunchService();
                }
                Logs.Log($"ServiceCommandNative CallMethod {methodName} : {receiveMessage}");
                return code;
            }
            catch (Exception ex)
            {
                Logs.Log($"ServiceCommandNative CallMethod Exception: {ex.Message}");
                // Any exception, including one from decoding, is logged and reported as
                // NotifyError.
                return ServiceCommandCode.NotifyError;
            }
        }

        internal ServiceCommandCode NotifyMethod(string methodName, string message = "{}")
        {
            try
            {
                ServiceCommandCode code = CheckInitializationStatus();
                if (code != ServiceCommandCode.Success)
                    return code;

                // Unlike CallMethod, an empty or whitespace message is rejected too.
                if (string.IsNullOrWhiteSpace(methodName) || string.IsNullOrWhiteSpace(message))
                {
                    return ServiceCommandCode.ParametersInvalid;
                }

                byte[] messageBytes = Encoding.UTF8.GetBytes(message);
                bool result = IpcNotifyMethod(_pipeName, methodName, messageBytes);
                Logs.Log($"ServiceCommandNative NotifyMethod {methodName} : {result}");
                if (!result)
                {
                    LaunchService();
                    code = ServiceCommandCode.NotifyError;
                }
                return code;
            }
            catch (Exception ex)
            {
                Logs.Log($"ServiceCommandNative NotifyMethod Exception: {ex.Message}");
                return ServiceCommandCode.NotifyError;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its outcome. The start runs on
        /// the thread pool, and a missing executable is skipped with only a log line.
        /// </summary>
        private static async void LaunchService()
        {
            await Task.Run(()=> {
                string serviceUtilityStr = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoVel.Utility.exe");
                Logs.Log($"ServiceCommandNative LaunchService Path: {serviceUtilityStr}");
                if (!File.Exists(serviceUtilityStr))
                    return;

                try
                {
                    // Process.Start returns without waiting for the utility to finish.
                    System.Diagnostics.Process.Start(serviceUtilityStr, "startservice");
                }
                catch (Exception ex)
                {
                    Logs.Log($"ServiceCommandNative LaunchService Exception: {ex.Message}");
                }
            });
        }
    }
}
