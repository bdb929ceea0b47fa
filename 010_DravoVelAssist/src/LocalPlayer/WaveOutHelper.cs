/*
 * Plays synthesized speech on output device 0 through a cached instance. StartVideo hands a whole
 * text to a new TTSConvertVoiceHelper; RealTimePlay starts one for streamed text, which
 * AddRealTimeTextContent feeds with punctuation-delimited fragments and StopRealTimeWaveOut
 * finishes. Both run a background loop that dequeues hex-encoded MP3 clips from the helper's
 * output queue, plays each to the end, and probes connectivity every 31 iterations. When its
 * conditions fail, each loop stops the helper, clears the queues and raises OnFinishEvent.
 */
using DravoVel.Assist.CloudVoice.TTSConvertVoice;
using DravoVel.Assist.Helper;
using DravoVel.Assist.LocalFile;
using DravoVel.Assist.Network;
using NAudio.Wave;
using System.Text.RegularExpressions;

namespace DravoVel.Assist.LocalPlayer
{
    /// <summary>
    /// Mp3播放
    /// </summary>
    public class WaveOutHelper
    {
        public event Action OnFinishEvent;
        private TTSConvertVoiceHelper _tTSConvertVoiceHelper;
        /// <summary>
        /// Both queues belong to the helper and are fetched after each new helper is created; the
        /// output queue holds hex strings of MP3 clips and is locked when dequeued.
        /// </summary>
        private Queue<string> _outputQueue;
        private Queue<string> _inputQueue;
        /// <summary>
        /// Collects complete fragments split out by AddRealTimeTextContent; the whole queue is
        /// passed to the helper.
        /// </summary>
        private Queue<string> _TempAddContentQueue;
        /// <summary>
        /// Streamed text after the last separator, not yet handed to the helper.
        /// </summary>
        private string _inputRealTimeString;
        private bool _isStart;
        /// <summary>
        /// Set true only by StopWaveOut and reset by RealTimePlay; the RealTimePlay loop checks it
        /// to cut off a clip, while StartVideo checks _isStart instead.
        /// </summary>
        private bool _isManualStop;
        private static readonly object _locker = new object();
        private static WaveOutHelper _service;
        /// <summary>
        /// Public and writable; the loops set it false once NetworkTool reports no connection,
        /// which ends the current loop at its next check.
        /// </summary>
        public bool IsConnectedToInternet = true;
        /// <summary>
        /// Double-checked caching, but the constructor is public, so new WaveOutHelper() builds a
        /// separate instance that does not share this one's state.
        /// </summary>
        public static WaveOutHelper GetInstance()
        {
            if (_service == null)
            {
                lock (_locker)
                {
                    if (_service == null)
                    {
                        _service = new WaveOutHelper();
                    }
                }
            }

            return _service;
        }

        public WaveOutHelper()
        {
            _isStart = false;
            _TempAddContentQueue = new Queue<string>();
            _inputRealTimeString = string.Empty;
        }

        /// <summary>
        /// Clears both queues under their own locks; the null checks cover the time before any
        /// helper has supplied them. No await inside, so it runs synchronously.
        /// </summary>
        private async void InitQueue()
        {
            try
            {
                if (_inputQueue != null) lock (_inputQueue) _inputQueue.Clear();
                if (_outputQueue != null) lock (_outputQueue) _outputQueue.Clear();
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// 一次性播放所有文字
        /// </summary>
        public void StartVideo(string content)
        {
            // Any pending streamed fragment is dropped before whole-text playback starts.
            _inputRealTimeString = string.Empty;

            // Returns at once; playback runs on a thread-pool task, and completion is signalled
            // only through OnFinishEvent.
            Task.Run(() =>
            {
                try
                {
                    int i = 0;
                    IsConnectedToInternet = true;
                    // Clears the previous helper's queues before the fields are pointed at the new
                    // helper's queues.
                    InitQueue();
                    _tTSConvertVoiceHelper = new TTSConvertVoiceHelper();
                    _tTSConvertVoiceHelper.AddContent(content);

                    _inputQueue = _tTSConvertVoiceHelper?.GetInQueue();
                    _outputQueue = _tTSConvertVoiceHelper?.GetOutQueue();

                    _tTSConvertVoiceHelper?.StartTTSConvertVideo();
                    _tTSConvertVoiceHelper?.TTSConvertVideoAsync();

                    // Raised only after the helper is started, because the loop condition requires
                    // it.
                    _isStart = true;

                    // Continues while connected and not stopped, either while the helper reports
                    // IsStart or while clips remain, so audio already produced still plays after
                    // conversion ends.
                    while (IsConnectedToInternet && (_tTSConvertVoiceHelper != null && _tTSConvertVoiceHelper.IsStart && _isStart || (_outputQueue?.Count > 0 && _isStart)))
                    {
                        Thread.Sleep(1);

                        try
                        {
                            // After more than 30 iterations, idle ones included, the network is
                            // probed: success resets the count, failure clears
                            // IsConnectedToInternet and ends the loop.
                            i++;
                            if (i > 30)
                            {
                                if (NetworkTool.IsConnectedToInternet())
                                {
                                    i = 0;
                                }
                                else
                                {
                                    IsConnectedToInternet = false;
                                }
                            }

                            if (_outputQueue.Count == 0) continue;
                            string clip;
                            // The unlocked Count check avoids locking when empty; TryDequeue under
                            // the lock covers the queue emptying in between.
                            lock (_outputQueue) { if (!_outputQueue.TryDequeue(out clip)) continue; }
                            // FromHexString throws on odd length or non-hex characters; the inner
                            // catch swallows that and the loop moves on to the next clip.
                            using (var stream = new MemoryStream(Convert.FromHexString(clip), true))
                            {
                                // 1. 读取内存流中的 MP3 数据
                                using (var readerRaw = new Mp3FileReader(stream))
                                using (var wavePlayer = new WaveOutEvent
                                {
                                    DeviceNumber = 0
                                })
                                using (var warveStream = new BlockAlignReductionStream(readerRaw))
                                using (var conversionStream = new WaveFormatConversionStream(
                                           new WaveFormat(16000, 16, 2),
                                           warveStream))
                                {
                                    // Decoded MP3 is block-aligned and converted to 16 kHz, 16-bit
                                    // stereo PCM, and a new player is created and disposed for
                                    // every clip.
                                    wavePlayer.Init(conversionStream);
                                    wavePlayer.Play();

                                    // Blocks this task until the clip ends, polling every 1 ms;
                                    // clearing _isStart stops the player mid-clip and the outer
                                    // condition then ends the session.
                                    while (wavePlayer.PlaybackState == PlaybackState.Playing)
                                    {
                                        if (!_isStart)
                                        {
                                            wavePlayer.Stop();
                                        }

                                        Thread.Sleep(1);
                                    }
                                }
                            }
                        }
                        catch (Exception x)
                        {

                        }
                    }

                    // However the loop ended, the helper is stopped, queues cleared and
                    // GCHelper.FlushMemory called before OnFinishEvent; the helper field stays set
                    // here.
                    _isStart = false;

                    _tTSConvertVoiceHelper?.StopTTSConvertVideo();
                    InitQueue();
                    GCHelper.FlushMemory();
                    OnFinishEvent?.Invoke();
                }
                catch (Exception ex)
                {

                }

                return;
            });
        }

        /// <summary>
        /// Sets the flags both loops watch, clears queues and pending text, then stops and drops
        /// the helper; with no helper it returns before raising OnFinishEvent, and false suppresses
        /// the event.
        /// </summary>
        public void StopWaveOut(bool isFinishEvent = true)
        {
            try
            {
                _isStart = false;
                _inputRealTimeString = string.Empty;
                _isManualStop = true;

                InitQueue();
                _TempAddContentQueue?.Clear();

                if (_tTSConvertVoiceHelper == null) return;

                _tTSConvertVoiceHelper?.StopTTSConvertVideo();
                _tTSConvertVoiceHelper = null;

                if (isFinishEvent)
                {
                    OnFinishEvent?.Invoke();
                }
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// 将gpt中的流式输出传输到这里，结束时再停止
        /// </summary>
        public void AddRealTimeTextContent(string content)
        {
            try
            {
                // The new chunk is appended and the whole buffer split on runs of Chinese and
                // ASCII punctuation and line breaks. Example: "Hi. How are" gives ["Hi", " How
                // are"]; "Hi" is queued and " How are" stays pending. If the buffer ends with a
                // separator, as in "Hi. Bye.", the split ends with an empty string, every
                // non-empty piece is queued and the buffer is cleared.
                _inputRealTimeString += content;

                var normalContentList = Regex.Split(_inputRealTimeString, "[、，。；,\\r\\n?？.”!！“']+")?.ToList();

                // With no separator the list has one element, nothing is queued and text keeps
                // accumulating.
                if (normalContentList?.Count > 1)
                {
                    if (string.IsNullOrEmpty(normalContentList.LastOrDefault()))
                    {
                        normalContentList?.ForEach(x =>
                        {
                            if (!string.IsNullOrEmpty(x))
                            {
                                _TempAddContentQueue.Enqueue(x);
                            }
                        });
                        _inputRealTimeString = string.Empty;
                    }
                    else
                    {
                        for (int i = 0; i < normalContentList.Count - 1; i++)
                        {
                            if (!string.IsNullOrEmpty(normalContentList[i]))
                            {
                                _TempAddContentQueue.Enqueue(normalContentList[i]);
                            }
                        }

                        _inputRealTimeString = normalContentList.LastOrDefault()!;
                    }

                    // While no helper exists, split pieces stay in _TempAddContentQueue and are
                    // passed along on a later call once one does.
                    _tTSConvertVoiceHelper?.AddContent(_TempAddContentQueue);
                }
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// 实时接收文本并播放
        /// </summary>
        public void RealTimePlay(string content)
        {
            // Seeds the pending text; the loop keeps running while this string is non-empty, so
            // the session lives until it is cleared.
            _inputRealTimeString = content;

            Task.Run(() =>
            {
                try
                {
                    int i = 0;
                    IsConnectedToInternet= true;
                    // _isStart is raised again after the helper starts; _isManualStop is reset so
                    // an earlier StopWaveOut does not cut off this session.
                    _isStart = false;
                    _isManualStop = false;
                    InitQueue();

                    _tTSConvertVoiceHelper = new TTSConvertVoiceHelper();

                    _inputQueue = _tTSConvertVoiceHelper?.GetInQueue();
                    _outputQueue = _tTSConvertVoiceHelper?.GetOutQueue();

                    _tTSConvertVoiceHelper?.StartTTSConvertVideo();
                    _tTSConvertVoiceHelper?.TTSConvertRealTimeVideoAsync();

                    _isStart = true;

                    // Runs while connected and any of these holds: pending text, _isStart, queued
                    // output or input, or the helper reporting IsBeing; after StopRealTimeWaveOut
                    // clears _isStart and the text, it drains what the helper still has.
                    while (IsConnectedToInternet && (!string.IsNullOrEmpty(_inputRealTimeString) || _isStart || (_outputQueue?.Count > 0) || (_inputQueue?.Count > 0) || (_tTSConvertVoiceHelper != null && _tTSConvertVoiceHelper.IsBeing)))
                    {
                        Thread.Sleep(1);

                        try
                        {
                            i++;
                            if (i > 30)
                            {
                                if (NetworkTool.IsConnectedToInternet())
                                {
                                    i = 0;
                                }
                                else
                                {
                                    IsConnectedToInternet = false;
                                }
                            }

                            if (_outputQueue?.Count == 0) continue;
                            string clip;
                            lock (_outputQueue) { if (!_outputQueue.TryDequeue(out clip)) continue; }
                            using (var stream = new MemoryStream(Convert.FromHexString(clip), true))
                            {
                                // 1. 读取内存流中的 MP3 数据
                                using (var readerRaw = new Mp3FileReader(stream))
                                using (var wavePlayer = new WaveOutEvent
                                {
                                    DeviceNumber = 0
                                })
                                using (var warveStream = new BlockAlignReductionStream(readerRaw))
                                using (var conversionStream = new WaveFormatConversionStream(
                                           new WaveFormat(16000, 16, 2),
                                           warveStream))
                                {
                                    wavePlayer.Init(conversionStream);
                                    wavePlayer.Play();

                                    while (wavePlayer.PlaybackState == PlaybackState.Playing)
                                    {
                                        // A manual stop halts the current clip and clears both
                                        // queues on each 1 ms poll until the player reports
                                        // stopped.
                                        if (_isManualStop)
                                        {
                                            wavePlayer.Stop();
                                            InitQueue();
                                        }

                                        Thread.Sleep(1);
                                    }
                                }
                            }
                        }
                        catch (Exception x)
                        {

                        }
                    }

                    // A null helper means StopWaveOut already dropped it and raised its own event
                    // if asked, so this path returns without raising OnFinishEvent.
                    if (_tTSConvertVoiceHelper == null) return;

                    _tTSConvertVoiceHelper?.StopTTSConvertVideo();
                    _tTSConvertVoiceHelper = null;
                    InitQueue();

                    OnFinishEvent?.Invoke();
                }
                catch (Exception ex)
                {

                }
            });
        }

        /// <summary>
        /// The caller returns at once; after one second _isStart is cleared, any pending tail
        /// fragment is handed to the helper as a final piece, and the pending text is emptied,
        /// leaving the RealTimePlay loop to run only while the helper or queues still have work.
        /// </summary>
        public async void StopRealTimeWaveOut()
        {
            await Task.Delay(1000);

            _isStart = false;

            if (!string.IsNullOrEmpty(_inputRealTimeString))
            {
                _tTSConvertVoiceHelper?.AddContent(_inputRealTimeString);
            }

            _inputRealTimeString = string.Empty;
        }
    }
}
