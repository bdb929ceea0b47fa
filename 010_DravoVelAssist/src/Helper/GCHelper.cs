/*
 * Forces a full garbage collection and waits for finalizers, then on Windows NT asks the OS to
 * trim the process working set. Cracker repeats this on a background task until Stop is called.
 */
using DravoVel.Framework;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace DravoVel.Assist.Helper
{
    public class GCHelper
    {
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        private static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);

        public static void FlushMemory()
        {
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    Process currentProcessInfo = Process.GetCurrentProcess();
                    if (currentProcessInfo != null)
                    {
                        Logs.Log($"GCHelper.cs FlushMemory" + $"currentProcessInfo:{currentProcessInfo}");
                        // Passing -1 for both sizes tells Windows to remove as many pages as
                        // possible from the working set.
                        SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
                    }
                    else
                    {
                        Logs.Log("GCHelper.cs FlushMemorycurrentProcessInfo:NULL,NULL,NULL!!!");
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Log("GCHelper.cs FlushMemoryMessage:" + ex.Message);
            }
        }

        /// <summary>
        /// Starts at most one loop at a time, because enable is static and shared by all instances;
        /// sleepSpan is in seconds, so the default flushes about every 50 seconds.
        /// </summary>
        public void Cracker(int sleepSpan = 50)
        {
            if (enable) return;
            enable = true;
            Task.Factory.StartNew(() =>
            {
                while (enable)
                {
                    try
                    {
                        FlushMemory();
                        Thread.Sleep(TimeSpan.FromSeconds(sleepSpan));
                    }
                    catch { }
                }
            });
        }

        static bool enable = false;
        public void Stop()
        {
            // The loop exits the next time it checks the flag, after its current sleep ends.
            enable = false;
        }
    }
}
