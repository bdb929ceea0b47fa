// Stands in for the Word interop assembly (Microsoft.Office.Interop.Word): a plain stand-in for the
// Word host, which is not installed here. A document holds its text; it is read from and saved as a
// .docx, and exported as a PDF of that text on Letter pages. See Core.cs.
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();

        // The stand-in keeps nothing open, so there is nothing to end.
        public void Quit(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
        }
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => Quit(SaveChanges, OriginalFormat, RouteDocument);
    }

    public class ApplicationClass : Application
    {
    }

    public class Documents
    {
        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null, object AddToRecentFiles = null,
            object PasswordDocument = null, object WritePasswordDocument = null, object WritePasswordTemplate = null, object Format = null,
            object Encoding = null, object Visible = null, object OpenAndRepair = null, object DocumentDirection = null, object NoEncodingDialog = null)
        {
            // A file that is not a .docx package (a password-protected document is not) fails to open.
            try
            {
                using var file = WordprocessingDocument.Open(FileName.ToString(), false);
                var document = new Document();
                // Only paragraphs directly under the body are read, so text in tables is left out,
                // unlike Word, whose document content includes table text.
                document.Content.Text = string.Join("\r", file.MainDocumentPart.Document.Body.Elements<W.Paragraph>().Select(p => p.InnerText));
                return document;
            }
            catch (System.Exception e)
            {
                throw OfficeHost.CannotOpen(FileName, e);
            }
        }

        public Document Add() => new Document();
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible) => Add();
    }

    public interface _Document
    {
        PageSetup PageSetup { get; }
    }

    public class Document : _Document
    {
        // A Letter page, 612 x 792 points.
        public PageSetup PageSetup { get; } = new PageSetup { PageWidth = 612 };
        public Range Content { get; } = new Range();

        public Range Range() => Content;

        /// <summary>
        /// The format, passwords and other options are ignored, and a .docx is always written,
        /// unlike Word, which saves in the FileFormat asked for.
        /// </summary>
        public void SaveAs(object FileName, object FileFormat = null, object LockComments = null, object Password = null, object AddToRecentFiles = null,
            object WritePassword = null, object ReadOnlyRecommended = null, object EmbedTrueTypeFonts = null, object SaveNativePictureFormat = null,
            object SaveFormsData = null, object SaveAsAOCELetter = null)
        {
            using var file = WordprocessingDocument.Create(FileName.ToString(), DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
            file.AddMainDocumentPart().Document = new W.Document(new W.Body(OfficeHost.Paragraphs(Content.Text)
                .Select(line => new W.Paragraph(new W.Run(new W.Text(line) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve })))));
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks)
            => SaveAs(FileName);

        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
        }
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => Close(SaveChanges, OriginalFormat, RouteDocument);

        /// <summary>
        /// Range, From, To, Item and the other options are ignored: the whole text is written as
        /// plain lines, 60 to a page, unlike Word, which exports the asked range with its layout.
        /// </summary>
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor,
            WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM,
            WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1)
            => OfficeHost.WritePdf(OutputFileName, PageSetup.PageWidth, 792, OfficeHost.Lines(Content.Text).Chunk(60));
    }

    public class Range
    {
        public string Text { get; set; } = string.Empty;
    }

    public class PageSetup
    {
        public float PageWidth { get; set; }
    }

    public enum WdExportFormat { wdExportFormatPDF }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint }
    public enum WdExportRange { wdExportAllDocument }
    public enum WdExportItem { wdExportDocumentContent }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks }
    public enum WdSaveOptions { wdDoNotSaveChanges }
    public enum WdOriginalFormat { wdWordDocument }
    public enum WdSaveFormat { wdFormatDocumentDefault }
}
