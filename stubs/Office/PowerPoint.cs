// Stands in for the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): a plain
// stand-in for the PowerPoint host, which is not installed here. A deck is read from a .pptx (slide
// size, each slide's text); it is exported as a PDF page per slide with that text, and a slide as a
// blank image of the asked size (slides are not rendered). See Core.cs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using StbImageWriteSharp;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();

        // The stand-in keeps nothing open and shows no window, so these have nothing to do.
        public void Quit()
        {
        }

        public MsoTriState Visible { get; set; }

        public void Activate()
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Presentations
    {
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse,
            MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            // A file that is not a .pptx package (a password-protected deck is not) fails to open.
            try
            {
                using var file = PresentationDocument.Open(FileName, false);
                var part = file.PresentationPart;
                // The slide size is kept in EMU, 12700 to a point; a deck without one has PowerPoint's 10 x 7.5 inches.
                var size = part.Presentation.SlideSize;
                var master = new Master { Width = (size?.Cx ?? 9144000) / 12700f, Height = (size?.Cy ?? 6858000) / 12700f };
                var presentation = new Presentation { Master = master };
                foreach (P.SlideId id in part.Presentation.SlideIdList?.Elements<P.SlideId>() ?? Enumerable.Empty<P.SlideId>())
                {
                    var slide = ((SlidePart)part.GetPartById(id.RelationshipId)).Slide;
                    presentation.Slides.Add(new Slide(master, string.Join("\r", slide.Descendants<A.Paragraph>().Select(p => p.InnerText))));
                }
                return presentation;
            }
            catch (System.Exception e)
            {
                throw OfficeHost.CannotOpen(FileName, e);
            }
        }
    }

    public class Presentation
    {
        public Slides Slides { get; } = new Slides();

        internal Master Master { get; set; }

        public void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent)
            => OfficeHost.WritePdf(Path, Master.Width, Master.Height, Slides.Select(slide => OfficeHost.Lines(slide.Text)));

        public void Close()
        {
        }
    }

    // The deck's slides, numbered from 1 as in PowerPoint.
    public class Slides : List<Slide>
    {
        public new Slide this[int Index] => base[Index - 1];
    }

    public class Slide
    {
        internal Slide(Master master, string text) => (Master, Text) = (master, text);

        public Master Master { get; }

        internal string Text { get; }

        // Writes a blank (white) JPEG image of the asked size; the callers ask for the "jpg" filter.
        public void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0)
        {
            using var stream = File.Create(FileName);
            new ImageWriter().WriteJpg(Enumerable.Repeat((byte)255, ScaleWidth * ScaleHeight * 3).ToArray(), ScaleWidth, ScaleHeight,
                ColorComponents.RedGreenBlue, stream, 90);
        }

        public void Select()
        {
        }
    }

    public class Master
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public enum PpFixedFormatType { ppFixedFormatTypePDF }
    public enum PpFixedFormatIntent { ppFixedFormatIntentScreen }
}
