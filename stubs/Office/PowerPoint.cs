// Stands in for the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): a plain
// stand-in for the PowerPoint host, which is not installed here. See Core.cs.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Application() => throw OfficeHost.NotInstalled("Microsoft PowerPoint");

        public Presentations Presentations { get; }

        public void Quit() => throw OfficeHost.NotInstalled("Microsoft PowerPoint");

        public MsoTriState Visible { get; set; }

        public void Activate() => throw OfficeHost.NotInstalled("Microsoft PowerPoint");
    }

    public class ApplicationClass : Application
    {
    }

    public class Presentations
    {
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse,
            MsoTriState WithWindow = MsoTriState.msoTrue)
            => throw OfficeHost.NotInstalled("Microsoft PowerPoint");
    }

    public class Presentation
    {
        public Slides Slides { get; }

        public void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent)
            => throw OfficeHost.NotInstalled("Microsoft PowerPoint");

        public void Close() => throw OfficeHost.NotInstalled("Microsoft PowerPoint");
    }

    public class Slides
    {
        public int Count { get; }
        public Slide this[int Index] => throw OfficeHost.NotInstalled("Microsoft PowerPoint");
    }

    public class Slide
    {
        public Master Master { get; }

        public void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0)
            => throw OfficeHost.NotInstalled("Microsoft PowerPoint");

        public void Select() => throw OfficeHost.NotInstalled("Microsoft PowerPoint");
    }

    public class Master
    {
        public float Width { get; }
        public float Height { get; }
    }

    public enum PpFixedFormatType { ppFixedFormatTypePDF }
    public enum PpFixedFormatIntent { ppFixedFormatIntentScreen }
}
