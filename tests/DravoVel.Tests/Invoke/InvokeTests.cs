using System.Diagnostics;

namespace DravoVel.Tests.Invoke
{
    /// <summary>
    /// Runs the built DravoVel.Invoke.dll as a process, beside the pfmService stand-in the build lays out at
    /// &lt;parent of its folder&gt;/Evritra.PFMService/pfmService.exe, and stops the pfmService it started afterwards.
    /// </summary>
    public class InvokeTests : IDisposable
    {
        static readonly string InvokeDll = FindInvoke();
        readonly List<Process> _started = new();

        [Fact]
        public void StartsPfmServiceWhenNoneRunsAndEndsOnceSeen()
        {
            Assert.Empty(Process.GetProcessesByName("pfmService"));

            Assert.True(RunInvoke(TimeSpan.FromSeconds(30)), "Invoke did not end");

            // None ran before, so each one now is Invoke's.
            _started.AddRange(Process.GetProcessesByName("pfmService"));
            Assert.Single(_started);
        }

        [Fact]
        public void EndsAtOnceWhenPfmServiceRuns()
        {
            var running = Process.Start(StandIn(InvokeDll));
            _started.Add(running);
            SpinWait.SpinUntil(() => Process.GetProcessesByName("pfmService").Length > 0, 5000);

            Assert.True(RunInvoke(TimeSpan.FromSeconds(10)), "Invoke did not end");

            Assert.Equal([running.Id], Process.GetProcessesByName("pfmService").Select(p => p.Id));
        }

        public void Dispose()
        {
            foreach (var service in _started)
            {
                service.Kill();
                service.WaitForExit();
            }
        }

        static bool RunInvoke(TimeSpan timeout)
        {
            using var invoke = Process.Start(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{InvokeDll}\"");
            if (invoke.WaitForExit(timeout))
            {
                return true;
            }
            invoke.Kill(true);
            return false;
        }

        static string StandIn(string invokeDll) =>
            Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(invokeDll)), "Evritra.PFMService", "pfmService.exe");

        // The test project references 009 only to have it built; its output sits under the same bin folder
        // (artifacts: bin/009_DravoVelInvoke/<pivot>) or in the repo (009_DravoVelInvoke/bin/<config>/<tfm>).
        static string FindInvoke()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var part = Path.Combine(dir.FullName, "009_DravoVelInvoke");
                if (Directory.Exists(part))
                {
                    return Directory.EnumerateFiles(part, "DravoVel.Invoke.dll", SearchOption.AllDirectories)
                        .Where(dll => File.Exists(StandIn(dll))).OrderByDescending(File.GetLastWriteTimeUtc).First();
                }
            }
            throw new FileNotFoundException("DravoVel.Invoke.dll");
        }
    }
}
