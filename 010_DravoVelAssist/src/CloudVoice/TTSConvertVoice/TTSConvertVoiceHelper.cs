/*
 * Turns queued text into speech audio through signed HTTP requests. AddContent splits text at
 * punctuation and queues the pieces, and StartTTSConvertVideo sets the flag that both workers
 * check, so it must come first. TTSConvertVideoAsync converts pieces until the input queue is
 * empty. TTSConvertRealTimeVideoAsync keeps polling until StopTTSConvertVideo and exposes IsBeing
 * while a piece is in flight. Each piece is signed by GetTTSConvertVideoModel and posted with a
 * bearer token. The audio fragments in the streamed reply are joined into one output-queue entry
 * per piece, which callers read through GetOutQueue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DravoVel.Assist.CloudVoice.CloudToken;
using DravoVel.Assist.Encryption;
using DravoVel.Assist.Network;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Extension;
using DravoVel.Model.Entity.CloudVoice.TTSModel;
using static System.Net.Mime.MediaTypeNames;

namespace DravoVel.Assist.CloudVoice.TTSConvertVoice
{
    public class TTSConvertVoiceHelper
    {
        /// <summary>
        /// Locked on itself by AddContent, the workers and InitQueue. GetInQueue hands out this
        /// same live instance.
        /// </summary>
        private Queue<string> _inputQueue;
        private Queue<String> _outputQueue;

        private bool _isStart;
        /// <summary>
        /// In the real-time worker, true only between dequeuing a non-empty piece and the end of
        /// its request.
        /// </summary>
        private bool _isBeing;


        public bool IsStart
        {
            get { return _isStart; }
            set { _isStart = value; }
        }

        public bool IsBeing
        {
            get { return _isBeing; }
            set { _isBeing = value; }
        }

        /// <summary>
        /// The same value goes into both the signed string and the request body.
        /// </summary>
        private string _voiceId="6";

        public TTSConvertVoiceHelper()
        {
            _inputQueue = new Queue<string>();
            _outputQueue = new Queue<string>();
            _isStart = false;

        }

        private string GetTTSConvertVideoModel(string content)
        {
            try
            {
                var timestamp=DateTime.Now.CurrentTimeStamp().ToString();
                var strBuilder = new StringBuilder();
                // Keys are appended in a fixed order with the text unencoded, e.g.
                // "appId=A&merchantId=M&sign_type=RSA2&text=Hi&timestamp=T&voiceId=6". The body
                // below carries the same values and the same timestamp.
                strBuilder.Append("appId=").Append(ConstHelper.AppId)
                    .Append("&merchantId=").Append(ConstHelper.MerchantId)
                    .Append("&sign_type=").Append(ConstHelper.SignType)
                    .Append("&text=").Append(content).Append("&timestamp=").Append(timestamp)
                    .Append("&voiceId=").Append(_voiceId);
                string sign=  RSAEncrypt.GetRSAEncrypt(strBuilder.ToString());
                var ttsModel = new TTSConvertVideoModel()
                {
                    AppId = ConstHelper.AppId,
                    MerchantId = ConstHelper.MerchantId,
                    Text = content,
                    Timestamp = timestamp,
                    Sign = sign,
                    SignType = ConstHelper.SignType,
                    VoiceId = _voiceId,
                };
                return ttsModel.SerializeByJsonNet();
            }
            catch (Exception e)
            {
                
            }

            // On any failure the caller gets an empty string and posts it as the body.
            return string.Empty;
        }


        public void StartTTSConvertVideo()
        {
            // Only sets the flag; a worker still has to be started separately.
            _isStart = true;
        }

        public async Task TTSConvertVideoAsync()
        {
            await Task.Run(async () =>
            {
                // Queue<T> is not thread-safe, so dequeues here and AddContent share a lock on
                // _inputQueue.
                while (_isStart && _inputQueue?.Count > 0)
                {
                    try
                    {
                        Thread.Sleep(1);
                        if (_inputQueue == null || _inputQueue.Count == 0) continue;
                        string content;
                        lock (_inputQueue) { if (!_inputQueue.TryDequeue(out content)) continue; }
                        if (string.IsNullOrEmpty(content)) continue;
                        var httpRequest = new HttpRequest(ConstHelper.TTSConvertVoiceUrl);
                        httpRequest.HttpWebRequest.ContentType = "application/json";
                        // A missing token returns from the whole worker, leaving the remaining
                        // pieces queued. The delay and flag reset after the loop are then skipped,
                        // so _isStart stays true.
                        var accessToken= ClondTokenHelper.GetAccessToken();
                        if (string.IsNullOrEmpty(accessToken))
                        {
                            Logs.Log("TTSConvertVoiceHelper TTSConvertVideoAsync token is null");
                            return;
                        }
                        httpRequest.HttpWebRequest.Headers.Add("Authorization", "bearer " + accessToken);
                        var body = GetTTSConvertVideoModel(content);

                        var responseModel = await httpRequest.PostSrtingRequestAsync(body, false);
                        if (responseModel.StatusCode == Enums.HttpStatusCode.Success)
                        {
                            if (responseModel.Result != null)
                            {
                                // The reply is split on "data:" event markers, and each part that
                                // parses with a non-empty Audio adds its text in order. For
                                // example, parts carrying A1 and A2 give the single entry "A1A2".
                                List<string> lstResult = responseModel.Result.Split("data:")?.ToList();
                                if (lstResult == null) continue;
                                string tempContent = string.Empty;
                                lstResult?.ForEach(x =>
                                {
                                    var ob = x.DeserializeByJsonNet<TTSConvertVideoResponseModels>();
                                    if (x != null)
                                    {
                                        if (!string.IsNullOrEmpty(ob?.Audio))
                                            tempContent += ob.Audio;
                                    }

                                });

                                // A piece whose reply holds no audio adds nothing to the output
                                // queue.
                                if (string.IsNullOrEmpty(tempContent)) continue;
                                lock (_outputQueue) _outputQueue.Enqueue(tempContent);
                            }
                            else
                            {
                                // With no Result the worker stops only if there is no refresh
                                // token. Otherwise it moves on, and the current piece is not
                                // retried.
                                if (string.IsNullOrEmpty(ClondTokenHelper.GetRefreshToken()))
                                {
                                    return;
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
                // After the queue drains, the worker waits one second and then clears the start
                // flag itself.
                await Task.Delay(1000);
                _isStart = false;
            });
        }

        public async Task TTSConvertRealTimeVideoAsync()
        {
            await Task.Run(async () =>
            {
                // Runs until _isStart is cleared externally; an empty queue only makes it poll
                // again every 1 ms.
                _isBeing = false;
                while (_isStart)
                {
                    try
                    {
                        Thread.Sleep(1);
                        _isBeing = false;
                        if (_inputQueue == null || _inputQueue.Count == 0) continue;
                        string content;
                        lock (_inputQueue) { if (!_inputQueue.TryDequeue(out content)) continue; }
                        if (string.IsNullOrEmpty(content)) continue;
                        _isBeing = true;
                        var httpRequest = new HttpRequest(ConstHelper.TTSConvertVoiceUrl);
                        httpRequest.HttpWebRequest.ContentType = "application/json";
                        var accessToken = ClondTokenHelper.GetAccessToken();
                        if (string.IsNullOrEmpty(accessToken))
                        {
                            Logs.Log("TTSConvertVoiceHelper TTSConvertRealTimeVideoAsync token is null");
                            // Without a token the loop breaks and the worker ends, while _isStart
                            // stays set.
                            break;
                        }
                        httpRequest.HttpWebRequest.Headers.Add("Authorization", "bearer " + accessToken);
                        var body = GetTTSConvertVideoModel(content);
                        var responseModel = await httpRequest.PostSrtingRequestAsync(body, false);
                        if (responseModel.StatusCode == Enums.HttpStatusCode.Success)
                        {
                            if (responseModel.Result != null)
                            {
                                List<string> lstResult = responseModel.Result.Split("data:")?.ToList();
                                if(lstResult==null) continue;
                                string tempContent = string.Empty;
                                lstResult?.ForEach(x =>
                                {
                                    var ob = x.DeserializeByJsonNet<TTSConvertVideoResponseModels>();
                                    if (x != null)
                                    {
                                        if (!string.IsNullOrEmpty(ob?.Audio))
                                            tempContent += ob.Audio;
                                    }

                                });

                                if (string.IsNullOrEmpty(tempContent)) continue;
                                lock (_outputQueue) _outputQueue.Enqueue(tempContent);
                              }
                            else
                            {
                                if (string.IsNullOrEmpty(ClondTokenHelper.GetRefreshToken()))
                                {
                                    // Ends the real-time worker when a reply has no Result and no
                                    // refresh token is available.
                                    break;
                                }
                            }

                        }

                        _isBeing = false;
                    }
                    catch (Exception e)
                    {
                        _isBeing = false;
                    }

                    _isBeing = false;
                }
            });
        }

     

        public void AddContent(string content)
        {
            try
            {
                if (string.IsNullOrEmpty(content))
                    return;
                // Splits on runs of Chinese and ASCII commas, full stops, semicolons, question and
                // exclamation marks, quotes and line breaks. For example, "你好，世界。" gives "你好",
                // "世界" and a trailing "", and the workers skip the empty piece.
                var lstResult = Regex.Split(content, @"[、，。；,\r\n?？.”!！“']+")?.ToList();
                if (lstResult == null) return;
                lstResult.ForEach(x =>
                {
                    lock (_inputQueue) _inputQueue.Enqueue(x);
                });

            }
            catch (Exception e)
            {

            }
        }

        public void AddContent(Queue<string> contentQueue)
        {
            try
            {
                // The caller's queue is drained until empty, and its items are queued as-is
                // without any splitting.
                if (contentQueue == null || contentQueue.Count == 0) return;
                while (contentQueue?.Count > 0)
                {
                    lock (_inputQueue) _inputQueue.Enqueue(contentQueue.Dequeue());
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Returns the live queue, so changes made by the caller affect what the workers read.
        /// </summary>
        public Queue<string> GetInQueue()
        {
            return _inputQueue;
        }

        private void InitQueue()
        {
            try
            {
                // Each queue is cleared under its own lock, the same lock the producers and
                // workers take.
                lock (_inputQueue) _inputQueue.Clear();
                lock (_outputQueue) _outputQueue.Clear();
            }
            catch (Exception e)
            {

            }
        }

        public void StopTTSConvertVideo()
        {
            // The flag is cleared first so running loops exit on their next check, then both
            // queues are emptied.
            _isStart = false;
            InitQueue();
        }

        /// <summary>
        /// Returns the live output queue; entries are joined audio strings, one per converted
        /// piece.
        /// </summary>
        public Queue<String> GetOutQueue()
        {
            return _outputQueue;
        }
    }
}
