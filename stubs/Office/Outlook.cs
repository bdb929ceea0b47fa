// Stands in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): a plain stand-in for
// the Outlook host, which is not installed here. See Core.cs.
namespace Microsoft.Office.Interop.Outlook
{
    public partial class Application
    {
        // A new Outlook, with a session of its own.
        public Application() : this(new NameSpace())
        {
        }
    }
}
