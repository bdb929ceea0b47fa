using System.Runtime.CompilerServices;

namespace DravoVel.Tests
{
    /// <summary>
    /// The tests keep the local application data folder (AppConfiguration's client.conf and feature file, the logs) in a
    /// temporary folder of their own: .NET on Linux reads that folder from XDG_DATA_HOME each time it is asked, and
    /// AppConfiguration asks once, when it is first made.
    /// </summary>
    static class DataFolder
    {
        [ModuleInitializer]
        internal static void Use()
        {
            var dir = Directory.CreateTempSubdirectory("dravovel-data-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            AppDomain.CurrentDomain.ProcessExit += (_, _) =>
            {
                try { Directory.Delete(dir, true); } catch (IOException) { }
            };
        }
    }
}
