// Part of the Office stand-in (see Core.cs): the PDF of plain text that Word and PowerPoint export. The service
// stand-in (stubs/DravoVel.Utility) links this file for the preview PDFs of the documents it indexes.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Microsoft.Office.Core
{
    internal static partial class OfficeHost
    {
        // The text's paragraphs: Word ends each with "\r"; text handed in may use "\n".
        public static string[] Paragraphs(string text) =>
            (text ?? "").Split(new[] { "\r\n", "\r", "\n", "\v" }, System.StringSplitOptions.None);

        // The text as lines of at most 90 characters, which is what fits a page line at 10 points.
        public static IEnumerable<string> Lines(string text) =>
            Paragraphs(text).SelectMany(line => line.Length == 0 ? new[] { line } : line.Chunk(90).Select(c => new string(c)));

        // Writes a PDF with one page of the given size (points) for each list of lines, set in the
        // standard Helvetica font, which a PDF reader has without a font file (Latin text only).
        public static void WritePdf(string path, double width, double height, IEnumerable<IEnumerable<string>> pages)
        {
            using var document = new PdfDocument();
            var font = new PdfDictionary(document);
            font.Elements.SetName("/Type", "/Font");
            font.Elements.SetName("/Subtype", "/Type1");
            font.Elements.SetName("/BaseFont", "/Helvetica");
            font.Elements.SetName("/Encoding", "/WinAnsiEncoding");
            document.Internals.AddObject(font);
            foreach (var lines in pages)
            {
                var page = document.AddPage();
                page.Width = XUnit.FromPoint(width);
                page.Height = XUnit.FromPoint(height);
                var fonts = new PdfDictionary(document);
                fonts.Elements.SetReference("/F1", font);
                page.Resources.Elements["/Font"] = fonts;
                var content = new StringBuilder($"BT /F1 10 Tf 12 TL 40 {height - 40} Td");
                foreach (var line in lines)
                {
                    content.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '");
                }
                page.Contents.AppendContent().CreateStream(Encoding.Latin1.GetBytes(content.Append(" ET").ToString()));
            }
            document.Save(path);
        }
    }
}
