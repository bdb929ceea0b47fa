/*
 * Writes log lines in the background. Log stamps each line with the time, queues it and signals
 * the one pool thread started in the static constructor, which drains the queue into a daily file.
 * The queue and the event are the state shared between callers and that thread, and Enable stops
 * both sides.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
namespace DravoVel.Framework
{
    public class Logs
    {
        /// <summary>
        /// 日志事件参数
        /// </summary>
        public class LogArgs : EventArgs
        {
        }
        /// <summary>
        /// log文件的目录
        /// </summary>
        private static string LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "AI Now", "Log");
        /// <summary>
        /// 用于线程间通讯的事件,保证写入log时的线程安全
        /// </summary>
        private static AutoResetEvent Event = new AutoResetEvent(false);
        /// <summary>
        /// 作为记录log存储的队列
        /// </summary>
        private static ConcurrentQueue<string> LogList = new ConcurrentQueue<string>();
        /// <summary>
        /// log是否可写入的标记
        /// </summary>
        public static bool Enable = true;

        static Logs()
        {
            // One worker loops for the life of the process. Because the event auto-resets, several
            // Log calls between wakeups cause a single wake, and the inner drain picks up all
            // their lines.
            ThreadPool.QueueUserWorkItem((args) =>
            {
                while (Event.WaitOne())
                {
                    // Once Enable is false, the worker leaves its loop and does not restart, even
                    // if Enable is set back to true later.
                    if (!Enable)
                    {
                        break;
                    }

                    if (!Directory.Exists(LogFilePath))
                    {
                        Directory.CreateDirectory(LogFilePath);
                    }
                    var now = DateTime.Now;
                    // The file name uses the date at wake time, so lines queued just before
                    // midnight can land in the next day's file.
                    var logFile = Path.Combine(LogFilePath, now.ToString("yyyy_MM_dd") + "_EvritraDravoVel.log");
                    string logResult;
                    while (LogList.TryDequeue(out logResult))
                    {
                        try
                        {
                            // An IO error drops only that line, and the drain carries on with the
                            // next one.
                            File.AppendAllText(logFile, logResult, Encoding.UTF8);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            });
        }
        public static void Log(string log)
        {
            if (!Enable)
            {
                return;
            }
            // Each entry is HH:mm:ss.fff, a colon, the text and CRLF, for example
            // 09:05:03.120:started.
            LogList.Enqueue(DateTime.Now.ToString("HH:mm:ss.fff") + ":" + log + "\r\n");
            Event.Set();
        }
    }
}
