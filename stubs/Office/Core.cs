// Stands in for the Office interop assemblies (Microsoft.Office.Core and the Word, PowerPoint and
// Outlook interop namespaces). Office is a host program that is not installed on this machine, so
// this is a plain stand-in: creating an Office application fails the way COM activation fails on a
// machine without Office, and nothing is converted or exported. Only the members callers use are here.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue,
        msoFalse,
    }

    internal static class OfficeHost
    {
        // REGDB_E_CLASSNOTREG: what creating an Office application gives where Office is not installed.
        public static COMException NotInstalled(string app) =>
            new COMException($"{app} is not installed on this machine (class not registered).", unchecked((int)0x80040154));
    }
}
