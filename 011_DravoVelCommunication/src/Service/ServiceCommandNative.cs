/*
 * Wraps a native IPC client library so that a subclass only has to name its pipe. Each call or
 * notification first lazily initializes and connects that pipe once per instance. It then converts
 * the string payload to UTF-8 bytes for the native call and maps the bool result to a
 * ServiceCommandCode. Replies come back either through a preallocated buffer or through a
 * callback. When a native call, notification or registration reports failure, a helper executable
 * is launched in the background and the error code is returned without a retry.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DravoVel.Framework;
namespace DravoVel.Communication.Service
{
    internal abstract class ServiceCommandNative
    {
        /// <summary>
        /// Static, so initialization of every subclass instance, main and update pipes alike, is
        /// serialized through this one lock.
        /// </summary>
        private static readonly object _lock = new();

        /// <summary>
        /// Per instance: set only after both IpcInit and IpcConnect succeed and never reset in this
        /// class, so a later pipe failure does not cause a reinitialization.
        /// </summary>
        private bool _isInitialize = false;

        /// <summary>
        /// Each import returns a success bool, and all but IpcRelease take the pipe name, so one
        /// native library serves every subclass's pipe.
        /// </summary>
        [DllImport("IpcClient.dll")]
        public static extern bool IpcInit(string pipeName);

        [DllImport("IpcClient.dll")]
        public static extern bool IpcConnect(string pipeName);

        /// <summary>
        /// Copies the reply into the caller's respString buffer, whose capacity is passed as size.
        /// </summary>
        [DllImport("IpcClient.dll")]
        public static extern bool IpcCallMethod(string pipeName, string method_name, byte[] msg, byte[] respString, int size, int timeout);

        /// <summary>
        /// Delivers the reply through callBack instead of a buffer; the second pointer carries the
        /// UTF-8 response text.
        /// </summary>
        [DllImport("IpcClient.dll")]
        public static extern bool IpcCallMethodEx(string pipeName, string method_name, byte[] msg,CallMethod_CallBack callBack, int timeout);

        [DllImport("IpcClient.dll")]
        public static extern bool IpcNotifyMethod(string pipeName, string methodName, byte[] msg);

        [DllImport("IpcClient.dll")]
        public static extern bool IpcRegisterHandler(string pipeName, string methodName, Pipe_CallBack callBack);

        [DllImport("IpcClient.dll")]
        public static extern bool IpcUnregisterHandler(string pipeName, string methodName);

        [DllImport("IpcClient.dll")]
        public static extern bool IpcRelease();

        protected internal abstract string GetPipeName();

        /// <summary>
        /// Double-checked lazy setup: an unlocked read returns Success once connected, otherwise
        /// IpcInit and then IpcConnect run under the lock. If init succeeds but connect fails, the
        /// next call runs IpcInit again. A missing IpcClient.dll makes the import throw
        /// DllNotFoundException, which the catch maps to InitializationError.
        /// </summary>
        internal ServiceCommandCode CheckInitializationStatus()
        {
            Logs.Log("ServiceCommandNative CheckInitializationStatus Begin");
            ServiceCommandCode res = ServiceCommandCode.Success;
            if (_isInitialize)
            {
                return res;
            }
            lock (_lock)
            {
                try
                {
                    Logs.Log("ServiceCommandNative CheckInitializationStatus Initialize: " + _isInitialize);
                    // Rechecked inside the lock so a thread that waited while another one
                    // connected skips a second init.
                    if (!_isInitialize)
                    {
                        bool init = IpcInit(GetPipeName());
                        Logs.Log("ServiceCommandNative CheckInitializationStatus Init: " + init);
                        if (init)
                        {
                            bool isconnect = IpcConnect(GetPipeName());
                            Logs.Log("ServiceCommandNative CheckInitializationStatus Connect: " + isconnect);
                            if (isconnect)
                            {
                                _isInitialize = true;
                                res = ServiceCommandCode.Success;
                            }
                            else
                            {
                                res = ServiceCommandCode.ConnectionError;
                            }
                        }
                        else
                        {
                            res = ServiceCommandCode.InitializationError;
                        }
                    }
                }
                catch(Exception ex)
                {
                    Logs.Log("ServiceCommandNative CheckInitializationStatus Exception: " + ex.Message);
                    return ServiceCommandCode.InitializationError;
                }
            }
            Logs.Log("ServiceCommandNative CheckInitializationStatus End");
            return res;
        }
        /// <summary>
        /// Synchronous request and response: it initializes, validates the method name, sends the
        /// message as UTF-8 and decodes the buffered reply into receiveMessage, which is left
        /// unchanged on failure. Unlike NotifyMethod, an empty message is allowed.
        /// </summary>
        internal ServiceCommandCode CallMethod(ref string receiveMessage, string methodName, string message = "{}", int timeout = 120)
        {
            try
            {
                ServiceCommandCode res = CheckInitializationStatus();
                if (res != ServiceCommandCode.Success)
                {
                    return res;
                }

                if (string.IsNullOrWhiteSpace(methodName))
                {
                    return ServiceCommandCode.ParametersInvalid;
                }

                // The reply capacity is 2 * 1,000,000 = 2,000,000 bytes, allocated fresh on every
                // call and passed to the native side as the limit.
                int _MsgUnits = 1*1000*1000;
                int _RespSize = 2 * _MsgUnits;
                //发送调用请求
                byte[] msg = System.Text.Encoding.UTF8.GetBytes(message);
                byte[] respString = new byte[_RespSize];
                //指针问题需要字符串转byte[]
                bool flag = IpcCallMethod(GetPipeName(), methodName, msg, respString, _RespSize, timeout);
                Logs.Log($"ServiceCommandNative CallMethod {methodName} : {flag} ");
                if (flag)
                {
                    receiveMessage = System.Text.Encoding.UTF8.GetString(respString);
                    // The zeroed buffer is decoded in full, so trimming the trailing NUL
                    // characters leaves just the reply; a 5-byte ASCII reply yields a 5-character
                    // string, not 2,000,000.
                    receiveMessage = receiveMessage.TrimEnd('\0');
                }
                else
                {
                    res = ServiceCommandCode.CallMethosError;
                    // Starts the helper in the background and returns at once; the failed call is
                    // not retried, so callers have to call again once the service is up.
                    LaunchService();
                }
                Logs.Log("ServiceCommandNative CallMethod " + methodName + " : " + receiveMessage);
                return res;
            }
            catch (Exception ex)
            {
                Logs.Log("ServiceCommandNative CallMethod Exception: " + ex.Message);
                return ServiceCommandCode.NotifyError;
            }
        }

        /// <summary>
        /// Callback variant of CallMethod with a longer default timeout: the reply arrives through
        /// a delegate rather than a fixed buffer, so there is no 2,000,000-byte limit on this side.
        /// </summary>
        internal ServiceCommandCode CallMathodEx(ref string receiveMessage, string methodName, string message = "{}", int timeout = 180)
        {
            try
            {
                ServiceCommandCode res = CheckInitializationStatus();
                if (res != ServiceCommandCode.Success)
                {
                    return res;
                }
                if (string.IsNullOrWhiteSpace(methodName))
                {
                    return ServiceCommandCode.ParametersInvalid;
                }
                byte[] msg = System.Text.Encoding.UTF8.GetBytes(message);
                // Captured by the callback; if the native call reports success without invoking
                // it, receiveMessage becomes this empty string.
                string responseMessage = string.Empty;
                // Marshal.PtrToStringUTF8 copies the text into a managed string, and a zero
                // pointer gives null, which then becomes receiveMessage.
                bool flag = IpcCallMethodEx(GetPipeName(), methodName, msg, (IntPtr reqPtr,IntPtr respPtr) => {
                    responseMessage = Marshal.PtrToStringUTF8(respPtr);
                }, timeout);
                Logs.Log($"ServiceCommandNative CallMethod {methodName} : {flag} ");
                if (flag)
                {
                    receiveMessage = responseMessage;
                }
                else
                {
                    res = ServiceCommandCode.CallMethosError;
                    LaunchService();
                }
                Logs.Log("ServiceCommandNative CallMethod " + methodName + " : " + receiveMessage);
                return res;
            }
            catch (Exception ex)
            {
                Logs.Log("ServiceCommandNative CallMethod Exception: " + ex.Message);
                return ServiceCommandCode.NotifyError;
            }
        }

        /// <summary>
        /// One-way call with no reply; unlike the call methods it rejects a blank message, so pass
        /// at least {} when there are no arguments.
        /// </summary>
        internal ServiceCommandCode NotifyMethod(string methodName, string message = "{}")
        {
            try
            {
                ServiceCommandCode res = CheckInitializationStatus();
                if (res != ServiceCommandCode.Success)
                {
                    return res;
                }
                if (string.IsNullOrWhiteSpace(methodName)|| string.IsNullOrWhiteSpace(message))
                {
                    return ServiceCommandCode.ParametersInvalid;
                }
                //转Byte[]数组的过程可能遇到非ASCII字符( 0~127以外的字符) ,例如中文字符或带音附的拉丁字母,
                //就会使问题虽均为一个位数的ASCII编码转变成 UTF8编码使用两个位数来表示
                //将byte[]数组回复成string型别时,会因两个位数的编码而成对岀现
                byte[] msg = System.Text.Encoding.UTF8.GetBytes(message);
                //指针问题需要字符串转byte[]
                bool flag = IpcNotifyMethod(GetPipeName(), methodName, msg);
                Logs.Log($"ServiceCommandNative NotifyMethod {methodName} : {flag}");
                // The helper is started and the error code is returned, but the failed
                // notification is not resent.
                if (!flag)
                {
                    LaunchService();
                    res = ServiceCommandCode.NotifyError;
                }
                return res;
            }
            catch (Exception ex)
            {
                Logs.Log("ServiceCommandNative NotifyMethod Exception: " + ex.Message);
                return ServiceCommandCode.NotifyError;
            }
        }

        /// <summary>
        /// Skips the connect step: when the instance is not yet initialized it only calls IpcInit,
        /// without checking its result and leaving _isInitialize false, so registration does not
        /// depend on a successful connect.
        /// </summary>
        internal ServiceCommandCode RegisterHandler(string methodName, Pipe_CallBack callback)
        {
            try
            {
                ServiceCommandCode res = ServiceCommandCode.Success;
                if (string.IsNullOrWhiteSpace(methodName)||null== callback)
                {
                    return ServiceCommandCode.ParametersInvalid;
                }
                if (!_isInitialize)
                {
                    IpcInit(GetPipeName());
                }
                bool flag = IpcRegisterHandler(GetPipeName(), methodName, callback);
                Logs.Log($"ServiceCommandNative RegisterHandler {methodName} : {flag}");
                if (!flag)
                {
                    LaunchService();
                    res = ServiceCommandCode.RegisterHandleError;
                }
                return res;
            }
            catch (Exception ex)
            {
                Logs.Log("ServiceCommandNative RegisterHandler Exception: " + ex.Message);
                return ServiceCommandCode.RegisterHandleError;
            }
        }

        /// <summary>
        /// Mirrors RegisterHandler, including the init-only path, and reports failure as
        /// RegisterHandleError.
        /// </summary>
        internal ServiceCommandCode UnregisterHandler(string methodName)
        {
            try
            {
                ServiceCommandCode res = ServiceCommandCode.Success;
                if (string.IsNullOrWhiteSpace(methodName))
                {
                    return ServiceCommandCode.ParametersInvalid;
                }
                if (!_isInitialize)
                {
                    IpcInit(GetPipeName());
                }
                bool flag = IpcUnregisterHandler(GetPipeName(), methodName);
                Logs.Log($"ServiceCommandNative UnregisterHandler {methodName} : {flag}");
                if (!flag)
                {
                    LaunchService();
                    res = ServiceCommandCode.RegisterHandleError;
                }
                return res;
            }
            catch (Exception ex)
            {
                Logs.Log("ServiceCommandNative UnregisterHandler Exception: " + ex.Message);
                return ServiceCommandCode.RegisterHandleError;
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and the process starts after they
        /// have already returned their error code. The executable is looked up in the app's base
        /// directory; if it is absent, nothing is started and only the path is logged.
        /// </summary>
        private static async void LaunchService()
        {
           await Task.Run(() => {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoVel.Utility.exe");
                Logs.Log("ServiceCommandNative LaunchService Path: " + path);
                if (!File.Exists(path))
                {
                    return;
                }
                try
                {
                    Process.Start(path, "startservice");
                }
                catch(Exception ex)
                {
                    Logs.Log("ServiceCommandNative LaunchService Exception: " + ex.Message);
                }
            });
        }
    }
}
