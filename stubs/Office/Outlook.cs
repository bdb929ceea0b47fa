// Stands in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): a plain stand-in for
// the Outlook host, which is not installed here. See Core.cs.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public partial class Application
    {
        public Application() => throw OfficeHost.NotInstalled("Microsoft Outlook");
    }
}
