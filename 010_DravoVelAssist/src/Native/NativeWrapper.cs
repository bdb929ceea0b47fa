/*
 * Exposes exports of the native NativeModel library to managed code: audio capture setup and
 * recording, audio device and source switching, UWP app checks, app-data and life-cycle event
 * setup, and device identity lookups. Most imports use the Cdecl convention. Strings go as UTF-16
 * where CharSet is Unicode and as ANSI where it is Ansi. The identity properties turn native char
 * pointers into managed strings, and several of them resolve to the MAC address or to empty text
 * rather than to their own native calls.
 */
using System.Runtime.InteropServices;
using Evritra.VantageService.Utilities;

namespace DravoVel.Assist.Native
{
    public static class NativeWrapper
    {
        /// <summary>
        /// The native side holds the callback as a raw function pointer, so the caller must keep
        /// the delegate instance referenced for as long as capture may call back; otherwise the
        /// garbage collector can reclaim it.
        /// </summary>
        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "Initial")]
        public static extern bool Initial([MarshalAs(UnmanagedType.FunctionPtr)] AudioCaptureCallback callback);

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Uninitial")]
        public static extern void Uninitial();

        /// <summary>
        /// Unicode CharSet passes the device IDs and the save path as UTF-16 strings.
        /// </summary>
        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "StartRecord")]
        public static extern bool StartRecord(uint captureSource, string inputDeviceID, string outputDeviceID, string savePathname);

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopRecord")]
        public static extern void StopRecord();

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "ChangeAudioDevice")]
        public static extern bool ChangeAudioDevice(uint deviceType, string deviceId);

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "ChangeAudioSource")]
        public static extern bool ChangeAudioSource(uint inputSource);

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "IsUwpAppInstalled")]
        public static extern bool IsUwpAppInstalled(string appName);

        /// <summary>
        /// No CallingConvention is given, so the platform default for DllImport applies here,
        /// unlike the Cdecl imports around it.
        /// </summary>
        [DllImport("NativeModel.dll", EntryPoint = "IsUwpApp")]
        public static extern bool IsUwpApp();

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetLocalMac")]
        public static extern IntPtr GetLocalMac();

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetDeviceSN")]
        static extern IntPtr GetDeviceSN();

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetDeviceUUID")]
        static extern IntPtr GetDeviceUUID();

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetModelVersion")]
        static extern IntPtr GetModelVersion();

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetModelName")]
        static extern IntPtr GetModelName();

        [DllImport("NativeModel.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDeviceFriendlyName")]
        public static extern IntPtr GetDeviceFriendlyName();

        /// <summary>
        /// Ansi CharSet converts the three strings to the system ANSI code page before the call.
        /// </summary>
        [DllImport("NativeModel", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "InitAppdata")]
        public static extern void InitAppdata(string appdataPath, string appName, string appVersion);

        [DllImport("NativeModel", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "GetMicBeamformingValue")]
        static extern int GetMicBeamformingValue();

        [DllImport("NativeModel", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "CreateLifeCycleEvent")]
        public static extern bool CreateLifeCycleEvent(string eventName, bool isSignaled = false);

        [DllImport("NativeModel", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "ReleaseLifeCycleEvent")]
        public static extern bool ReleaseLifeCycleEvent();

        /// <summary>
        /// Each read calls the native export again and decodes the returned pointer as an ANSI
        /// string; a null pointer gives null.
        /// </summary>
        public static string MacAddress
        {
            get
            {
                return Marshal.PtrToStringAnsi(GetLocalMac());
            }
        }
        /// <summary>
        /// DeviceSN and DeviceUUID both return MacAddress, so all three give the same text.
        /// </summary>
        public static string DeviceSN => MacAddress;

        public static string DeviceUUID => MacAddress;
        
        /// <summary>
        /// ModelVersion and ModelName are always empty strings and never reach the native library.
        /// </summary>
        public static string ModelVersion => string.Empty;

        public static string ModelName => string.Empty;

        /// <summary>
        /// The pointer is decoded as ANSI, while the import itself declares no CharSet.
        /// </summary>
        public static string DeviceFriendlyName => Marshal.PtrToStringAnsi(GetDeviceFriendlyName());

        /// <summary>
        /// 本机型号
        /// </summary>
        public static string GetDeviceModel() => DeviceInformation.Device.Smbios.Family;
    }
}
