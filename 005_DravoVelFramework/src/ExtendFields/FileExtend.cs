/*
 * Writes a label string into a file's metadata on a background task: through the Windows Shell
 * property system in one method, and as a /Label entry in a PDF's document information dictionary
 * in the other. Both methods are async void, so callers cannot await them, and failures are only
 * logged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace DravoVel.Framework.ExtendFields
{
    public class FileExtend
    {
        public async static void SetDocxFile(string filePath, string dataString)
        {
            await Task.Run(() =>
            {
                lock (lockObject)
                {
                    try
                    {
                        // Any file the Shell property system can handle is accepted; the label is
                        // stored as a one-element array in Contact.Label.
                        ShellFile shellFile = ShellFile.FromFilePath(filePath);
                        using (var writer = shellFile.Properties.GetPropertyWriter())
                        {
                            writer.WriteProperty(SystemProperties.System.Contact.Label, new string[] { dataString });
                            writer.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logs.Log($"FileExtendFileds SetDocxFile Exception: {ex.Message}");
                    }
                }
            });
        }

        public async static void SetPdfFile(string filePath, string dataString)
        {
            await Task.Run(() =>
            {
                lock (lockObject)
                {
                    try
                    {
                        using (PdfDocument document = PdfReader.Open(filePath))
                        {
                            // An existing /Label is left as it is and the file is not saved, so
                            // the first label written stays.
                            if (!document.Info.Elements.ContainsKey("/Label"))
                            {
                                document.Info.Elements.Add("/Label", new PdfString(dataString));
                                document.Save(filePath);
                            }

                            document.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logs.Log($"FileExtendFileds SetPdfFile Exception: {ex.Message}");
                    }
                }
            });
        }

        /// <summary>
        /// This single static lock is shared by both methods, so only one label write runs at a
        /// time.
        /// </summary>
        private static readonly object lockObject = new object();
    }
}
