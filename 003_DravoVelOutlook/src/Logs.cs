/*
 * Buffers timestamped log lines in a concurrent queue and writes them from one thread-pool loop.
 * An auto-reset event wakes that loop after each Log call, so callers never touch the file
 * themselves.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;

namespace DravoVel.Outlook
{
    public class Logs
    {
        #region Private Members

        private static string LogFilePath;
        private static AutoResetEvent Event;
        private static ConcurrentQueue<string> LogList;

        #endregion Private Members

        #region Construct

        static Logs()
        {
            LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Lenovo\AI Now\Log";
            Event = new AutoResetEvent(false);
            LogList = new ConcurrentQueue<string>();

            ThreadPool.QueueUserWorkItem(args =>
            {
                // An auto-reset event may collapse several Set calls into one wake, so the inner
                // loop drains the whole queue each time.
                while (Event.WaitOne())
                {
                    if (!System.IO.Directory.Exists(LogFilePath))
                    {
                        return;
                    }
                    // The file name is fixed once per wake, so a batch queued across midnight goes
                    // entirely into the earlier day's file.
                    DateTime dateTime = DateTime.Now;
                    // One file per local day, e.g. 2024_03_05_EvritraDravoVelOutlook.log.
                    string FileName = Path.Combine(LogFilePath, dateTime.ToString("yyyy_MM_dd") + "_EvritraDravoVelOutlook.log");

                    string log;
                    while (LogList.TryDequeue(out log))
                    {

                        try
                        {
                            // A line that fails with IOException is dropped, and the loop carries
                            // on with the next one.
                            File.AppendAllText(FileName, log, Encoding.UTF8);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            });
        }

        #endregion Construct

        #region External API

        public static void Log(string log)
        {
            // Each entry gets local time to the millisecond and a CRLF ending, for example
            // "14:03:07.042:text".
            LogList.Enqueue(DateTime.Now.ToString("HH:mm:ss.fff") + ":" + log + "\r\n");
            Event.Set();
        }

        #endregion External API
    }
}
