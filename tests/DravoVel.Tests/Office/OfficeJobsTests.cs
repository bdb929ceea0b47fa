using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DravoVel.Framework.Office;
using DravoVel.ViewModel.Global;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace DravoVel.Tests.Office;

/// <summary>
/// The Office jobs against the Office stand-in (stubs/Office), from the first step below the view model:
/// ChatPanelVM and KnowledgeBasePageVM need WPF, so their calls into PDFMaster are made here as they make them.
/// </summary>
public class OfficeJobsTests : IDisposable
{
    const string Answer = "The Yangtze is about 6300 km long (the longest river in Asia).";
    readonly string _dir = Directory.CreateTempSubdirectory("dravovel-office-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public async Task Export_to_Word_saves_a_docx_holding_the_answer()
    {
        // The code joins folder and file name with "\", which is part of a file name here: the file sits beside the folder.
        await PDFMaster.ExportToWord(Answer, Path.Combine(_dir, "Export"), "{}");

        using var docx = WordprocessingDocument.Open(Assert.Single(Directory.GetFiles(_dir, "Export*.docx")), false);
        Assert.Equal(Answer, docx.MainDocumentPart.Document.Body.InnerText);
    }

    // ChatPanelVM.ExportTextToPdf writes the answer to output.txt and converts it; the temporary .docx is removed.
    [Fact]
    public async Task Export_to_PDF_turns_the_answer_text_into_a_pdf()
    {
        var txt = Path.Combine(_dir, "output.txt");
        File.WriteAllText(txt, Answer + "\r\n");

        await PDFMaster.ConvertToPdfAsync(txt, Path.Combine(_dir, "answer.pdf"));

        Assert.Equal(new[] { "answer.pdf", "output.txt" }, Directory.GetFiles(_dir).Select(Path.GetFileName).Order());
        Assert.Contains(@"(The Yangtze is about 6300 km long \(the longest river in Asia\).)", PageTexts(Path.Combine(_dir, "answer.pdf")).Single());
    }

    [Fact]
    public async Task Word_and_PowerPoint_files_convert_to_a_pdf_of_their_pages()
    {
        await PDFMaster.ConvertToPdfAsync(Docx("notes.docx"), Path.Combine(_dir, "pdf", "notes.pdf"));
        await PDFMaster.ConvertToPdfAsync(Pptx("plan.pptx"), Path.Combine(_dir, "plan.pdf"));

        Assert.Contains("(Budget for Q3)", PageTexts(Path.Combine(_dir, "pdf", "notes.pdf")).Single());
        Assert.Equal(new[] { true, false }, PageTexts(Path.Combine(_dir, "plan.pdf")).Select(page => page.Contains("(Q3 plan)")));
        using var plan = PdfReader.Open(Path.Combine(_dir, "plan.pdf"), PdfDocumentOpenMode.Import);
        Assert.Equal((960, 540), ((int)plan.Pages[0].Width.Point, (int)plan.Pages[0].Height.Point));
    }

    // KnowledgeBasePageVM (.2 add, .3 drop) keeps a file only when PDFMaster.IsFileEncrypted says false.
    [Fact]
    public void Adding_files_passes_Word_and_PowerPoint_files_and_stops_a_protected_one()
    {
        var protectedDocx = Path.Combine(_dir, "protected.docx");
        // A password-protected document is an OLE compound file, not a zip package.
        File.WriteAllBytes(protectedDocx, [0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1, .. new byte[504]]);

        Assert.False(PDFMaster.IsFileEncrypted(Docx("notes.docx")));
        Assert.False(PDFMaster.IsFileEncrypted(Pptx("plan.pptx")));
        Assert.True(PDFMaster.IsFileEncrypted(protectedDocx));
    }

    [Fact]
    public void Meeting_invite_is_displayed_with_its_subject_recipients_and_body()
    {
        var console = Console.Out;
        var shown = new StringWriter();
        Console.SetOut(shown);
        try
        {
            OutlookMaster.CreateMeetingInvite("Q3 review", "", Answer, ["ann@example.com", "bo@example.com"]);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains($"Outlook meeting request\nTo: ann@example.com; bo@example.com\nSubject: Q3 review\nLocation: \n{Answer}\n", shown.ToString().ReplaceLineEndings("\n"));
    }

    string Docx(string name)
    {
        var path = Path.Combine(_dir, name);
        using var docx = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document);
        docx.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Budget for Q3")))));
        return path;
    }

    // A 16:9 deck of two slides, the first with a title.
    string Pptx(string name)
    {
        var path = Path.Combine(_dir, name);
        using var pptx = PresentationDocument.Create(path, PresentationDocumentType.Presentation);
        var part = pptx.AddPresentationPart();
        var slides = new[] { "Q3 plan", "" }.Select(text =>
        {
            var slide = part.AddNewPart<SlidePart>();
            slide.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(new P.TextBody(new A.Paragraph(new A.Run(new A.Text(text))))))));
            return new P.SlideId { Id = (uint)(256 + text.Length), RelationshipId = part.GetIdOfPart(slide) };
        });
        part.Presentation = new P.Presentation(new P.SlideIdList(slides), new P.SlideSize { Cx = 12192000, Cy = 6858000 });
        return path;
    }

    static string[] PageTexts(string pdf)
    {
        using var document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        return document.Pages.Cast<PdfPage>().Select(page => Encoding.Latin1.GetString(page.Contents.CreateSingleContent().Stream.UnfilteredValue)).ToArray();
    }
}
