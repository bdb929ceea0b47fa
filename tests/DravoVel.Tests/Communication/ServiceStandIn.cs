using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DravoVel.Tests.Communication
{
    /// <summary>
    /// Runs the built service stand-in (stubs/DravoVel.Utility) as a process on a socket folder of its own.
    /// libIpcClient reads that folder from DRAVOVEL_IPC_DIR, which .NET's Environment does not pass to native
    /// code, so it is set with setenv. Tests that reach the service join the "Service" collection.
    /// </summary>
    public sealed class ServiceStandIn : IDisposable
    {
        public readonly string Dir = Directory.CreateTempSubdirectory("dravovel-").FullName;
        public string UpdatePackage => Path.Combine(Dir, "DravoVel_2.1.0.zip");
        public string AccountStatus => Path.Combine(Dir, "account.json");
        static readonly string Dll = Find();
        Process _process;

        public ServiceStandIn()
        {
            File.WriteAllBytes(UpdatePackage, new byte[300_000]);
            setenv("DRAVOVEL_IPC_DIR", Dir, 1);
            Start();
        }

        public void Start()
        {
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{Dll}\" startservice")
            {
                RedirectStandardOutput = true
            };
            info.Environment["DRAVOVEL_IPC_DIR"] = Dir;
            info.Environment["DRAVOVEL_UPDATE_PACKAGE"] = UpdatePackage;
            info.Environment["TMPDIR"] = Dir;
            info.Environment["DRAVOVEL_ACCOUNT_STATUS"] = AccountStatus;
            _process = Process.Start(info);
            _process.StandardOutput.ReadLine();
        }

        public void Stop()
        {
            _process.Kill();
            _process.WaitForExit();
        }

        /// <summary>The notifications the service got, one "time, pipe, method, message" line each.</summary>
        public string[] Notifications()
        {
            var log = Path.Combine(Dir, "DravoVel.Utility.log");
            return File.Exists(log) ? File.ReadAllLines(log) : [];
        }

        public void Dispose()
        {
            Stop();
            Directory.Delete(Dir, true);
        }

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        // Built through the test project's reference: artifacts bin/DravoVel.Utility/<pivot>, or stubs/DravoVel.Utility/bin.
        static string Find()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                foreach (var part in new[] { Path.Combine(dir.FullName, "DravoVel.Utility"), Path.Combine(dir.FullName, "stubs", "DravoVel.Utility") })
                {
                    if (Directory.Exists(part))
                    {
                        return Directory.EnumerateFiles(part, "DravoVel.Utility.dll", SearchOption.AllDirectories)
                            .Where(dll => File.Exists(Path.ChangeExtension(dll, ".runtimeconfig.json"))).OrderByDescending(File.GetLastWriteTimeUtc).First();
                    }
                }
            }
            throw new FileNotFoundException("DravoVel.Utility.dll");
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceStandIn>
    {
    }
}
