// Stands in for the Word interop assembly (Microsoft.Office.Interop.Word): a plain stand-in for the
// Word host, which is not installed here. See Core.cs.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Application() => throw OfficeHost.NotInstalled("Microsoft Word");

        public bool Visible { get; set; }
        public Documents Documents { get; }

        public void Quit(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null) => throw OfficeHost.NotInstalled("Microsoft Word");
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
            => throw OfficeHost.NotInstalled("Microsoft Word");

        public Document Add() => throw OfficeHost.NotInstalled("Microsoft Word");
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible) => Add();
    }

    public interface _Document
    {
        PageSetup PageSetup { get; }
    }

    public class Document : _Document
    {
        public PageSetup PageSetup { get; }
        public Range Content { get; }

        public Range Range() => throw OfficeHost.NotInstalled("Microsoft Word");

        public void SaveAs(object FileName, object FileFormat = null, object LockComments = null, object Password = null, object AddToRecentFiles = null,
            object WritePassword = null, object ReadOnlyRecommended = null, object EmbedTrueTypeFonts = null, object SaveNativePictureFormat = null,
            object SaveFormsData = null, object SaveAsAOCELetter = null)
            => throw OfficeHost.NotInstalled("Microsoft Word");

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks)
            => SaveAs(FileName);

        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null) => throw OfficeHost.NotInstalled("Microsoft Word");
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => Close(SaveChanges, OriginalFormat, RouteDocument);

        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor,
            WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM,
            WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1)
            => throw OfficeHost.NotInstalled("Microsoft Word");
    }

    public class Range
    {
        public string Text { get; set; }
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
