/*
 * Makes sure a sibling service process is running, then exits. Main resolves the service
 * executable from the parent of its own folder and loops. If a process named pfmService exists, it
 * stops; otherwise it starts the executable without a window, waits one second and checks again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace DravoVel.Invoke
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Logs.Log("DravoVelStartup init");

            string directory = AppDomain.CurrentDomain.BaseDirectory;
            // Trimming the trailing separator makes GetDirectoryName return the real parent:
            // "C:\Apps\Invoke\" becomes "C:\Apps\Invoke", whose parent is "C:\Apps".
            if (directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                directory = directory[..^1];
            }

            var parent = System.IO.Path.GetDirectoryName(directory);
            Logs.Log($"DravoVelStartup StartupLLM ParentDirectory: {parent}");
            // A base folder at a drive root has no parent, so the service path cannot be built.
            if (string.IsNullOrWhiteSpace(parent))
            {
                Logs.Log($"DravoVelStartup StartupLLM ParentDirectory error");
                return;
            }

            string LLMPath = Path.Combine(parent, "Evritra.PFMService");
            string llmProcessName = Path.Combine(LLMPath, "pfmService.exe");

            Logs.Log($"DravoVelStartup StartupLLM llmProcessName: {llmProcessName}");

            while (true)
            {
                try
                {
                    // Matches any running process with this name, given without the .exe
                    // extension.
                    Process[] processes = System.Diagnostics.Process.GetProcessesByName("pfmService");
                    if (processes.Length > 0)
                    {
                        Logs.Log($"AI Now.Invoke is exist");
                        break;
                    }
                    
                    Logs.Log($"DravoVelStartup StartupLLM Not exist");

                    ProcessStartInfo info = new(llmProcessName)
                    {
                        CreateNoWindow = true,
                        WorkingDirectory = LLMPath,
                    };
                    Process.Start(info);

                    Logs.Log($"DravoVel.Invoke Process Start Path:{llmProcessName}");

                    Thread.Sleep(1000);

                }
                catch (Exception e)
                {
                    // A failed check or start is only logged, and the loop tries again.
                    Logs.Log($"DravoVelStartup StartupLLM Exception: {e.Message}");
                }
            }
        }
    }
}
