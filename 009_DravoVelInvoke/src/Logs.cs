/*
 * Buffers log lines in memory and appends them to a daily file from a single background worker.
 * Log timestamps each entry, queues it and signals an auto-reset event. The worker, started once
 * by the static constructor, wakes on each signal and drains the whole queue into a date-named
 * file. Nothing here creates the log folder, so files appear only when it already exists.
 */
namespace DravoVel.Invoke
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Threading;

    public class Logs
    {
        private static string LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "AI Now", "Log");
        private static AutoResetEvent Event = new AutoResetEvent(false);
        private static ConcurrentQueue<string> LogList = new ConcurrentQueue<string>();

        public static bool Enable = true;

        
        static Logs()
        {
            ThreadPool.QueueUserWorkItem(args => 
            {
                while (Event.WaitOne())
                {
                    // Returning ends the worker for good, so any later entries stay queued and are
                    // never written.
                    if (!Enable)
                    {
                        return;
                    }

                    if (!Directory.Exists(LogFilePath))
                    {
                        return;
                    }

                    DateTime now = DateTime.Now;
                    String filename = $"{now.ToString("yyyy_MM_dd")}_EvritraDravoVelInvoke.log";
                    String logFile = Path.Combine(LogFilePath, filename);

                    string log;
                    // Draining until empty means several signals that merged into one wake-up
                    // still write every entry.
                    while (LogList.TryDequeue(out log))
                    {
                        try
                        {
                            File.AppendAllText(logFile, log, System.Text.Encoding.UTF8);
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

            // Example: at 14:03:07.125 the text "ready" becomes "14:03:07.125:ready" followed by
            // CRLF.
            string fullLog = $"{DateTime.Now.ToString("HH:mm:ss.fff")}:{log}\r\n";
            LogList.Enqueue(fullLog);
            Event.Set();
        }
    }
}
