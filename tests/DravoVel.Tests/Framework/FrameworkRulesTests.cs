/*
 * Checks the CurrentTimeStamp extension against the clock, and checks that FileExtend.SetPdfFile
 * writes a /Label entry into a PDF's information dictionary.
 */
using DravoVel.Framework.ExtendFields;
using DravoVel.Framework.Extension;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace DravoVel.Tests.Framework;

public class FrameworkRulesTests
{
    [Fact]
    public void CurrentTimeStamp_is_unix_time_in_seconds_or_milliseconds()
    {
        // The receiver is DateTime.MinValue yet the result must match the present time, so the
        // value comes from the clock and not from the DateTime it extends.
        var seconds = DateTime.MinValue.CurrentTimeStamp();
        var millis = DateTime.MinValue.CurrentTimeStamp(true);
        Assert.InRange(seconds, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 2, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1);
        Assert.InRange(millis / 1000, seconds - 2, seconds + 2);
    }

    [Fact]
    public async Task SetPdfFile_adds_the_label_to_an_exported_pdf()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
        using (var document = new PdfDocument())
        {
            document.AddPage();
            document.Save(path);
        }

        FileExtend.SetPdfFile(path, "DravoVel-export");

        string label = null;
        // The label is polled every 50 ms for about 5 seconds at most. An IOException while the
        // file is busy is skipped, and an empty label counts as not yet written.
        for (var i = 0; i < 100 && label == null; i++)
        {
            await Task.Delay(50);
            try
            {
                using var document = PdfReader.Open(path, PdfDocumentOpenMode.InformationOnly);
                label = document.Info.Elements.GetString("/Label");
                label = label == "" ? null : label;
            }
            catch (IOException)
            {
            }
        }
        Assert.Equal("DravoVel-export", label);
        File.Delete(path);
    }
}
