/*
 * Queues timestamped log lines from any thread and writes them from a single thread-pool worker
 * started by the static constructor. Log adds an entry and signals the event; the worker wakes,
 * drains the whole queue and appends each entry to a per-day file in the log folder. The folder is
 * never created here, so nothing is written unless it already exists.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;

namespace DravoVel.Launcher
{
    public class Logs
    {
        private static string LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "AI Now", "Log");
        private static AutoResetEvent Event = new AutoResetEvent(false);
        private static ConcurrentQueue<string> LogList = new ConcurrentQueue<string>();

        public static bool Enable = true;
        
        static Logs()
        {
            ThreadPool.QueueUserWorkItem((args) =>
            {
                // One wake can cover many Log calls, because repeated Set calls collapse into one
                // signal and the inner loop empties the queue each time.
                while (Event.WaitOne())
                {
                    if (!Enable)
                    {
                        // Returning leaves the worker loop for the rest of the process, so entries
                        // queued afterwards are not written.
                        return;
                    }
                    if (!Directory.Exists(LogFilePath))
                    {
                        return;
                    }
                    DateTime dateTime = DateTime.Now;
                    string newLogfile = Path.Combine(LogFilePath, dateTime.ToString("yyyy_MM_dd") + "_EvritraDravoVelLauncher.log");
                    string log;
                    while (LogList.TryDequeue(out log))
                    {
                        try
                        {
                            File.AppendAllText(newLogfile, log, Encoding.UTF8);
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
                return;
            // Each entry carries its own millisecond time and a CRLF, because AppendAllText adds
            // no line break.
            LogList.Enqueue(DateTime.Now.ToString("HH:mm:ss.fff") + ":" + log + "\r\n");
            Event.Set();
        }
    }
}
