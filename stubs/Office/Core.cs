// Stands in for the Office interop assemblies (Microsoft.Office.Core and the Word, PowerPoint and
// Outlook interop namespaces). Office is a host program that is not installed on this machine, so
// this is a plain stand-in that lets the project's code run: documents and decks hold their text
// (.docx and .pptx read and written with DocumentFormat.OpenXml), PDFs of that text are written with
// PDFsharp, slide images are blank, and an Outlook item is shown on the console. Only the members
// callers use are here.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue,
        msoFalse,
    }

    internal static partial class OfficeHost
    {
        // What Office gives for a file it can't open.
        public static COMException CannotOpen(object file, System.Exception e) =>
            new COMException($"The file {file} could not be opened: {e.Message}", e);
    }
}
