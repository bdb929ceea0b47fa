using NAudio.CoreAudioApi;
using DravoVel.Framework;

namespace DravoVel.Assist.Native
{
    public static class LocalDeviceNative
    {
        /// <summary>
        /// Stays false until Init finds an active capture endpoint.
        /// </summary>
        public static bool _isMicrophoneExist = false;
        private static MMDevice mMicrophoneDevice = null;

        /// <summary>
        /// 获取麦克风设备
        /// </summary>
        public static void Init()
        {
            try
            {
                // Runs the lookup only once; after a device is found, later calls skip straight to
                // setting _isMicrophoneExist from the stored device.
                if (mMicrophoneDevice == null)
                {
                    IEnumerable<MMDevice> speakDevices = new Func<MMDevice[]>(new MMDeviceEnumerator().
                            EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).ToArray)();
                    Logs.Log($"LocalDeviceNative Init speakDevices.Count={speakDevices.Count()}");
                    if (speakDevices.Count() > 0)
                    {
                        // The first active capture endpoint is taken; order is whatever the
                        // enumerator returns.
                        mMicrophoneDevice = speakDevices.ToList()[0];
                        _isMicrophoneExist = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // On any enumeration failure the device is cleared, so the setters and getters
                // below become no-ops.
                mMicrophoneDevice = null;
            }

            _isMicrophoneExist = mMicrophoneDevice != null;
        }

        /// <summary>
        /// 设置系统麦克风音量
        /// </summary>
        /// <param name="volume">音量:(0-100)</param>
        public static void SetCurrentMicrophoneVolume(int volume)
        {
            if (mMicrophoneDevice == null) return;
            // Acts on the capture device picked in Init; 0-100
            // maps to 0.0-1.0, for example 50 gives 0.5.
            mMicrophoneDevice.AudioEndpointVolume.MasterVolumeLevelScalar = volume / 100.0f;
        }

        /// <summary>
        /// 设置系统麦克风静音
        /// </summary>
        /// <param name="isMutl">true 开启静音;false 关闭静音</param>
        public static void SetCurrentMicrophoneMute(bool isMutl)
        {
            if (mMicrophoneDevice == null) return;
            mMicrophoneDevice.AudioEndpointVolume.Mute = isMutl;
        }


        /// <summary>
        /// 获取系统麦克风音量
        /// </summary>
        /// <returns>音量(0-100)的字符串</returns>
        public static string GetCurrentMicrophoneVolume()
        {
            try
            {
                if (mMicrophoneDevice == null) return string.Empty;
                // Returns the scalar times 100 as text, for example 0.5 gives "50"; empty when
                // there is no device and "0" on failure.
                return (mMicrophoneDevice.AudioEndpointVolume.MasterVolumeLevelScalar * 100.0f).ToString();
            }
            catch (Exception ex)
            {
                return "0";
            }
        }

        /// <summary>
        /// 获取系统麦克风音量状态
        /// </summary>
        /// <returns>未静音时返回true</returns>
        public static bool GetCurrentMicrophoneMute()
        {
            try
            {
                if (mMicrophoneDevice == null) return false;
                // Inverted: true means not muted, and false covers both muted and no device.
                return !mMicrophoneDevice.AudioEndpointVolume.Mute;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
