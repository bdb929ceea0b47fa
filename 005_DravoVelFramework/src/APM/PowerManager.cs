/*
 * Subscribes to Windows suspend and resume notifications through Powrprof.dll and re-raises each
 * one as a .NET event. RegisterPowerManager puts a delegate to DeviceNotifyCallback into a
 * subscribe structure and registers it. Windows then calls that method with an event code, which
 * is cast to PowerBroadcastType and passed to PBTChanged handlers.
 */
using System;
using System.Runtime.InteropServices;

namespace DravoVel.Framework.APM
{
    public class PowerManager
    {
        // Power Broadcast values
        private const int PBT_APMBATTERYLOW = 9;
        private const int PBT_APMOEMEVENT = 11;
        private const int PBT_APMPOWERSTATUSCHANGE = 10;
        private const int PBT_APMQUERYSUSPEND = 0;
        private const int PBT_APMQUERYSUSPENDFAILED = 2;
        private const int PBT_APMRESUMEAUTOMATIC = 0x12;
        private const int PBT_APMRESUMECRITICAL = 6;
        private const int PBT_APMRESUMESUSPEND = 7;
        private const int PBT_APMSUSPEND = 4;
        private const int PBT_POWERSETTINGCHANGE = 0x8013;

        /// <summary>
        /// Holds the callback delegate handed to Windows; as a field it stays referenced for the
        /// life of this object.
        /// </summary>
        private DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS _recipient;

        public event EventHandler<PowerEventArgs> PBTChanged;

        [DllImport("Powrprof.dll", EntryPoint = "PowerRegisterSuspendResumeNotification", SetLastError = true)]
        private static extern uint PowerRegisterSuspendResumeNotification(uint flags, ref DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS receipient, ref IntPtr registrationHandle);

        [DllImport("Powrprof.dll", EntryPoint = "PowerUnregisterSuspendResumeNotification", SetLastError = true)]
        private static extern uint PowerUnregisterSuspendResumeNotification(IntPtr registrationHandle);

        /// <summary>
        /// Flag telling the registration call that the recipient is a callback structure rather
        /// than a window handle.
        /// </summary>
        private const Int32 DEVICE_NOTIFY_CALLBACK = 2;
        private IntPtr _powerEventRegisterHandle = IntPtr.Zero;

        public void RegisterPowerManager(IntPtr handle)
        {
            Logs.Log($"PowerManager PowerManager Init");

            _powerEventRegisterHandle = handle;
            _recipient.Callback = DeviceNotifyCallback;
            // The handle field is passed by ref, so the value stored from the argument is
            // overwritten with the registration handle Windows returns.
            PowerRegisterSuspendResumeNotification(DEVICE_NOTIFY_CALLBACK, ref _recipient, ref _powerEventRegisterHandle);
        }

        private int DeviceNotifyCallback(IntPtr context, int type, IntPtr setting)
        {
            Logs.Log($"PowerManager.DeviceNotifyCallback Type: {type}");

            // The sender is null, so handlers get only the event code; the int is cast without
            // checking it against defined enum values.
            PBTChanged?.Invoke(null, new PowerEventArgs((PowerBroadcastType)type));

            return 0;
        }

    }

    public class PowerEventArgs : EventArgs
    {
        public PowerBroadcastType Type { get; private set; }
        public PowerEventArgs(PowerBroadcastType type)
        {
            Type = type;
        }
    }

    internal struct DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS
    {
        public DeviceNotifyCallbackRoutine Callback;
        public IntPtr Context;
    }

    internal delegate int DeviceNotifyCallbackRoutine(IntPtr context, int type, IntPtr setting);
}
