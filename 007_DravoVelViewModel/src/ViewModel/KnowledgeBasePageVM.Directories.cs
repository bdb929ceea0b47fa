/*
 * Folder and document plumbing for the knowledge-base page: paths, cancellation sources, flags for
 * the polling loop, and helpers that read folders from disk and documents through
 * KnowledgeBaseBusiness. Document queries and moves name a folder by its path relative to
 * KnowBaseDicPath, with the root given as an empty string. GetAllDicPathTreeList builds the
 * move-target tree and starts reading the subfolders without waiting for them. ResetTasks cancels
 * parsing and folder reading and replaces the folder token, so reads started afterwards run
 * uncancelled.
 */
using DravoVel.Framework;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class KnowledgeBasePageVM : VMBase
    {
        /// <summary>
        /// 知识库服务的数据库文件，在服务的数据文件夹中（知识库文件夹 document 旁）
        /// </summary>
        public static string DBFilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pfm_e_service", "Knowledge.db");

        /// <summary>
        /// 当前打开的知识库文件夹
        /// </summary>
        private static DirectoryInfo _currentDirectoryInfo;

        private readonly object lockObject = new object();
        private readonly object documentObject = new object();

        /// <summary>
        /// 当前解析任务的取消源与解析动画事件
        /// </summary>
        private Lazy<(CancellationTokenSource cts, Action<bool> handler)> lazyCtsAndStatus =
            new Lazy<(CancellationTokenSource cts, Action<bool> handler)>(() => (new CancellationTokenSource(), null));

        /// <summary>
        /// ResetTasks cancels and then replaces this source, so a cancellation reaches only tasks
        /// that took the old token.
        /// </summary>
        private CancellationTokenSource dircorycts = new CancellationTokenSource();

        /// <summary>
        /// 页面内操作中（删除/重新添加），文件变化通知不刷新列表
        /// </summary>
        private bool _isUIOpt;

        /// <summary>
        /// 已离开知识库页面
        /// </summary>
        private bool _isOut;

        private bool loopStarted;

        /// <summary>
        /// 列表已含当前文件夹的条目，之后的轮询只刷新其状态
        /// </summary>
        private bool IsUpdatedDics { get; set; }

        private string[] _localDocumentCheckList;

        /// <summary>
        /// 为空时轮询加入的条目进页面列表 InnerRAGSource
        /// </summary>
        private ObservableCollection<KnowledgeModel> localKnowBaseSource;

        /// <summary>
        /// Reads _crruentKnowLedgeSource on each access, so it follows that field whenever the
        /// field is replaced.
        /// </summary>
        private ObservableCollection<KnowledgeModel> InnerRAGSource => _crruentKnowLedgeSource;

        private readonly string[] supportedFormat = { ".pdf", ".docx", ".doc", ".txt", ".ppt", ".pptx", ".msg" };

        /// <summary>
        /// 取当前文件夹的文档（含解析状态）
        /// </summary>
        private Task<List<KnowledgeModel>> GetDataFromDatabase(bool isIO)
        {
            // With no current folder the root is queried, as an empty string; otherwise the
            // folder's path relative to KnowBaseDicPath is used.
            string folder = _currentDirectoryInfo == null ? string.Empty : GetRelativePath(_currentDirectoryInfo.FullName, KnowBaseDicPath);
            return KnowledgeBaseBusiness.GetAllDocuments(folder);
        }

        private static string GetStatusDescription(int status)
        {
            // Casts the number to DOCUMENTPARSESTATUS and returns the member's name; a number with
            // no member gives its digits, so 99 gives "99".
            return ((DOCUMENTPARSESTATUS)status).ToString();
        }

        private static bool IsEmptyDocument(string path)
        {
            // True only for an existing file of length zero; a missing path gives false.
            return File.Exists(path) && new FileInfo(path).Length == 0;
        }

        /// <summary>
        /// 子文件夹列表
        /// </summary>
        private List<KnowBaseDirectoryInfo> GetAllSubDicPath(string directoryPath)
        {
            // A missing folder gives an empty list instead of throwing; times are formatted on a
            // 24-hour clock with seconds.
            if (!Directory.Exists(directoryPath))
            {
                return new List<KnowBaseDirectoryInfo>();
            }
            return new DirectoryInfo(directoryPath).GetDirectories().Select(d => new KnowBaseDirectoryInfo
            {
                Name = d.Name,
                FullName = d.FullName,
                LastWriteTime = d.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss")
            }).ToList();
        }

        /// <summary>
        /// 文件夹树（移动的目标）并读取所有子文件夹的文档
        /// </summary>
        private void GetAllDicPathTreeList(string mainFolderPath)
        {
            if (Directory.Exists(mainFolderPath))
            {
                // The root node takes the localized title, and child nodes take their folder
                // names.
                KnowLedgeInfos = new List<KnowLedgeInfoDetail> { GetDicPathTree(mainFolderPath, StringResources.KnowLedgeBase_Title) };
                // The returned task is discarded, so reading starts and this method returns at
                // once.
                _ = GetDirectoryInfosAsync(mainFolderPath);
            }

            // Recurses depth-first through every subfolder; each node keeps its full path.
            static KnowLedgeInfoDetail GetDicPathTree(string folderPath, string name) => new KnowLedgeInfoDetail
            {
                name = name,
                path = folderPath,
                childs = Directory.GetDirectories(folderPath).Select(d => GetDicPathTree(d, Path.GetFileName(d))).ToList()
            };
        }

        /// <summary>
        /// 读取文件夹解析状态缓存
        /// </summary>
        private async void GetCacheData()
        {
            // A null cache leaves the current FolderStatusCache as it was.
            var cache = await FileCacheManager<string, int, string>.Instance.LoadCacheFromFileAsync("00000000");
            if (cache != null)
            {
                FileCacheManager<string, int, string>.FolderStatusCache = cache;
            }
        }

        private void CreateKnowBaseSubFolder(string rootPath, string folderName)
        {
            // An empty or whitespace name creates nothing.
            if (string.IsNullOrWhiteSpace(folderName))
            {
                return;
            }
            KnowledgeBaseBusiness.AddFolder(Path.Combine(rootPath, folderName));
        }

        /// <summary>
        /// 把文档移到知识库的另一个文件夹
        /// </summary>
        private void MoveFile(string documentPath, string targetFolder)
        {
            // Adds a copy under the target folder first. The original is deleted only when some
            // returned entry has a TargetPath other than the original path. A null result, or one
            // that returns only the same path, leaves the original where it was.
            var added = KnowledgeBaseBusiness.AddDocument(new[] { documentPath }, GetRelativePath(targetFolder, KnowBaseDicPath));
            if (added != null && added.Any(a => a.TargetPath != documentPath))
            {
                KnowledgeBaseBusiness.DeleteDocument(new[] { documentPath });
            }
        }

        /// <summary>
        /// 为拖入的文件建立目标文件夹
        /// </summary>
        private void BuildCurrentDirectoryStructure(List<List<string>> files)
        {
            foreach (var file in files)
            {
                // The third item of each inner list is the destination file path, and its folder
                // is created; folders that already exist are left alone.
                Directory.CreateDirectory(Path.GetDirectoryName(file[2]));
            }
        }

        /// <summary>
        /// 停止解析与文件夹读取任务
        /// </summary>
        private void ResetTasks()
        {
            // Stops the parsing handler first, then cancels and replaces the folder token and
            // clears the folder-status running flag.
            SetCancelAnalysing_Handler();
            dircorycts.Cancel();
            dircorycts = new CancellationTokenSource();
            isFolderStatusTaskRunning = false;
        }
    }
}
