using System.Diagnostics;

namespace DravoVel.Tests.Launcher
{
    /// <summary>
    /// Runs the built DravoVel.Launcher.exe under Mono and Xvfb in a folder of its own (a copy of its build output,
    /// with libIpcClient.so and the service stand-in as DravoVel.Utility.exe) and reads what the stand-in received.
    /// Xvfb has no tray, so a small harness (Harness.cs.txt, built with mcs, not part of this project) runs the
    /// launcher's Main in its process and drives the tray icon and its menu from stdin.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        static readonly string Build = FindLauncher();
        readonly string _dir = Directory.CreateTempSubdirectory("dv-launcher-").FullName;
        Process _harness;

        public LauncherTests()
        {
            foreach (var file in Directory.GetFiles(Build))
                File.Copy(file, Path.Combine(_dir, Path.GetFileName(file)));
            Run("mcs", $"-r:System.Windows.Forms -r:System.Drawing -out:\"{_dir}/Harness.exe\" \"{Path.Combine(SourceDir(), "Harness.cs.txt")}\"");
        }

        [Fact]
        public void ServiceReady_TrayComesUp_AndStartupNoticeIsSent()
        {
            StartService();

            Assert.Equal("tray visible=True icon=16x16 menu=退出", StartLauncher());
            Assert.True(WaitFor(() => Notified("AppStart")), "no AppStart notice");
        }

        [Fact]
        public void ServiceDown_LauncherStartsStandIn_ThenNotifies()
        {
            StartLauncher();

            Assert.True(WaitFor(() => Notified("AppStart")), "the stand-in was not started or not notified");
        }

        [Fact]
        public void LeftClick_StartsMainProgramWithTrayLaunch()
        {
            // The main program (WPF) can't run here: this one records its arguments.
            var winUi = Path.Combine(_dir, "DravoVel.WinUI.exe");
            File.WriteAllText(winUi, "#!/bin/sh\necho \"$@\" > \"$0.args\"\n");
            File.SetUnixFileMode(winUi, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            StartService();
            StartLauncher();

            _harness.StandardInput.WriteLine("click");

            var args = Path.Combine(_dir, "DravoVel.WinUI.exe.args");
            Assert.True(WaitFor(() => File.Exists(args) && File.ReadAllText(args) == "dravovel:traylaunch\n"), "DravoVel.WinUI.exe not started");
        }

        [Fact]
        public void Exit_SendsAppExit_AndEndsMainProgram()
        {
            // A process named DravoVel.WinUI (a copy of sleep) stands for the running main program.
            var winUiCopy = Path.Combine(_dir, "DravoVel.WinUI");
            File.Copy("/bin/sleep", winUiCopy);
            using var winUi = Process.Start(winUiCopy, "600");
            StartService();
            StartLauncher();
            Assert.True(WaitFor(() => Notified("AppStart")), "no AppStart notice");

            _harness.StandardInput.WriteLine("exit");

            Assert.True(winUi.WaitForExit(10000), "DravoVel.WinUI still runs");
            Assert.True(_harness.WaitForExit(10000), "the launcher did not end");
            Assert.True(WaitFor(() => Notified("AppExit")), "no AppExit notice");
        }

        public void Dispose()
        {
            if (_harness != null && !_harness.HasExited)
            {
                // A launcher still running would count as another copy for the next test's launcher.
                _harness.StandardInput.Close();
                if (!_harness.WaitForExit(10000))
                    _harness.Kill(true);
            }
            // Whatever runs from the test's folder: the stand-in, DravoVel.WinUI.
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    if (process.MainModule?.FileName?.StartsWith(_dir) == true)
                        process.Kill();
                }
                catch (Exception)
                {
                }
            }
            Directory.Delete(_dir, true);
        }

        void StartService()
        {
            var info = new ProcessStartInfo(Path.Combine(_dir, "DravoVel.Utility.exe"), "startservice") { RedirectStandardOutput = true };
            info.Environment["DRAVOVEL_IPC_DIR"] = _dir;
            // Its knowledge-base database too stays in this folder, apart from the other tests' stand-in.
            info.Environment["XDG_DATA_HOME"] = Path.Combine(_dir, "data");
            Process.Start(info).StandardOutput.ReadLine();
        }

        /// <summary>Starts the launcher through the harness and returns its first line: the tray icon and its menu.</summary>
        string StartLauncher()
        {
            // The launcher's single-instance check counts processes of its own name, which under Mono is the runtime's:
            // a copy of mono named after this folder keeps other Mono programs and test runs out of the count.
            var mono = Path.Combine(_dir, Path.GetFileName(_dir));
            File.Copy("/usr/bin/mono-sgen", mono);
            var info = new ProcessStartInfo("xvfb-run", $"-a \"{mono}\" Harness.exe")
            {
                WorkingDirectory = _dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            info.Environment["DRAVOVEL_IPC_DIR"] = _dir;
            info.Environment["XDG_DATA_HOME"] = Path.Combine(_dir, "data");
            _harness = Process.Start(info);
            var line = _harness.StandardOutput.ReadLineAsync();
            Assert.True(line.Wait(30000), "the launcher showed no tray icon");
            return line.Result;
        }

        bool Notified(string method)
        {
            var log = Path.Combine(_dir, "DravoVel.Utility.log");
            return File.Exists(log) && File.ReadAllLines(log).Any(line => line.Split('\t')[2] == method);
        }

        static bool WaitFor(Func<bool> condition) => SpinWait.SpinUntil(condition, 10000);

        static void Run(string file, string args)
        {
            using var process = Process.Start(file, args);
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string path = "") => Path.GetDirectoryName(path);

        // The test project references 004 only to have it built: artifacts bin/004_DravoVelLauncher/<pivot>,
        // or 004_DravoVelLauncher/bin/<config>/net48; its build lays libIpcClient.so and DravoVel.Utility.exe beside it.
        static string FindLauncher()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var part = Path.Combine(dir.FullName, "004_DravoVelLauncher");
                if (Directory.Exists(part))
                {
                    return Directory.EnumerateFiles(part, "DravoVel.Launcher.exe", SearchOption.AllDirectories)
                        .Select(Path.GetDirectoryName).Where(d => File.Exists(Path.Combine(d, "libIpcClient.so")))
                        .OrderByDescending(d => File.GetLastWriteTimeUtc(Path.Combine(d, "DravoVel.Launcher.exe"))).First();
                }
            }
            throw new FileNotFoundException("DravoVel.Launcher.exe");
        }
    }
}
