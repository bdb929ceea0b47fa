/*
 * Drives Word and PowerPoint through COM interop for three jobs: turning documents into PDF,
 * saving text as a .docx, and probing whether an Office file is password protected.
 * ConvertToPdfAsync picks a converter by extension. Each converter runs on a thread-pool task and
 * takes the shared lockObject, so only one of these automation sessions runs at a time. Text files
 * go through a temporary hidden .docx beside the output, which Word exports and which is then
 * deleted. Failures inside the converters are logged or swallowed rather than rethrown, so callers
 * see a failed conversion only by checking for the output file.
 */
using DravoVel.Framework.ExtendFields;
using PdfSharp.Pdf.Signatures;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Documents;
using PPT = Microsoft.Office.Interop.PowerPoint;
using WORD = Microsoft.Office.Interop.Word;
using Outlook = Microsoft.Office.Interop.Outlook;


namespace DravoVel.Framework.Office
{
    /// <summary>
    /// PDFMaster provides functionality to convert files of various formats to PDF.
    /// This class is tailored to support Word, PowerPoint, and TXT file formats.
    /// </summary>
    public class PDFMaster
    {


        //Supported document formats
        private static readonly string[] supportedFormat = { ".doc", ".docx", ".ppt", ".pptx", ".txt", ".msg" };

        //Mutex to ensure that only one thread handles the conversion at a time.
        private static readonly object lockObject = new object();

        /// <summary>
        /// Converts a file from its native format to PDF.
        /// </summary>
        /// <param name="inputFilePath">The path of the file to convert.</param>
        /// <param name="outputFilePath">The desired output path for the converted PDF file.</param>
        public static async Task ConvertToPdfAsync(string inputFilePath, string outputFilePath)
        {
            // The extension is matched case-insensitively here, the same way as the switch below.
            var extension = Path.GetExtension(inputFilePath);

            // Contains is an exact match against the lowercased extension. A file with no
            // extension yields "" and is rejected; a null path makes GetExtension return null, and
            // ToLower then throws outside any catch.
            if (!supportedFormat.Contains(extension.ToLower()))
            {
                Logs.Log("PDFMaster ConvertToPdf Format not Support");
                return;
            }

            switch (extension.ToLower())
            {
                case ".doc":
                case ".docx":
                    await ConvertWordToPdfAsync(inputFilePath, outputFilePath);
                    break;
                case ".ppt":
                case ".pptx":
                    await ConvertPowerPointToPdfAsync(inputFilePath, outputFilePath);
                    break;
                case ".txt":
                    {
                        await ConvertTxtToPdf(inputFilePath, outputFilePath);
                        break;
                    }
                case ".msg":
                    {
                        break;
                    }

            }
        }

        /// <summary>
        /// Converts a Word file to PDF.
        /// </summary>
        /// <param name="inputFilePath">The path of the Word file to convert.</param>
        /// <param name="outputFilePath">The desired output path for the converted PDF file.</param>
        private static async Task ConvertWordToPdfAsync(string inputFilePath, string outputFilePath)
        {
            // Task.Run moves the blocking COM calls off the caller's thread; the await completes
            // only after the export and the cleanup have finished.
            await Task.Run(() =>
            {
                // A second conversion waits here on its pool thread until the first one has quit
                // its Office application.
                lock (lockObject)
                {
                    var wordApp = new WORD.Application();
                    WORD.Document doc = null;

                    try
                    {

                        // When outputFilePath is a bare file name, GetDirectoryName returns an
                        // empty string; CreateDirectory rejects that, and the catch below logs the
                        // exception.
                        if (!Directory.Exists(Path.GetDirectoryName(outputFilePath)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));
                        }

                        wordApp.Visible = false;
                        // The source is opened read-only, and the finally closes it without
                        // saving, so the input file is not written.
                        doc = (WORD.Document)wordApp.Documents.Open(inputFilePath, ReadOnly: true);

                        ((WORD.Document)doc).ExportAsFixedFormat(
                            OutputFileName: outputFilePath,
                            ExportFormat: WORD.WdExportFormat.wdExportFormatPDF,
                            OpenAfterExport: false,
                            OptimizeFor: WORD.WdExportOptimizeFor.wdExportOptimizeForPrint,
                            Range: WORD.WdExportRange.wdExportAllDocument,
                            From: 1,
                            To: 1,
                            Item: WORD.WdExportItem.wdExportDocumentContent,
                            IncludeDocProps: false,
                            KeepIRM: true,
                            CreateBookmarks: WORD.WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                            DocStructureTags: true,
                            BitmapMissingFonts: true,
                            UseISO19005_1: false);

                    }
                    catch (Exception ex)
                    {
                        Logs.Log($"PDFMaster ConvertWordToPdfAsync Exception: {ex.Message}");
                    }

                    finally
                    {
                        ((WORD.Document)doc)?.Close(SaveChanges: WORD.WdSaveOptions.wdDoNotSaveChanges, OriginalFormat: WORD.WdOriginalFormat.wdWordDocument);
                        doc = null;
                        // Quit runs on every path, including a failed open where doc stayed null
                        // and Close was skipped, so the Word instance created above is always
                        // ended.
                        wordApp.Quit();
                        wordApp = null;

                    }
                }
            });
        }

        /// <summary>
        /// Converts a PowerPoint file to PDF.
        /// </summary>
        /// <param name="inputFilePath">The path of the PowerPoint file to convert.</param>
        /// <param name="outputFilePath">The desired output path for the converted PDF file.</param>
        private static async Task ConvertPowerPointToPdfAsync(string inputFilePath, string outputFilePath)
        {
            await Task.Run(() =>
            {
                lock (lockObject)
                {
                    PPT.Presentation presentation = null;

                    var ppApp = new PPT.Application();
                    try
                    {
                        // The presentation is opened read-only and without a window, and the
                        // result is checked for null before exporting.
                        presentation = (PPT.Presentation)ppApp.Presentations.Open(inputFilePath, ReadOnly: Microsoft.Office.Core.MsoTriState.msoTrue, WithWindow: Microsoft.Office.Core.MsoTriState.msoFalse);

                        // PowerPoint exports with screen intent while the Word paths optimise for
                        // print, so the PDF settings differ by source type.
                        if (presentation != null)
                        {
                            ((PPT.Presentation)presentation).ExportAsFixedFormat(
                               outputFilePath,
                               PPT.PpFixedFormatType.ppFixedFormatTypePDF,
                               PPT.PpFixedFormatIntent.ppFixedFormatIntentScreen);
                        }

                    }
                    catch (Exception ex)
                    {
                        Logs.Log($"PDFMaster ConvertPowerPointToPdfAsync Exception: {ex.Message}");
                    }
                    finally
                    {
                        if (presentation != null)
                        {
                            ((PPT.Presentation)presentation).Close();
                            ppApp.Quit();
                            ppApp = null;
                            presentation = null;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Creates a new Word document holding text and saves it as a .docx inside outputPath1. It
        /// then passes the saved path and attributeValue to FileExtend.SetDocxFile. All exceptions
        /// are swallowed, and only the start and end are logged, so a missing end entry is the sign
        /// of a failure.
        /// </summary>
        public static async Task ExportToWord(string text, string outputPath1, string attributeValue)
        {
            await Task.Run(() =>
            {
                lock (lockObject)
                {
                    try
                    {
                        Logs.Log("PDFMaster ExportToWord Start");
                        var wordApp = new WORD.ApplicationClass();
                        WORD.Documents words = wordApp.Documents;
                        object missing = Type.Missing;
                        WORD.Document word = words.Add(ref missing, ref missing, ref missing, ref missing);
                        word.Content.Text = text;
                        // The file name is the local time to the second, yyyyMMddHHmmss, 14
                        // digits. Two exports in the same second into the same folder resolve to
                        // the same path.
                        var saveFilePath = outputPath1 + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".docx";
                        object filepath = saveFilePath;
                        word.SaveAs(ref filepath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                        word.Close(ref missing, ref missing, ref missing);
                        // Word is closed and quit before FileExtend.SetDocxFile receives the path,
                        // so the file is no longer open in Word at that point.
                        wordApp.Quit(ref missing, ref missing, ref missing);
                        // 调用函数设置扩展属性
                        FileExtend.SetDocxFile(saveFilePath, attributeValue);
                        Logs.Log("PDFMaster ExportToWord End");
                    }
                    catch
                    {

                    }
                }
            });
        }


        /// <summary>
        /// Converts text file to pdf，如果要兼容格式和排版需要先转成docx文件，再转pdf文件
        /// </summary>
        /// <param name="inputPath">txt path</param>
        /// <param name="outputPath">out path</param>
        /// <returns></returns>
        public static async Task ConvertTxtToPdf(string inputPath, string outputPath)
        {
            await Task.Run(() =>
            {
                // Declared outside the lock and the try, so the outer catch can still delete a
                // temp file that was already written.
                string _WordTempPath = "";
                lock (lockObject)
                {
                    try
                    {
                        //1.先把路径中 / \ 转成相同
                        inputPath = Path.GetFullPath(inputPath);
                        // Relative paths resolve against the process's current directory, so the
                        // temp path below is built from an absolute folder.
                        outputPath = Path.GetFullPath(outputPath);
                        //2.获得docx路径同pdf路径相同
                        string _FileName = Path.GetFileNameWithoutExtension(inputPath);

                        // Example: input C:\in\notes.txt and output D:\out\notes.pdf give
                        // D:\out\notestxttemp.docx. This method does not create the output folder,
                        // so saving fails if it is missing.
                        _WordTempPath = Path.Combine(Path.GetDirectoryName(outputPath), _FileName + "txttemp.docx");
                        //3.从txt文件读取内容并转成docx到temp目录中
                        using (var reader = new StreamReader(inputPath))
                        {
                            // StreamReader detects the encoding from a byte order mark and
                            // otherwise reads UTF-8. An empty file produces neither a PDF nor an
                            // error.
                            string _Content = reader.ReadToEnd();
                            if (!string.IsNullOrEmpty(_Content))
                            {
                                // StartConvertTxt takes lockObject again on this same thread; C#
                                // locks are reentrant, so this does not deadlock. It returns 0
                                // when the .docx was saved and -1 when saving failed.
                                int _SaveWordReult = StartConvertTxt(_Content, _WordTempPath);
                                //4.成功后，docx转成pdf
                                if (_SaveWordReult == 0)
                                {
                                    // This is a second Word instance, separate from the one
                                    // StartConvertTxt already quit, and it opens the saved temp
                                    // file for export.
                                    WORD.Application wordApp = new WORD.ApplicationClass();
                                    WORD.Document doc = null;
                                    try
                                    {
                                        (wordApp).Visible = false;

                                        WORD.Documents docs = wordApp.Documents;
                                        doc = docs.Open(_WordTempPath,
                                            ReadOnly: true);

                                        ((WORD.Document)doc).ExportAsFixedFormat(outputPath,
                                            WORD.WdExportFormat.wdExportFormatPDF,
                                            false,
                                            WORD.WdExportOptimizeFor.wdExportOptimizeForPrint,
                                            WORD.WdExportRange.wdExportAllDocument,
                                            1, 1,
                                            WORD.WdExportItem.wdExportDocumentContent,
                                            false, true,
                                            WORD.WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                                            true, true, false);

                                    }
                                    catch { }
                                    finally
                                    {
                                        doc.Close(SaveChanges: WORD.WdSaveOptions.wdDoNotSaveChanges, OriginalFormat: WORD.WdOriginalFormat.wdWordDocument);
                                        doc = null;
                                        wordApp.Quit();
                                        wordApp = null;
                                        // The delete runs after Quit, so Word no longer holds the
                                        // temp file. The file is removed whether or not the export
                                        // succeeded.
                                        File.Delete(_WordTempPath);
                                    }

                                }

                            }
                        }
                    }
                    catch
                    {
                        // Reached when any earlier step throws, including the finally above. It
                        // removes a leftover temp file only if one exists.
                        if (!string.IsNullOrEmpty(_WordTempPath) && File.Exists(_WordTempPath))
                        {
                            File.Delete(_WordTempPath);
                        }

                    }
                }
            });
        }

        /// <summary>
        /// Writes intputStr into a new Word document, saves it to outDicPath in Word's default
        /// document format, and marks the saved file hidden. It returns 0 on success and -1 when
        /// any step throws; the exception itself is discarded.
        /// </summary>
        private static int StartConvertTxt(string intputStr, string outDicPath)
        {
            var returnValue = 0;
            lock (lockObject)
            {


                var wordApp = new WORD.ApplicationClass();
                WORD.Document doc = null;
                try
                {
                    wordApp.Visible = false;

                    WORD.Documents docs = wordApp.Documents;
                    doc = docs.Add();

                    InsertTextWithLineBreaks(doc, intputStr);

                    object format = WORD.WdSaveFormat.wdFormatDocumentDefault;
                    object LockComments = Type.Missing;
                    object PasswordDocument = Type.Missing;
                    object PasswordTemplate = Type.Missing;
                    // AddToRecentFiles is false so the temp file stays out of Word's recent list;
                    // every other option is left at Word's default through Type.Missing.
                    object AddToRecentFiles = false;
                    object WritePassword = Type.Missing;
                    object ReadOnlyRecommended = Type.Missing;
                    object EmbedTrueTypeFonts = Type.Missing;
                    object SaveNativePictureFormat = Type.Missing;
                    object SaveFormsData = Type.Missing;
                    object SaveAsAOCELetter = Type.Missing;

                    doc.SaveAs(outDicPath, FileFormat: format,
                                LockComments: LockComments,
                                Password: PasswordDocument,
                                AddToRecentFiles: AddToRecentFiles,
                                WritePassword: WritePassword,
                                ReadOnlyRecommended: ReadOnlyRecommended,
                                EmbedTrueTypeFonts: EmbedTrueTypeFonts,
                                SaveNativePictureFormat: SaveNativePictureFormat,
                                SaveFormsData: SaveFormsData,
                                SaveAsAOCELetter: SaveAsAOCELetter);


                    var dir = new DirectoryInfo(outDicPath);
                    // The Hidden flag is ORed into the saved file's existing attributes, so its
                    // other flags are kept.
                    dir.Attributes = dir.Attributes | FileAttributes.Hidden;


                }
                catch (Exception)
                {
                    returnValue = -1;
                }
                finally
                {
                    doc.Close(SaveChanges: WORD.WdSaveOptions.wdDoNotSaveChanges, OriginalFormat: WORD.WdOriginalFormat.wdWordDocument);
                    doc = null;
                    wordApp.Quit();
                    wordApp = null;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Appends the content as one chunk; Word wraps the lines to the page itself, so the text
        /// is not split at places of its own.
        /// </summary>
        private static void InsertTextWithLineBreaks(WORD.Document doc, string content)
        {
            // Because lineLength equals the content length, the loop runs once for non-empty text.
            // For 10 characters, i=0, endIndex=10, and Substring(0,10) is the whole string; empty
            // text skips the loop entirely.
            int lineLength = content.Length;

            for (int i = 0; i < content.Length; i += lineLength)
            {
                int endIndex = i + lineLength;
                if (endIndex > content.Length)
                {
                    endIndex = content.Length;
                }
                string line = content.Substring(i, endIndex - i);
                // 在Word文档中插入
                ((WORD.Document)doc).Range().Text += line;
            }

        }

        /// <summary>
        /// 检测文件是否被加密
        /// </summary>
        /// <param name="filePath"></param>
        public static bool IsFileEncrypted(string filePath)
        {
            // Lowercasing makes .DOCX and .docx match. Every other extension, including .txt, is
            // reported as not encrypted without opening anything.
            string extension = Path.GetExtension(filePath).ToLower();

            switch (extension)
            {
                case ".doc":
                case ".docx":
                    return IsWordDocumentEncrypted(filePath);
                case ".ppt":
                case ".pptx":
                    return IsPowerPointPresentationEncrypted(filePath);
                default:
                    return false;
            }
        }

        //检测Word文件是否被加密
        private static bool IsWordDocumentEncrypted(string filePath)
        {
            // This probe takes no lock and starts its own Word instance, so it can run alongside a
            // conversion.
            var wordApp = new WORD.Application();
            WORD.Document document = null;

            try
            {
                object missing = Type.Missing;
                object type = false;
                // A fixed password is passed so that a protected document raises an exception
                // instead of opening. An unprotected document opens regardless.
                object WordPassWord = "782356";

                //检测是否可以以密码打开
                document = wordApp.Documents.Open(filePath, missing, ReadOnly: true, PasswordDocument: WordPassWord, AddToRecentFiles: missing, WritePasswordDocument: missing, WritePasswordTemplate: missing, Format: missing, Encoding: missing, Visible: type, OpenAndRepair: missing, DocumentDirection: missing, NoEncodingDialog: missing);
                //正常打开代表没有被加密
                return false;
                //会报System.Runtime.InteropServices.COMException，代表打开需要输入see more:https://learn.microsoft.com/en-us/office/vba/api/word.documents.open
            }
            catch
            {
                // Any failure counts as encrypted, not only a password error; a missing or corrupt
                // file also returns true.
                return true;
            }
            finally
            {
                if (document != null)
                {
                    document.Close(SaveChanges: false);
                }
                // Quit runs after any opened document is closed, and the value already chosen in
                // the try or catch is still returned.
                wordApp.Quit(SaveChanges: false);
            }
        }

        // 检查PowerPoint演示文稿是否被加密
        private static bool IsPowerPointPresentationEncrypted(string filePath)
        {
            var powerPointApp = new PPT.Application();
            PPT.Presentation presentation = null;

            try
            {
                // As with Word, a successful open means not encrypted.
                presentation = powerPointApp.Presentations.Open(filePath, ReadOnly: Microsoft.Office.Core.MsoTriState.msoTrue, WithWindow: Microsoft.Office.Core.MsoTriState.msoFalse);
                return false; // 能正常打开，假设没有加密
            }
            catch (Exception)
            {
                // Any exception, whatever its cause, is reported as encryption.
                return true; // 发生错误，可能是因为文件被加密了
            }
            finally
            {
                if (presentation != null)
                {
                    presentation.Close();
                }

                // Quit runs on every path, so the PowerPoint instance started above is ended
                // whether or not the file opened.
                powerPointApp.Quit();
            }
        }

    }
}
