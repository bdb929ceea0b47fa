/*
 * Streams recorded PCM audio to an HTTP recognition endpoint in timed batches. SendVideoData
 * queues buffers under a lock. StartVideo waits for the previous sender, resets the session id,
 * package counter and end flag, then starts the sender loop. Every 1.2 s the loop drains the queue
 * into one buffer and posts it as a multipart form with the package number and end flag.
 * Recognized text comes back through ResponseMessageNoticeEvent. StopVideo raises the end flag and
 * queues one byte, so the next post is marked final and then the loop ends.
 */
using DravoVel.Framework;
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using DravoVel.Framework.Extension;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Linq;
using Newtonsoft.Json;
using DravoVel.Model.Entity.CloudVoice.STTModel;

namespace DravoVel.Assist.CloudVoice.STTConvertText
{
    public class VideoEvritraService : ISTTConvertTextService
    {
        /// <summary>
        /// Sent as both "sessionid" and "ixid"; fixed for one StartVideo session.
        /// </summary>
        private string _sessionId;

        private string _url = "https://asr.voice.example/lasf/cloudasr";

        /// <summary>
        /// Package number, reset to 1 per session and raised after every post. The value 1 also
        /// selects the four-byte prefix on the audio.
        /// </summary>
        private int _count;

        /// <summary>
        /// 0 while streaming, 1 after StopVideo. It is posted as the "over" field, and
        /// SendDataAsync uses it to end the loop.
        /// </summary>
        private int _over;

        private bool _isStart;

        /// <summary>
        /// Shared by the caller's thread and the sender loop. Every access that changes it locks on
        /// the queue itself.
        /// </summary>
        Queue<byte[]> _sendQueue = new Queue<byte[]>();

        /// <summary>
        /// Reused buffer touched only by the sender loop, cleared before each batch.
        /// </summary>
        List<byte> byteList = new List<byte>();

        /// <summary>
        /// Starts as a completed task, so the first StartVideo does not block on the await.
        /// </summary>
        private Task _sendTask = Task.CompletedTask;

        public event Action<string> ResponseMessageNoticeEvent;
        public event Action OnCloseNoticeEvent;

        public async Task<bool> StartVideo()
        {
             // Returns false if setup throws, since _isStart is only set inside the try. The
             // sender of the previous session ends before this one starts.
             _isStart = false;
             await _sendTask;
              await Task.Run(async ()=>
              {
                   try
                  {
                            _sessionId =DateTime.Now.CurrentTimeStamp().ToString();
                     _count = 1;
                     _over = 0;
                     // Drops buffers left over from a previous session so they are not sent under
                     // the new session id.
                     lock (_sendQueue) _sendQueue.Clear();
                     _isStart = true;
                    SendData();
                  }
                  catch (Exception e)
                  {
                      Logs.Log(@$"VideoEvritraService StartVideo error:{e.Message}");
                  }
              });
            return _isStart;
        }

        private void SendData()
        {
              _sendTask = Task.Run(async () =>
              {
                  try
                  {
                      // While the queue is empty this loop continues straight away without
                      // sleeping, so it polls continuously until audio arrives or _isStart clears.
                      while (_isStart)
                      {
                          if (_sendQueue == null || _sendQueue.Count == 0) continue;
                          byteList.Clear();
                          lock (_sendQueue)
                          {
                              while (_sendQueue.Count > 0)
                              {
                                  var bytes = _sendQueue.Dequeue();
                                  this.byteList.AddRange(bytes);
                              }
                          }

                          // The post is not awaited, so batch pacing comes only from the sleep
                          // below, not from how long each request takes.
                          this.SendDataAsync(this.byteList.ToArray());
                          // Batching interval: with audio arriving in 100 ms chunks, about twelve
                          // chunks are joined into each post.
                          Thread.Sleep(1200);
                      }
                      // Any buffers queued after the last batch are discarded once the loop stops.
                      lock (_sendQueue) _sendQueue.Clear();
                  }
                  catch (Exception e)
                  {

                  }
              });
        }

        private async Task SendDataAsync(byte[] videoByte)
        {
            // Clearing _isStart here makes the post carrying over=1 the last one the loop sends.
            if (_over == 1)
               _isStart = false;
            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("channel", "dravovel");
                client.DefaultRequestHeaders.Add("evritraKey", "YOUR_VOICE_KEY");
                client.DefaultRequestHeaders.Add("secretKey", "YOUR_SECRET_KEY");
                using (var content = new MultipartFormDataContent())
                {
                    var audioFormatContent = new StringContent("pcm_16000_16bit_sample");
                    content.Add(audioFormatContent, "audioFormat");

                    var overContent = new StringContent(_over.ToString());
                    content.Add(overContent, "over");

                    var packageidContent = new StringContent(_count.ToString());
                    content.Add(packageidContent, "packageid");

                    var sceneContent = new StringContent("short");
                    content.Add(sceneContent, "scene");

                    var sessionIdContent = new StringContent(_sessionId);
                    content.Add(sessionIdContent, "sessionid");

                    var ixidContent = new StringContent(_sessionId);
                    content.Add(ixidContent, "ixid");

                    // The first package of a session gets four fixed bytes in front of the audio;
                    // later packages are raw. For example, a 3200-byte first batch is posted as
                    // 3204 bytes.
                    if (_count == 1)
                    {
                        byte[] dataBytes = new byte[videoByte.Length + 4];
                        dataBytes[0] = 5;
                        dataBytes[1] = 0x00;
                        dataBytes[2] = 0x00;
                        dataBytes[3] = 0x00;
                        videoByte.CopyTo(dataBytes, 4);
                        var voiceContent = new ByteArrayContent(dataBytes);
                        voiceContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/i7-voice");
                        content.Add(voiceContent, "voice-data", @"video.dat");
                    }
                    else
                    {
                        var voiceContent = new ByteArrayContent(videoByte);
                        voiceContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/i7-voice");
                        content.Add(voiceContent, "voice-data", @"video.dat");
                    }

                    // Raised before the await, so a batch posted while this request is still
                    // pending already carries the next number.
                    _count += 1;
                    var response = await client.PostAsync(_url, content);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        try
                        {
                            var responseModel=result.DeserializeByJsonNet<VideoEvritraResponseModel>();
                            // Only a parsed, non-empty RawText reaches subscribers; anything else
                            // is logged with the raw body and session id.
                            if (ResponseMessageNoticeEvent != null && responseModel!=null && !string.IsNullOrEmpty(responseModel.RawText))
                            {
                                ResponseMessageNoticeEvent.Invoke(responseModel.RawText);
                            }
                            else
                            {
                                Logs.Log("VideoEvritraService SendVideoData  content is null: " + result + "  sessionId: " + _sessionId);
                            }
                            
                        }
                        catch (Exception e)
                        {

                        }

                    }

                    // Non-success responses are disposed here without any logging or event.
                    response.Dispose();
                }
            }

        }


        /// <summary>
        /// Null or empty buffers are ignored, and the result is always true whether or not a
        /// session is running.
        /// </summary>
        public bool SendVideoData(byte[] videoByte)
        {
            if(videoByte!=null && videoByte.Length>0)
                lock (_sendQueue) _sendQueue.Enqueue(videoByte);
            return true;
        }

        public async Task<bool> StopVideo()
        {
            await Task.Run(async () =>
            {
                try
                {
                    // The zero byte makes sure the queue is non-empty, so the loop performs one
                    // more post carrying over=1 even when no audio is pending.
                    byte[] arr = new byte[1];
                    _over =1;
                    SendVideoData(arr);
                }
                catch (Exception ex)
                {
                    Logs.Log(@$"VideoEvritraService StopVideo error:{ex.Message}");
                    _isStart=false;
                }
            });
            // Returns true at once, without waiting for the final post or its response.
            return true;
        }
    }
}
