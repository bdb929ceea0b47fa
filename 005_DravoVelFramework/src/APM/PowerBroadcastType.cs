namespace DravoVel.Framework.APM
{
    /// <summary>
    /// Power broadcast types handed to PowerManager.DeviceNotifyCallback (same values as its PBT_ constants).
    /// </summary>
    public enum PowerBroadcastType
    {
        PBT_APMQUERYSUSPEND = 0,
        PBT_APMQUERYSUSPENDFAILED = 2,
        PBT_APMSUSPEND = 4,
        PBT_APMRESUMECRITICAL = 6,
        PBT_APMRESUMESUSPEND = 7,
        PBT_APMBATTERYLOW = 9,
        PBT_APMPOWERSTATUSCHANGE = 10,
        PBT_APMOEMEVENT = 11,
        PBT_APMRESUMEAUTOMATIC = 0x12,
        PBT_POWERSETTINGCHANGE = 0x8013,
    }
}
