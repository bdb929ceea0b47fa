using System.Text;
using DravoVel.Model.Entity;
using DravoVel.Tests.Communication;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using Microsoft.EntityFrameworkCore;
using PdfSharp.Pdf.IO;

namespace DravoVel.Tests.ViewModel
{
    /// <summary>
    /// The knowledge-base page's jobs against the service stand-in, through KnowledgeBaseBusiness in the
    /// calls KnowledgeBasePageVM makes. The view model itself is not built: its constructor registers
    /// service callbacks whose bodies reach WPF's Application, which Linux lacks.
    /// </summary>
    [Collection("Service")]
    public class KnowledgeBaseTests(ServiceStandIn service)
    {
        readonly string _root = Path.Combine(service.Dir, "kb-page");

        [Fact]
        public async Task Add_by_dialog_adds_each_absent_document_by_the_path_the_check_reports()
        {
            Assert.True(KnowledgeBaseBusiness.SetKBRootPath(_root));
            KnowledgeBaseBusiness.AddFolder("notes");
            var source = Source("agenda.txt", "budget review");

            // OnAddDocumentCommand: the duplicate check, then AddDocument for each absent one, then its info for the list.
            var check = Assert.Single(await KnowledgeBaseBusiness.IsExistDocumnetInKB([source], "notes"));
            Assert.False(check.Result);
            var added = Assert.Single(KnowledgeBaseBusiness.AddDocument([check.TargetPath], "notes"));
            Assert.Equal("agenda.txt", Assert.Single(KnowledgeBaseBusiness.GetDocumentsInfo([added.TargetPath])).DocumentName);

            Assert.True(Assert.Single(await KnowledgeBaseBusiness.IsExistDocumnetInKB([source], "notes")).Result);
        }

        [Fact]
        public async Task Add_folder_brings_the_folder_under_its_name_with_its_subfolders_and_files()
        {
            Assert.True(KnowledgeBaseBusiness.SetKBRootPath(_root));
            var folder = Path.Combine(service.Dir, "reports");
            Directory.CreateDirectory(Path.Combine(folder, "2024"));
            File.WriteAllText(Path.Combine(folder, "summary.txt"), "year summary");
            File.WriteAllText(Path.Combine(folder, "2024", "q1.txt"), "first quarter");

            // OnAddDictoryCommand: the chosen folder into the current one, which then lists it by its name.
            KnowledgeBaseBusiness.AddDocument([folder], "");

            Assert.True(Directory.Exists(Path.Combine(_root, "reports")));
            var listed = await KnowledgeBaseBusiness.GetAllDocuments("reports");
            Assert.Contains(listed, d => d.DocumentName == "summary.txt" && !d.IsDirectoryType);
            Assert.Contains(listed, d => d.DocumentName == "2024" && d.IsDirectoryType);
            Assert.Contains(await KnowledgeBaseBusiness.GetAllDocuments(Path.Combine("reports", "2024")), d => d.DocumentName == "q1.txt");
        }

        [Fact]
        public async Task Move_puts_the_document_in_the_chosen_folder_and_takes_it_from_its_own()
        {
            Assert.True(KnowledgeBaseBusiness.SetKBRootPath(_root));
            KnowledgeBaseBusiness.AddFolder("archive");
            var document = Assert.Single(KnowledgeBaseBusiness.AddDocument([Source("memo.txt", "memo")], "")).TargetPath;

            // MoveFile: the document's knowledge-base path into the folder picked in the move tree, then out of its old place.
            var moved = Assert.Single(KnowledgeBaseBusiness.AddDocument([document], "archive"));
            Assert.NotEqual(document, moved.TargetPath);
            Assert.True(Assert.Single(KnowledgeBaseBusiness.DeleteDocument([document])).Result);

            Assert.Contains(await KnowledgeBaseBusiness.GetAllDocuments("archive"), d => d.DocumentName == "memo.txt");
            Assert.DoesNotContain(await KnowledgeBaseBusiness.GetAllDocuments(""), d => d.DocumentName == "memo.txt");
        }

        [Fact]
        public void A_move_tree_node_checked_from_code_tells_its_bindings()
        {
            var node = new KnowLedgeInfoDetail { name = "archive" };
            var changed = new List<string>();
            node.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

            node.IsChecked = true;

            Assert.Equal([nameof(KnowLedgeInfoDetail.IsChecked)], changed);
        }

        [Fact]
        public async Task An_indexed_document_reports_a_preview_pdf_of_its_text()
        {
            Assert.True(KnowledgeBaseBusiness.SetKBRootPath(_root));
            KnowledgeBaseBusiness.SetKBVectoringTime("", "");
            KnowledgeBaseBusiness.SetKBVectorizationStatus(true);
            var document = Assert.Single(KnowledgeBaseBusiness.AddDocument([Source("plan.txt", "launch plan")], "drafts")).TargetPath;

            // DoWork: the document's info until it is indexed; the preview path it then reports is what the page opens.
            KnowledgeModel info = null;
            for (int i = 0; i < 40 && (info == null || info.DocumentStatus < 2); i++)
            {
                await Task.Delay(250);
                info = KnowledgeBaseBusiness.GetDocumentsInfo([document])?.FirstOrDefault();
            }

            Assert.Equal(2, info.DocumentStatus);
            using var pdf = PdfReader.Open(info.previewPath, PdfDocumentOpenMode.Import);
            Assert.Contains("launch plan", Encoding.Latin1.GetString(pdf.Pages[0].Contents.CreateSingleContent().Stream.UnfilteredValue));
        }

        [Fact]
        public void The_folder_status_monitor_reads_the_folders_the_service_keeps()
        {
            Assert.True(KnowledgeBaseBusiness.SetKBRootPath(_root));
            var folder = Path.Combine(service.Dir, "ledgers");
            Directory.CreateDirectory(Path.Combine(folder, "2023"));

            // Add folder, then the monitor's query (GetAllDocumentsTasks) on the service's database.
            KnowledgeBaseBusiness.AddDocument([folder], "");
            Assert.Contains("ledgers", Folders());
            Assert.Contains("2023", Folders());

            // Delete folder (DeleteDirecs): the monitor no longer checks it.
            Assert.True(KnowledgeBaseBusiness.DeleteFolder(Path.Combine(_root, "ledgers")).Result);
            Assert.DoesNotContain("ledgers", Folders());

            // DBFilePath's value, written out: KnowledgeBasePageVM itself needs WPF to load.
            static List<string> Folders()
            {
                using var context = EFCoreContext.GetAINContextContext(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pfm_e_service", "Knowledge.db"));
                return context.Knowledge.AsNoTracking().Where(k => k.IsDirectoryType).ToList().ConvertAll(k => k.DocumentName);
            }
        }

        /// <summary>A document outside the knowledge base, as picked in a dialog.</summary>
        string Source(string name, string text)
        {
            var path = Path.Combine(service.Dir, "picked", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }
    }
}
