/*
 * Entry point that keeps one instance per executable path. Main logs, parses command-line
 * key/value pairs, and then looks for another process with the same name and executable file. If
 * none is found, it starts the WPF App with the pairs. If one is found, it finds top-level windows
 * with a fixed title and sends the pairs as JSON to the first window owned by that process, then
 * exits. If the lookup itself throws, Main exits without doing either.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace DravoVel.TostNotification
{
    public class EntryPoint
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Any exception escaping startup is swallowed, so the process ends quietly with no
            // error dialog.
            try
            {
                Logs.Log($"Enter TostTool.");
                List<CommandLineData> commandArgs = GetCommandLineArgs();
                (bool getRunningInstance,System.Diagnostics.Process instance) = GetRunningInstance(); 
                // The result is false only when enumerating processes threw; true with a null
                // instance means no other copy is running.
                if(!getRunningInstance)
                {
                    Logs.Log("GetRunning process failed, exit process.");
                    return;
                }
                if (instance == null)
                {
                    Logs.Log("To run.");
                    var app = new App(commandArgs);
                    // The app exits when the main window closes.
                    app.ShutdownMode = ShutdownMode.OnMainWindowClose;
                    app.Run();
                }
                else
                {                   
                    HandleRunningInstance(instance, commandArgs);
                }
            }
            catch (Exception)
            {
            }
        }
        public static (bool,System.Diagnostics.Process) GetRunningInstance()
        {
            try
            {
                var current = System.Diagnostics.Process.GetCurrentProcess();
                Logs.Log($"CurrentProcess.Id={current.Id}, ProcessName={current.ProcessName}");

                var processes = System.Diagnostics.Process.GetProcessesByName(current.ProcessName);
                foreach (var process in processes)
                {
                    
                    // Matching both the name and the full executable path excludes a same-named
                    // program elsewhere. Reading MainModule of a process this one cannot access
                    // throws, which lands in the catch and yields (false, null).
                    if (process.Id != current.Id && process.MainModule.FileName == current.MainModule.FileName)
                    {
                        Logs.Log("GetRunningInstance .");
                        return (true,process);
                    }
                }                
            }
            catch(Exception e)
            {
                Logs.Log($"GetRunningInstance exception msg is {e.Message}.");
                return (false,null);
            }
            Logs.Log("GetRunningInstance End.");
            return (true,null);
        }

        private static void HandleRunningInstance(System.Diagnostics.Process instance, List<CommandLineData> commandArgs)
        {
            Logs.Log($"HandleRunningInstance begin.");
            // Several top-level windows may share the title, so each is checked against the
            // running instance's id.
            List<IntPtr> processList = FindWindowsByWindowName("WinToastForDravoVel");

            foreach(var p in processList)
            {
                NativeHelper.GetWindowThreadProcessId(p, out int pid);
                if (pid == instance.Id)
                {
                    // The whole argument list is sent as one JSON array, such as
                    // [{"key":"K","value":"V"}].
                    string jsonStr = JsonConvert.SerializeObject(commandArgs);
                    NativeHelper.SendMessage((int)p, jsonStr);
                    Logs.Log("Has send.");
                    // Stops after the first match; if no window matches, nothing is sent and the
                    // process simply ends.
                    return;
                }
            }
        }

        private static List<IntPtr> FindWindowsByWindowName(string windowName)
        {
            Logs.Log($"FindWindowsByWindowName begin.");
            if (string.IsNullOrEmpty(windowName))
            {             
                return null;
            }
            var windows = new List<IntPtr>();
            IntPtr hwnd = IntPtr.Zero;
            // Each found handle is passed back as the starting point of the next search, so the
            // loop collects every match until the call returns zero.
            do
            {
                hwnd = NativeHelper.FindWindowEx(IntPtr.Zero, hwnd, null, windowName);
                if (hwnd != IntPtr.Zero)
                {
                    windows.Add(hwnd);
                }
            }
            while (hwnd != IntPtr.Zero);
            Logs.Log($"FindWindowsByWindowName end.");
            return windows;
        }
        private static List<CommandLineData> GetCommandLineArgs()
        {
            Logs.Log($"GetCommandLineArgs begin.");
            // Element 0 is the executable path, and it only becomes a key if it equals a known
            // command name.
            string[] commandArgs = Environment.GetCommandLineArgs();
            if (commandArgs != null && commandArgs.Length > 0)
            {
                List<CommandLineData> list = new List<CommandLineData>();
                bool isKey = false;
                // A pair is formed from a known key followed by a non-key. With K1 and K2 as
                // command names, [exe, K1, K2, v] gives one pair (K2, v): K1 sets isKey, K2 leaves
                // it set, and v pairs with the preceding K2. A value with no key before it is
                // skipped.
                for (int i = 0; i < commandArgs.Length; i++)
                {
                    bool isCommandKey = IsCommandLineKey(commandArgs[i]);
                    if (!isKey)
                    {
                        if (isCommandKey)
                        {
                            isKey = isCommandKey;
                        }
                    }
                    else
                    {
                        if (!isCommandKey)
                        {
                            list.Add(new CommandLineData
                            {
                                Key = commandArgs[i - 1],
                                Value = commandArgs[i],
                            });
                            isKey = false;
                        }
                    }
                }
                Logs.Log($"GetCommandLineArgs commands : " + JsonConvert.SerializeObject(list) + ".");
                return list;
            }
            Logs.Log($"GetCommandLineArgs return null.");
            return null;
        }
        private static bool IsCommandLineKey(string arg)
        {
            try
            {
                // Collects the public static const fields of CommandNames and compares arg with
                // their values' text using exact, case-sensitive ordinal equality. The IsLiteral
                // and not IsInitOnly test excludes static readonly fields.
                var fieldInfo = typeof(CommandNames).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).Where(f => f.IsLiteral && !f.IsInitOnly).ToList().FirstOrDefault(c => c.GetRawConstantValue().ToString() == arg);
                return fieldInfo != null ? true : false;
            }
            catch (Exception)
            {
            }
            return false;
        }


        private static readonly string ClassName = nameof(EntryPoint); 
    }
}
