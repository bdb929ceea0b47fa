// Stands in for WindowsAPICodePack Shell (Microsoft.WindowsAPICodePack.Shell and
// Shell.PropertySystem): only the members callers use. There is no Windows property store here, so a
// written property is kept where this machine keeps per-file properties: an extended attribute
// "user.<canonical property name>" on the file, multiple values joined by ';'.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        public string Path { get; }
        public ShellProperties Properties { get; }

        private ShellFile(string path)
        {
            Path = path;
            Properties = new ShellProperties(this);
        }

        public static ShellFile FromFilePath(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File not found", path);
            }
            return new ShellFile(System.IO.Path.GetFullPath(path));
        }
    }

    public class ShellProperties
    {
        private readonly ShellFile _file;

        internal ShellProperties(ShellFile file) => _file = file;

        public ShellPropertyWriter GetPropertyWriter() => new ShellPropertyWriter(_file.Path);
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public readonly struct PropertyKey
    {
        public string CanonicalName { get; }

        public PropertyKey(string canonicalName) => CanonicalName = canonicalName;
    }

    public static class SystemProperties
    {
        public static class System
        {
            public static class Contact
            {
                public static PropertyKey Label => new PropertyKey("System.Contact.Label");
            }
        }
    }

    public class ShellPropertyWriter : IDisposable
    {
        private readonly string _path;

        internal ShellPropertyWriter(string path) => _path = path;

        public void WriteProperty(PropertyKey key, object value)
        {
            var text = value is global::System.Collections.IEnumerable list && value is not string
                ? string.Join(";", global::System.Linq.Enumerable.Cast<object>(list))
                : value?.ToString() ?? string.Empty;
            var bytes = Encoding.UTF8.GetBytes(text);
            if (setxattr(_path, "user." + key.CanonicalName, bytes, (nuint)bytes.Length, 0) != 0)
            {
                throw new IOException($"Cannot write property {key.CanonicalName} of {_path} (errno {Marshal.GetLastPInvokeError()})");
            }
        }

        /// <summary>
        /// Each WriteProperty already writes its attribute, so Close has nothing to commit; in the
        /// Windows API Code Pack, Close is what commits the written values.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose() => Close();

        [DllImport("libc", SetLastError = true)]
        private static extern int setxattr([MarshalAs(UnmanagedType.LPUTF8Str)] string path, [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
            byte[] value, nuint size, int flags);
    }
}
