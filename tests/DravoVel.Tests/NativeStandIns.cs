using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DravoVel.Tests
{
    /// <summary>
    /// AppConfiguration and 008 LocalConfig import "kernel32.dll" with DllImportSearchPath.System32, which makes .NET on
    /// Linux skip the program's folder: the INI stand-in (stubs/kernel32) is loaded from the test output instead.
    /// </summary>
    static class NativeStandIns
    {
        [ModuleInitializer]
        internal static void Register()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (_, e) => Use(e.LoadedAssembly);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Use(assembly);
            }
        }

        static void Use(Assembly assembly)
        {
            if (assembly.GetName().Name is "DravoVel.Framework" or "DravoVel.TostNotification")
            {
                NativeLibrary.SetDllImportResolver(assembly, Resolve);
            }
        }

        static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? searchPath) =>
            name.StartsWith("kernel32") ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libkernel32.dll.so")) : IntPtr.Zero;
    }
}
