/*
 * Captures microphone audio as a process-wide singleton and streams each captured buffer to the
 * speech-to-text service. StartRecording arms a 55-second timer and asks the service to start;
 * only on success does it create a fresh WaveInEvent on device 0 at 16 kHz mono and begin capture.
 * Each DataAvailable buffer is copied and passed to SendVideoData. StopRecording, the timer and
 * the service's close notice all lead to the same teardown: timer, service, then capture device
 * under the shared lock. The timer, the close notice and a failed start also raise OnClose.
 */
using DravoVel.Assist.CloudVoice.STTConvertText;
using DravoVel.Assist.Helper;
using NAudio.Wave;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravoVel.Assist.LocalPlayer
{
    /// <summary>
    /// 麦克风录音
    /// </summary>
    public class WaveInHelper
    {
        public event Action<string> GetVoiceBase64Event;
        public event Action OnClose;
        /// <summary>
        /// Static, and used both for the singleton check and for every creation or disposal of
        /// _waveIn, so InitWaveInEvent and StopRecording do not interleave.
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// 录音对象
        /// </summary>
        private WaveInEvent _waveIn;

        /// <summary>
        /// 录音参数：16000hz,单通道,16bit
        /// </summary>
        private WaveFormat _waveFormat;

        private Queue<string> _queue;

        private bool _isRecording = false;

        /// <summary>
        /// 定时进行录音，防止因为未知原因录音一直不停止问题
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// 录音状态
        /// </summary>
        public bool RecordingState { get { return _isRecording; } }

        private static WaveInHelper _service;

        /// <summary>
        /// The unlocked null test skips the lock once an instance exists; the locked test keeps two
        /// first callers from each building one.
        /// </summary>
        public static WaveInHelper GetInstance()
        {
            if (_service == null)
            {
                lock (_locker)
                {
                    if (_service == null)
                    {
                        _service = new WaveInHelper();
                    }
                }
            }

            return _service;
        }

        private WaveInHelper()
        {
            try
            {
                _queue = new Queue<string>();

                //参数必须满足讯飞的api，讯飞官方提供的文档是16000hz、单通道、16bit，确定麦克风支持才可以相应设置
                _waveFormat = new WaveFormat(16000, 1);
                // Removing before adding leaves the handler subscribed once; the constructor is
                // private and the instance cached, so the service's close notice reaches this one
                // object.
                STTConvertTextManageServie.GetInstance().OnCloseNoticeEvent -= WaveInHelper_OnClose;
                STTConvertTextManageServie.GetInstance().OnCloseNoticeEvent += WaveInHelper_OnClose;
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// 每次打开一个连接时，自动进行一次
        /// </summary>
        private void InitTimer()
        {
            // Any earlier timer is stopped and disposed first, so a repeated start replaces rather
            // than stacks timers.
            StopAndDisposeTimer();

            try
            {
                // AutoReset repeats the timer, but the handler's StopRecording disposes it, so it
                // fires once per start.
                _timer = new Timer(55 * 1000);
                _timer.Elapsed -= _timer_Elapsed;
                _timer.Elapsed += _timer_Elapsed;
                _timer.AutoReset = true;
                _timer.Enabled = true;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 定时取消录音
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Fires on a thread-pool thread; stopping here caps one recording at about 55
                // seconds after the start request.
                StopRecording();
                OnClose?.Invoke();
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// 取消定时器
        /// </summary>
        private void StopAndDisposeTimer()
        {
            // Each step has its own try, so a failure while stopping or unhooking still lets
            // disposal and nulling run.
            try
            {
                if (_timer != null)
                {
                    _timer.Stop();
                }
            }
            catch { }

            try
            {
                if (_timer != null)
                {
                    _timer.Elapsed -= _timer_Elapsed;
                }
            }
            catch { }

            try
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
            catch
            {
                // Even if Dispose throws, the field is cleared so the next InitTimer starts from
                // nothing.
                _timer = null;
            }
        }

        /// <summary>
        /// Runs when the speech-to-text service raises its close notice; tears down capture and
        /// informs OnClose listeners.
        /// </summary>
        private void WaveInHelper_OnClose()
        {
            try
            {
                StopRecording();
                OnClose?.Invoke();
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// Releases any previous capture device under the lock (stop, unhook, dispose), nulls the
        /// field whether or not Dispose threw, then builds a new one.
        /// </summary>
        private void InitWaveInEvent()
        {
            try
            {
                lock (_locker)
                {
                    try
                    {
                        if (_waveIn != null)
                        {
                            _waveIn?.StopRecording();
                        }
                    }
                    catch (Exception x)
                    {

                    }

                    try
                    {
                        if (_waveIn != null)
                        {
                            _waveIn.DataAvailable -= WaveIn_DataAvailable;
                        }
                    }
                    catch (Exception e)
                    {

                    }

                    try
                    {
                        if (_waveIn != null)
                        {
                            _waveIn?.Dispose();
                        }
                    }
                    catch (Exception x)
                    {
                        _waveIn = null;
                    }

                    _waveIn = null;

                    _waveIn = new WaveInEvent();
                    // Device 0 is the first enumerated input device.
                    _waveIn.DeviceNumber = 0;
                    _waveIn.WaveFormat = _waveFormat;
                    _waveIn.DataAvailable -= WaveIn_DataAvailable;
                    // Unsubscribe-then-subscribe on a brand-new object leaves the handler attached
                    // once.
                    _waveIn.DataAvailable += WaveIn_DataAvailable;
                }
            }
            catch (Exception e)
            {

            }
        }



        /// <summary>
        /// 开始录音
        /// </summary>
        public async void StartRecording()
        {
            try
            {
                // Work runs on a background task and is awaited, so exceptions thrown inside it
                // reach the surrounding try block; the caller still returns before recording has
                // started.
                await Task.Run(async () =>
                {
                    // The timer is armed before the service call, so the 55-second limit also
                    // counts time spent waiting for StartVideo.
                    InitTimer();

                    // If the service does not report success, the task returns with no device
                    // created and _isRecording unchanged, while the timer armed above stays
                    // running.
                    var result = await STTConvertTextManageServie.GetInstance().StartVideo();

                    // A 20 ms pause separates the service start from opening the microphone.
                    await Task.Delay(20);

                    if (!result)
                    {
                        return;
                    }

                    InitWaveInEvent();

                    // The flag is set before capture begins; if StartRecording throws, the catch
                    // below runs StopRecording, which clears it again.
                    _isRecording = true;
                    _waveIn.StartRecording();
                });
            }
            catch (Exception ex)
            {
                // Any failure during setup unwinds through the same teardown and notifies OnClose.
                StopRecording();
                OnClose?.Invoke();
            }
        }

        /// <summary>
        /// 停止录音，录音数据将在DataAvailable中获取
        /// </summary>
        public void StopRecording()
        {
            try
            {
                // Teardown order: timer, flag and queue, the service's StopVideo, then the capture
                // device under the lock.
                StopAndDisposeTimer();

                _isRecording = false;
                _queue?.Clear();

                // StopVideo runs unconditionally, also when nothing was recording.
                STTConvertTextManageServie.GetInstance().StopVideo();

                lock (_locker)
                {
                    // Stop, unhook and dispose each get their own try so one failing step does not
                    // block the rest, and _waveIn is nulled at the end in every case.
                    try
                    {
                        if (_waveIn != null)
                        {
                            _waveIn?.StopRecording();
                        }
                    }
                    catch (Exception x)
                    {

                    }

                    try
                    {
                        if (_waveIn != null)
                        {
                            _waveIn.DataAvailable -= WaveIn_DataAvailable;
                        }
                    }
                    catch (Exception e)
                    {

                    }

                    try
                    {
                        if (_waveIn != null)
                        {
                            _waveIn?.Dispose();
                        }
                    }
                    catch (Exception x)
                    {
                        _waveIn = null;
                    }

                    _waveIn = null;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs for each filled capture buffer. e.Buffer can be larger than the recorded amount, so
        /// only BytesRecorded bytes are copied into a new array before handing them off; at 16 kHz,
        /// 16-bit mono, one second of audio is 32,000 bytes.
        /// </summary>
        private async void WaveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            try
            {
                byte[] bytes = new byte[e.BytesRecorded];
                Array.Copy(e.Buffer, bytes, e.BytesRecorded);
                STTConvertTextManageServie.GetInstance().SendVideoData(bytes);
            }
            catch (Exception x)
            {

            }
        }
    }
}
