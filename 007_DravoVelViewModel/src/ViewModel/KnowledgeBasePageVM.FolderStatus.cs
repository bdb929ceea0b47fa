/*
 * Adds files and folders to the knowledge base and tracks each item's parse status until the item
 * reaches a final state. Both add commands filter the user's choice, hand it to
 * KnowledgeBaseBusiness on a worker thread, then return to the dispatcher to add the results to
 * the first entry of _localKnowLedgeList, re-sort that list and copy it into
 * _crruentKnowLedgeSource, the collection the page shows. Documents are polled one at a time by
 * DoWork. Folders are rated by MonitorFolderRecursively, which takes the status of every file and
 * subfolder beneath them. A folder whose status is at least DOCUMENTPARSED is written to
 * FolderStatusCache, and later passes then read that value instead of asking the service again.
 */
using DravoVel.Assist.LocalFile;
using DravoVel.Framework;
using DravoVel.Framework.Office;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class KnowledgeBasePageVM : VMBase
    {
        /// <summary>
        /// Gives the sort order for a DocumentStatus code, where a higher result sorts first. Codes
        /// 0 to 3 map to 4 down to 1, and any other code maps to 0. For example, items with status
        /// 0 and status 2 get 4 and 2, so the status-0 item is listed first. A folder added with
        /// status -1 gets 0, but folders are ordered ahead of files before this priority is
        /// compared.
        /// </summary>
        private int GetStatusPriority(int documentStatus)
        {
            switch (documentStatus)
            {
                case 0: return 4;
                case 1: return 3;
                case 2: return 2;
                case 3: return 1;
                default: return 0;
            }
        }
        /// <summary>
        /// Lets the user pick several documents, which pass through three filters in turn: not
        /// empty, within the size limit, and not encrypted. The files that are left are added to
        /// the current folder unless the knowledge base already has them. The new entries are
        /// merged into the displayed list, and a full reload is then started in the background. Any
        /// exception is logged, and _isUIOpt is reset in finally on every path, including the early
        /// returns.
        /// </summary>
        private async void OnAddDocumentCommand()
        {
            try
            {
                Logs.Log($"KnowledgeBasePageVM OnAddDocumentCommand LoadFile Begin");
                // _isUIOpt stays true for the whole import, including the time the dialog is open,
                // and the finally block below clears it.
                _isUIOpt = true;

                // Import stops before the dialog opens if no Office installation is found.
                if (!OfficeCheckManager.Instance.IsAnyOfficeInstalled())
                {
                    ToastModel toastModel = new ToastModel { ToastType = ToastType.Warm, Content = StringResources.KnowBaseNoneInstalled };
                    EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                    return;
                }

                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Multiselect = true;
                    openFileDialog.Filter = "All Documents (*.*)|*.msg;*.txt;*.pdf;*.doc;*.docx;*.ppt;*.pptx;|Outlook Message Files (*.msg)|*.msg|Text Files (*.txt)|*.txt|PDF Files (*.pdf)|*.pdf|Word Documents (*.doc;*.docx)|*.doc;*.docx|PowerPoint Presentations (*.ppt;*.pptx)|*.ppt;*.pptx";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string[] selectedFiles = openFileDialog.FileNames;
                        var documnets = new List<string>();
                        foreach (var file in selectedFiles)
                        {
                            // Each filter builds a new list from the list before it, so a file
                            // rejected at one stage is never checked again. Each rejected file
                            // raises its own toast, so three empty files give three warnings.
                            if (!IsEmptyDocument(file))
                            {
                                documnets.Add(file);
                            }
                            else
                            {
                                ToastModel toastModel = new ToastModel { ToastType = ToastType.Warm, Content = StringResources.KnowBaseEmptyDoc };
                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                            }
                        }
                        //文件大小
                        var filesBySizeFilter = new List<string>();
                        foreach (var file in documnets)
                        {
                            // Oversized files are reported on the chat-panel toast channel, unlike
                            // the empty and encrypted warnings, which use Notify_ShowToast.
                            if (FileHelper.IsFileSizeGreaterThan100MB(file) == false)
                            {
                                filesBySizeFilter.Add(file);
                            }
                            else
                            {
                                ToastModel toastModel = new ToastModel { ToastType = ToastType.Warm, Content = StringResources.Tip_FileSize_Tip };
                                EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
                            }
                        }
                        //加密
                        var filesByEncryptFilter = new List<string>();
                        foreach (var file in filesBySizeFilter)
                        {
                            // The encryption check runs on every remaining file, whatever its
                            // extension, and not only on PDFs.
                            if (PDFMaster.IsFileEncrypted(file) == false)
                            {
                                filesByEncryptFilter.Add(file);
                            }
                            else
                            {
                                ToastModel toastModel = new ToastModel { ToastType = ToastType.Warm, Content = StringResources.KnowBase_LiMit_DeleteTipThree };
                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                            }
                        }
                        selectedFiles = filesByEncryptFilter.ToArray();
                        //执行导入
                        if (selectedFiles.Length == 0)
                        {
                            // If the filters reject every selection, nothing is sent to the
                            // knowledge base and no reload is started.
                            return;
                        }
                        // The existence check, the adds and the info lookup all block, so they run
                        // off the UI thread. Only the list changes are marshalled back through the
                        // dispatcher.
                        await Task.Run(async () =>
                        {
                            var documentFinal = new List<string>();
                            List<IsExistDocResp> results = new List<IsExistDocResp>();
                            // The folder path passed to the business layer depends on where the
                            // page is. At the knowledge-base root the call gets an empty relative
                            // path. Anywhere else it gets the current folder's path relative to
                            // KnowBaseDicPath, as computed by GetRelativePath.
                            if (new DirectoryInfo(KnowBaseDicPath).FullName.Equals(_currentDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
                            {
                                results = await KnowledgeBaseBusiness.IsExistDocumnetInKB(selectedFiles, "");
                            }
                            else
                            {
                                results = await KnowledgeBaseBusiness.IsExistDocumnetInKB(selectedFiles, GetRelativePath(_currentDirectoryInfo.FullName, KnowBaseDicPath));
                            }
                            if (results != null && results.Count > 0)
                            {
                                // Only entries with Result false are added, one AddDocument call
                                // per file. Each non-null returned item contributes its TargetPath
                                // to documentFinal, so duplicates and failed adds never reach the
                                // info lookup.
                                results.ForEach(item =>
                                {
                                    if (!item.Result)
                                    {
                                        List<KnowledgeBaseItem> documents = new List<KnowledgeBaseItem>();
                                        if (new DirectoryInfo(KnowBaseDicPath).FullName.Equals(_currentDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            documents = KnowledgeBaseBusiness.AddDocument(new string[1] { item.TargetPath }, "");
                                        }
                                        else
                                        {
                                            documents = KnowledgeBaseBusiness.AddDocument(new string[1] { item.TargetPath }, GetRelativePath(_currentDirectoryInfo.FullName, KnowBaseDicPath));
                                        }
                                        if (documents != null && documents.Count > 0)
                                        {
                                            foreach (var temp in documents)
                                            {
                                                if (temp != null)
                                                {
                                                    documentFinal.Add(temp.TargetPath);
                                                }
                                            }
                                        }
                                    }
                                });

                                // Gets the current info for every newly added document in one
                                // call. If this returns null or empty, the displayed list is left
                                // as it was and only the background reload below refreshes it.
                                var infos = KnowledgeBaseBusiness.GetDocumentsInfo(documentFinal.ToArray());
                                if (infos != null && infos.Count > 0)
                                {
                                    var list = infos.ToList();
                                    var app = Application.Current;
                                    if (app != null)
                                    {
                                        // Invoke blocks the worker until the list has been updated
                                        // on the UI thread. This keeps the worker from going on
                                        // while the list is being changed.
                                        app.Dispatcher.Invoke(new Action(() =>
                                        {
                                            list.ForEach(t =>
                                            {
                                                _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.Add(t);
                                            });

                                            // The new items are appended and then the whole list
                                            // is re-sorted. Folders come first, because true
                                            // compares above false and p2 is compared with p1.
                                            // After that comes a higher GetStatusPriority, and
                                            // then the newest edit date.
                                            _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.Sort((p1, p2) =>
                                            {
                                                int v = p2.IsDirectoryType.CompareTo(p1.IsDirectoryType);
                                                if (v != 0)
                                                    return v;

                                                int p1Priority = GetStatusPriority(p1.DocumentStatus);
                                                int p2Priority = GetStatusPriority(p2.DocumentStatus);

                                                int desc = p2Priority.CompareTo(p1Priority);
                                                if (desc != 0)
                                                    return desc;

                                                // Edit dates are parsed with DateTime.Parse on each
                                                // comparison. Folders built in this class store them
                                                // as "yyyy-MM-dd HH:mm:ss".
                                                return DateTime.Parse(p2.DocumentEditeDate).CompareTo(DateTime.Parse(p1.DocumentEditeDate));
                                            });

                                            // _crruentKnowLedgeSource is cleared and refilled from
                                            // the sorted list, so the view shows the new order and
                                            // not just appended items.
                                            _crruentKnowLedgeSource.Clear();
                                            _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.ForEach(t =>
                                            {
                                                _crruentKnowLedgeSource.Add(t);
                                            });
                                        }));
                                    }
                                }
                            }
                        });
                        // The reload of the current folder is started without being awaited, so
                        // the command can finish, and reset _isUIOpt, while the reload is still
                        // running.
                        Task.Run(() => GetAllDocumentsTasks(_currentDirectoryInfo.FullName, true));
                    }
                }
                Logs.Log($"KnowledgeBasePageVM OnAddDocumentCommand LoadFile End");
            }
            catch (Exception ex)
            {
                Logs.Log($"KnowledgeBasePageVM OnAddDocumentCommand LoadFile Eoor" + ex.Message.ToString());
            }
            finally
            {
                _isUIOpt = false;
            }
        }
        /// <summary>
        /// Imports one folder chosen by the user into the current knowledge-base folder. It then
        /// adds a folder entry for the copy to the displayed list, and refreshes the move-target
        /// tree and the document list. Exceptions are caught and ignored, and _isUIOpt is reset in
        /// finally.
        /// </summary>
        private async void OnAddDictoryCommand()
        {
            try
            {
                _isUIOpt = true;
                if (!OfficeCheckManager.Instance.IsAnyOfficeInstalled())
                {
                    ToastModel toastModel = new ToastModel { ToastType = ToastType.Warm, Content = StringResources.KnowBaseNoneInstalled };
                    EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                    return;
                }

                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    string selectedPath = folderBrowserDialog.SelectedPath;
                    // The folder is sent as a single path, with the same root and subfolder choice
                    // of relative path as in the document import.
                    await Task.Run(() =>
                    {
                        if (new DirectoryInfo(KnowBaseDicPath).FullName.Equals(_currentDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
                        {
                            KnowledgeBaseBusiness.AddDocument(new string[1] { selectedPath }, "");
                        }
                        else
                        {
                            KnowledgeBaseBusiness.AddDocument(new string[1] { selectedPath }, GetRelativePath(_currentDirectoryInfo.FullName, KnowBaseDicPath));
                        }
                        // Blocks the worker thread for one second before it checks the import's
                        // result on disk.
                        Task.Delay(1000).Wait();
                        // 导入文件夹之后更新
                        var knowledges = new List<KnowledgeModel>();
                        // The entry is expected under the current folder with the same name as the
                        // selected folder. For example, selecting C:\Docs\Reports looks for
                        // <current folder>\Reports. If that folder is missing, no entry is added.
                        string folderPath = Path.Combine(_currentDirectoryInfo.FullName, Path.GetFileName(selectedPath));
                        if (Directory.Exists(folderPath))
                        {
                            var directoryInfo = new DirectoryInfo(folderPath);
                            // The entry is built from the folder on disk with status -1. Its date
                            // uses the same format that the sort comparer parses.
                            knowledges.Add(new KnowledgeModel
                            {
                                DocumentLinkPath = directoryInfo.FullName,
                                IsDirectoryType = true,
                                DocumentStatus = -1,
                                DocumentEditeDate = directoryInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                DocumentName = directoryInfo.Name
                            });
                        }
                        else
                        {
                            // This return leaves only the worker lambda, so the tree refresh and
                            // the background reload after the await still run.
                            return;
                        }

                        // Skips the UI update when an entry with the same DocumentLinkPath,
                        // compared case-insensitively, is already displayed, so importing a folder
                        // again does not list it twice.
                        if (knowledges.Any(knowledge => _crruentKnowLedgeSource.Any(otherKnowledge => otherKnowledge.DocumentLinkPath.ToLower() == knowledge.DocumentLinkPath.ToLower()))) return;
                        // 避免跨线程异常
                        var app = Application.Current;
                        if (app != null)
                        {
                            // Adding, sorting and rebuilding _crruentKnowLedgeSource follow the
                            // same steps as the document import, so both paths give the same
                            // order.
                            app.Dispatcher.Invoke(new Action(() =>
                            {
                                // 添加新知识项
                                knowledges.ForEach(t =>
                                {
                                    _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.Add(t);
                                });

                                // 排序知识列表
                                _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.Sort((p1, p2) =>
                                {
                                    int v = p2.IsDirectoryType.CompareTo(p1.IsDirectoryType);
                                    if (v != 0)
                                        return v;

                                    int p1Priority = GetStatusPriority(p1.DocumentStatus);
                                    int p2Priority = GetStatusPriority(p2.DocumentStatus);

                                    int desc = p2Priority.CompareTo(p1Priority);
                                    if (desc != 0)
                                        return desc;

                                    return DateTime.Parse(p2.DocumentEditeDate).CompareTo(DateTime.Parse(p1.DocumentEditeDate));
                                });

                                _crruentKnowLedgeSource.Clear();
                                _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.ForEach(t =>
                                {
                                    _crruentKnowLedgeSource.Add(t);
                                });
                            }));
                        }
                    });
                    // 导入的文件夹也成为移动的目标
                    GetAllDicPathTreeList(KnowBaseDicPath);

                    // As in the document import, the reload is started but not awaited.
                    Task.Run(() => GetAllDocumentsTasks(_currentDirectoryInfo.FullName, true));
                }
            }
            catch
            {

            }
            finally
            {
                _isUIOpt = false;
            }
        }

        /// <summary>
        /// Polls the service for one document, about every half second, until it returns no info or
        /// reports a status of at least DOCUMENTPARSED. Each reply's status, preview path and error
        /// text are copied into both displayed lists. At the end the last preview path is stored in
        /// PDFDicRes under the document's path. Cancellation is checked before and inside each
        /// lookup, and the exception is rethrown to the caller.
        /// </summary>
        private async Task DoWork(KnowledgeModel model, CancellationToken cancellationToken)
        {
            try
            {
                string pdfpath = "";
                ObservableCollection<KnowledgeModel> info;

                // The loop always makes at least one lookup. A reply that is still below
                // DOCUMENTPARSED leads to another one.
                do
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    info = await Task.Run(() =>
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        return KnowledgeBaseBusiness.GetDocumentsInfo([model.DocumentPath]);
                    }, cancellationToken);

                    // The wait comes after each lookup, so even a document that is already parsed
                    // costs one 500 ms delay before DoWork finishes.
                    await Task.Delay(500, cancellationToken);

                    if (info != null && info.Count > 0)
                    {
                        int updates = info[0].DocumentStatus;
                        pdfpath = info[0].previewPath;
                        string error = info[0].ErrorDescription;

                        var app = Application.Current;
                        if (app != null)
                        {
                            // BeginInvoke queues the list update without waiting, so polling goes
                            // on while the UI applies it. Items queued at Render priority run in
                            // the order they were queued.
                            app.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                UpdateDocumentStatus(_crruentKnowLedgeSource, model.DocumentLinkPath, updates, pdfpath, error);
                                var Local = _localKnowLedgeList.FirstOrDefault().LedgeModelDataList;
                                UpdateDocumentStatus(Local, model.DocumentLinkPath, updates, pdfpath, error);
                            }));
                        }

                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    // 返回结果为空、解析完成或者解析失败时退出循环
                } while (info != null && info.Count > 0 && info[0].DocumentStatus < (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED);

                // An existing entry is overwritten rather than added again, because Dictionary.Add
                // throws on a duplicate key. If the first reply is empty, the stored preview path
                // is the initial empty value.
                if (!PDFDicRes.ContainsKey(model.DocumentPath))
                {
                    PDFDicRes.Add(model.DocumentPath, pdfpath);
                }
                else
                {
                    PDFDicRes[model.DocumentPath] = pdfpath;
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets DocumentPath on every folder entry whose name matches exactly, with case-sensitive
        /// ordinal comparison. It also copies that entry's edit date onto model, so with several
        /// matches the last one's date is kept.
        /// </summary>
        private void UpdateDirectoryInfo(IEnumerable<KnowledgeModel> collection, string documentName, string path, KnowledgeModel model)
        {
            foreach (var knowledge in collection)
            {
                if (documentName == knowledge.DocumentName && knowledge.IsDirectoryType == true)
                {
                    knowledge.DocumentPath = path;
                    model.DocumentEditeDate = knowledge.DocumentEditeDate;
                }
            }
        }

        /// <summary>
        /// Sets the status of every folder entry whose DocumentName matches exactly. File entries
        /// with the same name are left untouched.
        /// </summary>
        private void UpdateDirectoryStatus(IEnumerable<KnowledgeModel> collection, string documentName, int status)
        {
            foreach (var knowledge in collection)
            {
                if (documentName == knowledge.DocumentName && knowledge.IsDirectoryType == true)
                {
                    knowledge.DocumentStatus = status;
                }
            }
        }

        private void UpdateDocumentStatus(IEnumerable<KnowledgeModel> collection, string documentLinkPath, int status, string previewPath, string errorMsg)
        {
            foreach (var knowledge in collection)
            {
                // Paths are compared after lowercasing, so entries that differ only in case are
                // all updated.
                if (documentLinkPath.ToLower() == knowledge.DocumentLinkPath.ToLower())
                {
                    knowledge.DocumentStatus = status;
                    knowledge.previewPath = previewPath;
                    knowledge.ErrorDescription = errorMsg;
                }
            }
        }

        /// <summary>
        /// Works out a folder's combined parse status from its own files and, recursively, from its
        /// subfolders. A folder found in FolderStatusCache returns the cached value at once, so
        /// none of its subtree is queried. Subfolders are checked concurrently, and the result is
        /// cached only when its status is at least DOCUMENTPARSED.
        /// </summary>
        private async Task<FolderStatus> MonitorFolderRecursively(string folderPath, CancellationToken token)
        {
            FolderStatus folderStatus = new FolderStatus();
            string key = Path.GetFullPath(folderPath);

            if (FileCacheManager<string, int, string>.FolderStatusCache.ContainsKey(key))
            {
                int cacheStatus = FileCacheManager<string, int, string>.FolderStatusCache[key];
                folderStatus.Status = cacheStatus;
                return folderStatus;
            }

            try
            {
                // 获取当前文件夹下的文档
                var documentsInfo = await Task.Run(() =>
                {
                    // Cancellation checks are taken under lockObject, the same lock that
                    // SaveFolderCacheData holds while it writes the cache.
                    lock (lockObject)
                    {
                        token.ThrowIfCancellationRequested();
                    }

                    // documentObject lets only one GetAllDocuments call run at a time across all
                    // concurrent recursions.
                    lock (documentObject)
                    {
                        return KnowledgeBaseBusiness.GetAllDocuments(GetRelativePath(folderPath, KnowBaseDicPath));
                    }
                },token);

                // 递归处理子文件夹
                if (documentsInfo != null && documentsInfo.Any())
                {
                    // Each subfolder is checked in parallel. Its status is added to SubFolders
                    // when it finishes, so the order of SubFolders follows completion and not the
                    // listing.
                    await Task.WhenAll(documentsInfo.Where(model => model.IsDirectoryType).Select(async model =>
                    {
                        string subFolderPath = Path.Combine(folderPath, model.DocumentName);
                        var subFolderStataus = await MonitorFolderRecursively(subFolderPath, token);
                        folderStatus.SubFolders.Add(subFolderStataus);
                    }));
                }

                lock (lockObject)
                {
                    token.ThrowIfCancellationRequested();
                }

                // No reply from the service: the folder keeps the waiting status, which is not
                // cached, so it is asked again on the next pass.
                if (documentsInfo == null)
                {
                    return folderStatus;
                }
                // Precedence is parsed, then waiting, then failed, then parsing. A folder counts
                // as parsed only if every file and subfolder is parsed. An empty listing therefore
                // counts as parsed, because All is true on no items. Otherwise one waiting item
                // makes the folder waiting even if another item has failed.
                List<KnowledgeModel> fileModels = documentsInfo
                    .Where(model => !model.IsDirectoryType)
                    .ToList();
                // 检查所有文件和文件夹状态
                if (fileModels.All(model => model.DocumentStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED) &&
                    folderStatus.SubFolders.All(subFolder => subFolder.Status == (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED))
                {
                    // Example: two parsed files and one parsed subfolder give DOCUMENTPARSED,
                    // which is then cached below.
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED;
                }
                else if (fileModels.Any(model => model.DocumentStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTWAITTING) ||
                    folderStatus.SubFolders.Any(subFolder => subFolder.Status == (int)DOCUMENTPARSESTATUS.DOCUMENTWAITTING))
                {
                    // Waiting spreads upward, so one waiting file deep in the tree marks every
                    // folder above it as waiting.
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTWAITTING;
                }
                else if (fileModels.Any(model => model.DocumentStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTANALYSEFAIL) ||
                    folderStatus.SubFolders.Any(subFolder => subFolder.Status == (int)DOCUMENTPARSESTATUS.DOCUMENTANALYSEFAIL))
                {
                    // Failure is reported only when nothing beneath is still waiting.
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTANALYSEFAIL;
                }
                else
                {
                    // What is left, with no waiting or failed item and not everything parsed, is
                    // reported as parsing.
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTPARSING;
                }


                lock (lockObject)
                {
                    token.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }

            // 缓存该文件夹的最终状态
            if (folderStatus.Status >= (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED)
            {
                // Only statuses of at least DOCUMENTPARSED are cached, so folders in an earlier
                // state are checked again on the next pass.
                SaveFolderCacheData(folderPath, folderStatus.Status);
            }

            return folderStatus;
        }

        /// <summary>
        /// Refreshes a folder entry's status in both displayed lists. It uses the cached value when
        /// there is one, and otherwise runs MonitorFolderRecursively against a timeout. Entries
        /// that are not folders are ignored.
        /// </summary>
        private async Task UpdateFolderStatusAsync(KnowledgeModel model, string directoryPath, int timeoutMilliseconds, CancellationToken token)
        {
            if (model.IsDirectoryType == false) return;

            // This starting value is used for the UI update unless the monitor task finishes
            // before the timeout.
            int folderStatus = (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED;
            string subFolderPath = Path.Combine(directoryPath, model.DocumentName);
            string key = Path.GetFullPath(subFolderPath);

            // 优先查询本地的缓存
            if (FileCacheManager<string, int, string>.FolderStatusCache.ContainsKey(key))
            {
                // On a cache hit the UI is updated synchronously and the method returns without
                // querying the service.
                int status = FileCacheManager<string, int, string>.FolderStatusCache[key];

                // 加入这个if判断，防止 Application.Current==null 时出错
                var currentApp = Application.Current;
                if (currentApp != null)
                {
                    currentApp.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                    {
                        if (model.IsDirectoryType)
                        {
                            UpdateDirectoryStatus(_crruentKnowLedgeSource, model.DocumentName, status);
                            if (_localKnowLedgeList != null && _localKnowLedgeList.Count > 0)
                            {
                                UpdateDirectoryStatus(_localKnowLedgeList.FirstOrDefault().LedgeModelDataList, model.DocumentName, status);
                            }
                        }
                    }));
                }

                return;
            }

            var monitorFolderTask = MonitorFolderRecursively(subFolderPath, token);
            // The delay has no token, so cancelling stops only the monitor task. If the timeout
            // wins, the monitor keeps running, and the cache write at its end can still happen.
            var timeoutTask = Task.Delay(timeoutMilliseconds);

            var completedTask = await Task.WhenAny(monitorFolderTask, timeoutTask);
            // The result is read only when the monitor finishes first. A cancelled monitor is
            // turned into OperationCanceledException for the caller.
            if (completedTask != timeoutTask && completedTask == monitorFolderTask)
            {
                // 如果 monitorFolderTask 被取消了，抛出异常
                if (monitorFolderTask.Status == TaskStatus.Canceled && monitorFolderTask.IsCanceled)
                {
                    throw new OperationCanceledException();
                }
                FolderStatus folderStatusModel = monitorFolderTask.Result;

                // 刷新缓存数据
                folderStatus = folderStatusModel.Status;
                // Caching here writes the same key the monitor may already have saved, and
                // SaveFolderCacheData updates rather than adds in that case.
                if (folderStatus >= (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED)
                {
                    SaveFolderCacheData(subFolderPath, folderStatus);
                }

                // 检测是否有文件夹或者文件在分析
                if (folderStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTWAITTING)
                {
                    // A waiting folder raises the global analysing flag. This method never clears
                    // it.
                    StateManager.IsHavingDocumentAnalysing = true;
                }
            }

            // 加入这个if判断，防止 Application.Current==null 时出错
            var app = Application.Current;
            if (app != null)
            {
                // Both lists are updated under Invoke, so the method does not finish until the UI
                // has the new status. The second list is touched only if _localKnowLedgeList has
                // an entry.
                app.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    if (model.IsDirectoryType)
                    {
                        UpdateDirectoryStatus(_crruentKnowLedgeSource, model.DocumentName, folderStatus);
                        if (_localKnowLedgeList != null && _localKnowLedgeList.Count > 0)
                        {
                            UpdateDirectoryStatus(_localKnowLedgeList.FirstOrDefault().LedgeModelDataList, model.DocumentName, folderStatus);
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Keeps the in-memory FolderStatusCache and the persistent cache in step for one folder,
        /// keyed by full path so that different spellings of the same folder share an entry.
        /// </summary>
        private void SaveFolderCacheData(string folderPath, int folderStatus)
        {
            // 判断当前文件夹的缓存数据，如果存在，则更新，否则便添加
            string key = Path.GetFullPath(folderPath);
            // The lock makes the ContainsKey check and the following write one step, so concurrent
            // recursions cannot both add the same key.
            lock (lockObject)
            {
                if (FileCacheManager<string, int, string>.FolderStatusCache.ContainsKey(key))
                {
                    FileCacheManager<string, int, string>.FolderStatusCache[key] = folderStatus;
                    // The persistent update and add calls are not awaited, so the dictionary is
                    // changed at once while storage catches up later.
                    FileCacheManager<string, int, string>.Instance.UpdateAsync("00000000", key, folderStatus);
                }
                else
                {
                    FileCacheManager<string, int, string>.FolderStatusCache.Add(key, folderStatus);
                    FileCacheManager<string, int, string>.Instance.AddAsync("00000000", key, folderStatus);
                }
            }
        }

        /// <summary>
        /// Tracks one document's parsing through DoWork against a timeout and raises the analysing
        /// flag before it starts. If DoWork finishes first and the displayed entry has failed, the
        /// part of its error text after the first colon is shown as a toast.
        /// </summary>
        private async Task UpdateDocumentStatusAsync(KnowledgeModel model, string directoryPath, int timeoutMilliseconds, CancellationToken token)
        {
            if (model.IsDirectoryType == true) return;

            // Set before polling starts, and this method never resets it.
            StateManager.IsHavingDocumentAnalysing = true;
            var childTask = DoWork(model, token);

            var timeoutTask = Task.Delay(timeoutMilliseconds);

            // On timeout DoWork is not cancelled and keeps polling, but no failure toast is shown
            // for it.
            var completedTask = await Task.WhenAny(childTask, timeoutTask);

            if (completedTask != timeoutTask && completedTask == childTask)
            {
                // 如果 childTask 被取消了，抛出异常
                if (childTask.Status == TaskStatus.Canceled && childTask.IsCanceled)
                {
                    throw new OperationCanceledException();
                }
                try
                {
                    // 加入这个if判断，防止 Application.Current==null 时出错
                    var app = Application.Current;
                    if (app != null)
                    {
                        // This is queued at the same Render priority as DoWork's last status
                        // update, which was queued earlier, so the entry already holds the final
                        // status when this runs.
                        app.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                        {
                            foreach (var source in _crruentKnowLedgeSource)
                            {
                                if (model.IsDirectoryType == false)
                                {
                                    if (model.DocumentLinkPath.ToLower() == source.DocumentLinkPath.ToLower() && source.DocumentStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTANALYSEFAIL)
                                    {
                                        // Only the second segment is shown. For example,
                                        // "Parse:Unsupported format" shows "Unsupported format",
                                        // and text with no colon shows no toast.
                                        string[] keyWords = source.ErrorDescription.Split(':');
                                        if (keyWords.Length > 1)
                                        {
                                            ToastModel toastModel = new ToastModel { ToastType = ToastType.Warm, Content = keyWords[1] };
                                            EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                                        }
                                    }
                                }
                            }
                        }));
                    }
                }
                catch
                {
                }
            }
        }
    }
}
