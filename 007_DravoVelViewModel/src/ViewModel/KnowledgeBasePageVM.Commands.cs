/*
 * Runs the knowledge base page's document operations: it copies background status and folder
 * results onto the UI thread, deletes files and folders one at a time or as a batch, adds dropped
 * files, shows files in Explorer and tracks which items are selected. The delete and add commands
 * set _isUIOpt while they run and publish Notify_KBGetInputFiles with GetInputFiles as a callback.
 * They do the heavy work inside Task.Run and then start GetAllDocumentsTasks on the current
 * directory to reload the list. A file whose name appears in fileModels is kept from deletion, or
 * is sent to the batch upload page instead of being added, with a warning toast. Every removal is
 * applied to both _crruentKnowLedgeSource and _parentKnowBaseData.LedgeModelDataList so the two
 * lists stay in step.
 */
using DravoVel.Assist.LocalFile;
using DravoVel.Framework;
using DravoVel.Framework.NamedPipe;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Office;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Exception = System.Exception;
using Path = System.IO.Path;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class KnowledgeBasePageVM : VMBase
    {
        #region private member fucntion

        /// <summary>
        /// 更新文档本身状态
        /// </summary>
        /// <param name="documentInfos"></param>
        /// <returns></returns>
        private async Task UpdateDocumentStatusAsync(IEnumerable<KnowledgeModel> documentInfos)
        {
            // Nothing here is awaited. Each model is queued as its own Render-priority BeginInvoke
            // work item, so the returned task completes before any status reaches the UI.
            foreach (var model in documentInfos)
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                    {
                        // Directory entries are skipped here; UpdateFolderPathAsync queues those.
                        // The values below are read when the callback runs on the UI thread, not
                        // when it is queued.
                        if (!model.IsDirectoryType)
                        {
                            int documentStatus = model.DocumentStatus;
                            string documentPath = model.previewPath;
                            string ErrorDescription = model.ErrorDescription;
                            // The same status, preview path and error text are written to the
                            // visible source and to the first local knowledge list, so both copies
                            // of the entry agree.
                            UpdateDocumentStatus(_crruentKnowLedgeSource, model.DocumentLinkPath, documentStatus,documentPath,ErrorDescription);
                            UpdateDocumentStatus(_localKnowLedgeList.FirstOrDefault().LedgeModelDataList, model.DocumentLinkPath, documentStatus, documentPath, ErrorDescription);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// 更新文件夹状态
        /// </summary>
        /// <param name="documentInfos"></param>
        /// <returns></returns>
        private async Task UpdateFolderPathAsync(IEnumerable<KnowledgeModel> documentInfos)
        {
            // This mirrors UpdateDocumentStatusAsync but acts only on directory entries. Each one
            // is queued as a separate Render-priority BeginInvoke, and nothing is awaited.
            foreach (var model in documentInfos)
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                    {
                        if (model.IsDirectoryType)
                        {
                            string _documentPath = model.DocumentPath;

                            // The folder is located by DocumentName and updated in both the
                            // visible list and the first local list, so both views show the same
                            // path.
                            UpdateDirectoryInfo(_crruentKnowLedgeSource, model.DocumentName, _documentPath, model);
                            UpdateDirectoryInfo(_localKnowLedgeList.FirstOrDefault().LedgeModelDataList, model.DocumentName, _documentPath, model);
                        }
                    }));
                }
            }
        }
        /// <summary>
        /// Builds the chain of directories from rootPath down to subPath, with the root first. Both
        /// paths are made absolute first, and Path.Combine returns subPath unchanged when subPath
        /// is absolute, so the walk starts at subPath and climbs through Parent while FullName
        /// still starts with rootPath. Example: root C:\KB and sub C:\KB\a\b give [C:\KB, C:\KB\a,
        /// C:\KB\a\b].
        /// </summary>
        private List<string> GetParentPaths(string rootPath, string subPath)
        {
            rootPath = Path.GetFullPath(rootPath);
            subPath = Path.GetFullPath(subPath);
            List<string> parentPaths = new List<string>();
            for (DirectoryInfo directory = new DirectoryInfo(Path.Combine(rootPath, subPath));
                 directory != null && directory.FullName.StartsWith(rootPath);
                 directory = directory.Parent)
            {
                // Each parent is inserted at index 0 so the list ends up ordered from root to leaf
                // without a reverse.
                parentPaths.Insert(0, directory.FullName);
            }

            return parentPaths;
        }

        #endregion private member fucntion

        #region Private Function For VectorInit

        /// <summary>
        /// 当前时间是否可以进行同步文档
        /// </summary>
        /// <returns></returns>
        private Boolean IsSetOffAnalysingStatus()
        {
            // Returns true only when a vector time window is configured and the current time of
            // day falls outside it, and PendingStatus is raised in that case. A missing config, or
            // one where both Begin and End are empty, returns false.
            if (FileCacheManager<string, int,string>.globalVectorTime != null)
            {
                if (string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.Begin) 
                    && string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.End))
                {
                    return false;
                }
                // If Begin does not parse, the window is open from midnight. If End does not
                // parse, the window stays open to the end of the day. So a single readable bound
                // still limits the window.
                if (!TimeSpan.TryParse(FileCacheManager<string, int, string>.globalVectorTime.Begin, out TimeSpan startTime))
                {
                    startTime = TimeSpan.MinValue;
                }

                if (!TimeSpan.TryParse(FileCacheManager<string, int, string>.globalVectorTime.End, out TimeSpan endTime))
                {
                    endTime = TimeSpan.MaxValue;
                }

                TimeSpan currentTime = DateTime.Now.TimeOfDay;
                // Example: with Begin 09:00 and End 18:00, 10:00 returns false, while 20:30 raises
                // PendingStatus and returns true. The bounds are inclusive.
                if (currentTime >= startTime && currentTime <= endTime)
                {
                    return false;
                }
                else
                {
                    // PendingStatus is raised under lockObject, the same lock
                    // SetDocumentVectorStatus takes, so a pending notification and a status toggle
                    // cannot interleave.
                    lock (lockObject)
                    {
                        PendingStatus?.Invoke();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置向量化轮训按钮
        /// </summary>
        /// <param name="status"></param>
        public void SetDocumentVectorStatus(bool status)
        {
            // The event publication and the IsStartAndStopEnabled update happen together under
            // lockObject, so subscribers and the button state see the same value.
            lock (lockObject)
            {
                EventAggregator.Instance.Publish("Notify_KBDocStatus", status);
                IsStartAndStopEnabled = status;
            }
        }

        #endregion Private Function For VectorInit

        #region private command fucntion

        /// <summary>
        /// 本地知识库多选删除
        /// </summary>

        private async void OnMutilDeleteDocumentCommand()
        {
            // This method is async void, so the try/catch here is the only place its exceptions
            // are handled. The finally block resets _isUIOpt and leaves multi-select mode whether
            // the delete succeeded or not.
            try
            {
                Logs.Log("KnowledgeBasePageVM OnMutilDeleteDocumentCommand Begin");
                _isUIOpt = true;
                // The callback is cast to the exact Action type that subscribers of
                // Notify_KBGetInputFiles expect. This happens before the background work reads
                // fileModels.
                EventAggregator.Instance.Publish(
                      "Notify_KBGetInputFiles",
                      (Action<ObservableCollection<FileModel>>)GetInputFiles // 类型转换
                  );
                await Task.Run(async () =>
                 {
                     var deleteArr = new string[] { };
                     // Entries are split into folders (true) and files (false). A key is missing
                     // when no entry of that kind exists, which is why each group is checked with
                     // ContainsKey before use.
                     Dictionary<bool, KnowledgeModel[]> idKnowLedgeGroup = _parentKnowBaseData.LedgeModelDataList.GroupBy(p => p.IsDirectoryType)
                           .ToDictionary(g => g.Key, g => g.ToArray());
                     List<KnowledgeModel> knowLedgeModelList = new List<KnowledgeModel>();
                     List<KnowledgeModel> knowLedgeModelParentList = new List<KnowledgeModel>();
                     if (idKnowLedgeGroup.ContainsKey(true))
                     {
                         foreach (KnowledgeModel knowLedgeModel in idKnowLedgeGroup[true])
                         {
                             knowLedgeModelParentList.Add(knowLedgeModel);
                         }
                     }
                     if (idKnowLedgeGroup.ContainsKey(false))
                     {
                         foreach (KnowledgeModel knowLedgeModel in idKnowLedgeGroup[false])
                         {
                             knowLedgeModelList.Add(knowLedgeModel);
                         }
                     }
                     // A batch delete only runs in multi-select mode. Otherwise the task returns
                     // without deleting anything, but the reload below still starts.
                     if (IsMutilMode)
                     {
                         List<string> fileData = new List<string>();
                         List<string> dirData = new List<string>();
                         // Files are identified by DocumentPath, while folders further down are
                         // identified by DocumentLinkPath, because those are the keys DeleteDocs
                         // and DeleteDirecs match on.
                         foreach (var data in knowLedgeModelList.Where(t => t.IsSelectedItem).Select(k => k.DocumentPath).ToArray())
                         {
                             // 是否为本地退出时，未从数据库及本地文件夹删除的内容
                             if (fileModels != null && fileModels.Count > 0)
                             {
                                 // Path.GetFileName keeps the extension, so the match against
                                 // fileModels uses the full name and ignores case, e.g. Report.PDF
                                 // matches report.pdf.
                                 string fileNameWithoutExt = Path.GetFileName(data);
                                 var fileModel = fileModels?.FirstOrDefault(i => string.Equals(i.FileName, fileNameWithoutExt, StringComparison.OrdinalIgnoreCase));
                                 // A matched file is left out of the batch and gets its own
                                 // warning toast. The remaining selected files are still deleted.
                                 if (fileModel != null)
                                 {
                                     if (Application.Current != null)
                                     {
                                         Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                         {
                                             // 灰色提示
                                             ToastModel toastModel = new ToastModel
                                             {
                                                 ToastType = ToastType.Warm,
                                                 Content = StringResources.KnowBase_LiMit_DeleteTipTwo
                                             };
                                             EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                                         }));
                                     }
                                 }
                                 else
                                 {
                                     fileData.Add(data);
                                 }
                             }
                             else
                             {
                                 fileData.Add(data);
                             }

                         }
                         // All allowed files go to DeleteDocs in one call. deleteArr keeps the
                         // requested paths, not only the ones that succeeded, for the pipe message
                         // below.
                         if (fileData.Count > 0)
                         {
                             DeleteDocs(fileData.ToArray());
                             deleteArr = fileData.ToArray();
                         }
                         foreach (var _data in knowLedgeModelParentList.Where(t => t.IsSelectedItem).Select(k => k.DocumentLinkPath).ToArray())
                         {
                             // 是否为本地退出时，未从数据库及本地文件夹删除的内容
                             if (fileModels != null && fileModels.Count > 0)
                             {
                                 // A folder is deleted only when no file at any depth below it
                                 // matches fileModels. The check shows its own toast when it finds
                                 // a match.
                                 if (!CheckDirectoryAndSubdirectories(_data))
                                 {
                                     dirData.Add(_data);
                                 }
                             }
                             else
                             {
                                 dirData.Add(_data);
                             }
                         }
                         if (dirData.Count > 0)
                         {
                             DeleteDirecs(dirData.ToArray());
                         }
                         // Only file deletions are sent to the pipe, as a JSON array of paths. The
                         // send is not awaited, so a slow or absent server does not hold up this
                         // command.
                         if (deleteArr.Count() > 0)
                         {
                             NamedPipeClient.SendMessageToServerAsync(JsonSerializeAssist.SerializeByJsonNet(deleteArr), NamedPipeClient._DravoVelToOutLookName);
                         }
                     }
                     else
                     {
                         return;
                     }
                 });
                // The reload starts after the awaited delete task has finished, so it sees the
                // removals. It runs fire-and-forget, with no wait for it to complete.
                _ = Task.Run(() => GetAllDocumentsTasks(_currentDirectoryInfo.FullName, true));
                Logs.Log("KnowledgeBasePageVM OnMutilDeleteDocumentCommand End");
            }
            catch (Exception e)
            {
                Logs.Log("KnowledgeBasePageVM OnMutilDeleteDocumentCommand Error" + e.Message.ToString());
            }
            finally
            {
                _isUIOpt = false;
                IsMutilMode = false;
            }
        }



        /// <summary>
        /// 本地知识库单选删除
        /// </summary>
        /// <param name="model"></param>
        private async void OnDeleteDocumentCommand(KnowledgeModel model)
        {
            // Deletes a single item. Like the batch version, it is async void with its own catch,
            // and the finally block resets _isUIOpt and IsMutilMode.
            try
            {
                Logs.Log("KnowledgeBasePageVM OnDeleteDocumentCommand Begin");
                _isUIOpt = true;
                EventAggregator.Instance.Publish(
                      "Notify_KBGetInputFiles",
                      (Action<ObservableCollection<FileModel>>)GetInputFiles // 类型转换
                  );
                // A null model skips all deletion and the reload, but it still logs and still runs
                // the finally reset.
                if (model != null)
                {
                    await Task.Run(async () =>
                    {
                        var deleteArr = new string[] { };
                        var deleteDirArr = new string[] { };
                        // 删除本地数据库文档数据.
                        if (!IsMutilMode)
                        {
                            // 是否为本地退出时，未从数据库及本地文件夹删除的内容
                            if (fileModels != null && fileModels.Count > 0)
                            {
                                // A folder is checked recursively through
                                // CheckDirectoryAndSubdirectories, and a file is checked by its
                                // name. Either one is left on disk when it is found in fileModels.
                                if (model.IsDirectoryType)
                                {
                                    // 校验当前文件夹下的所有文件是否存在归集中.
                                    if (!CheckDirectoryAndSubdirectories(model.DocumentLinkPath))
                                    {
                                        deleteDirArr = [model.DocumentLinkPath];
                                        DeleteDirecs(deleteDirArr);
                                    }
                                }
                                else
                                {
                                    string fileNameWithoutExt = Path.GetFileName(model.DocumentPath);
                                    // 校验文件是否存在归集中
                                    var fileModel = fileModels?.FirstOrDefault(i => string.Equals(i.FileName, fileNameWithoutExt, StringComparison.OrdinalIgnoreCase));
                                    if (fileModel != null)
                                    {
                                        if (Application.Current != null)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                            {
                                                // 灰色提示
                                                ToastModel toastModel = new ToastModel
                                                {
                                                    ToastType = ToastType.Warm,
                                                    Content = StringResources.KnowBase_LiMit_DeleteTipOne
                                                };
                                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                                            }));
                                        }
                              
                                    }
                                    else
                                    {
                                        deleteArr = [model.DocumentPath];
                                        DeleteDocs(deleteArr);
                                    }
                                }
                            }
                            else
                            {
                                // When fileModels is null or empty there is nothing to protect, so
                                // the item is deleted without any name check.
                                if (model.IsDirectoryType)
                                {
                                    deleteDirArr = [model.DocumentLinkPath];
                                    DeleteDirecs(deleteDirArr);
                                }
                                else
                                {
                                    deleteArr = [model.DocumentPath];
                                    DeleteDocs(deleteArr);
                                }
                            }

                            // Only a deleted file puts a path into deleteArr, so folder deletions
                            // are never reported over the pipe.
                            if (deleteArr.Count() > 0)
                            {
                                NamedPipeClient.SendMessageToServerAsync(JsonSerializeAssist.SerializeByJsonNet(deleteArr), NamedPipeClient._DravoVelToOutLookName);
                            }
                        }
                        else
                        {
                            return;
                        }
                    });
                    // Reloads the current directory once the awaited delete has finished, without
                    // waiting for the reload itself.
                    _ = Task.Run(() => GetAllDocumentsTasks(_currentDirectoryInfo.FullName, true));
                }
                Logs.Log("KnowledgeBasePageVM OnDeleteDocumentCommand End");
            }
            catch (Exception e)
            {
                Logs.Log("KnowledgeBasePageVM OnDeleteDocumentCommand Error" + e.Message.ToString());
            }
            finally
            {
                _isUIOpt = false;
                IsMutilMode = false;
            }
        }

        /// <summary>
        /// 文件夹删除前校验下属文件是否存在归集中引用.
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <returns></returns>
        private bool CheckDirectoryAndSubdirectories(string directoryPath)
        {
            // Depth-first search. It tests the files at this level first, then recurses into each
            // subdirectory, and stops at the first name found in fileModels. A missing directory
            // returns false. fileModels is read without a null check, so callers call this only
            // after checking that it has entries.
            if (Directory.Exists(directoryPath))
            {
                // 遍历当前目录下的所有文件
                foreach (var file in Directory.GetFiles(directoryPath))
                {
                    string fileName = Path.GetFileName(file);
                    // 检查文件是否存在于 fileModels
                    if (fileModels.Any(file => string.Equals(file.FileName, fileName, StringComparison.OrdinalIgnoreCase)))
                    {
                        // 文件已存在，返回 true
                        if (Application.Current != null)
                        {
                            // Only one toast is queued per search, because the method returns as
                            // soon as the first match is found.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                // 灰色提示
                                ToastModel toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Warm,
                                    Content = StringResources.KnowBase_LiMit_DeleteTipOne
                                };
                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                               
                            }));
                        }
                        return true;
                    }
                }

                // 遍历当前目录下的所有子目录
                foreach (var subDirectory in Directory.GetDirectories(directoryPath))
                {
                    // 递归检查每个子目录
                    if (CheckDirectoryAndSubdirectories(subDirectory))
                    {
                        // Passes a match from any nested level straight up, so the caller only
                        // learns whether a match exists, not where it is.
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// 文档删除
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private void DeleteDocs(string[] data)
        {

            // DeleteDocument returns one result per path, with a Result flag and a TargetPath. A
            // null or empty result skips every UI and cache update below.
            var result = KnowledgeBaseBusiness.DeleteDocument(data);
            if (result != null && result.Count > 0)
            {
                if (Application.Current != null)
                {
                    // Invoke, unlike BeginInvoke, blocks until the UI lists are updated, so the
                    // cache cleanup and select-all check below run after the removals.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var dataList = result;
                        foreach (var item in dataList)
                        {
                            if (item.Result)
                            {
                                // The lookup compares DocumentPath and TargetPath exactly,
                                // including case, and SingleOrDefault expects at most one entry
                                // per path.
                                var model = _crruentKnowLedgeSource.Where(t => t.DocumentPath == item.TargetPath)
                                                 .SingleOrDefault();
                                _crruentKnowLedgeSource.Remove(model);
                                _parentKnowBaseData.LedgeModelDataList.Remove(model);

                            }
                        }
                    }));
                }
                // Preview entries are dropped only for successful deletions. This runs even when
                // there is no Application, so the cache can change while the lists stay the same.
                foreach (var item in result)
                {
                    if (item.Result)
                    {
                        this.PDFDicRes.Remove(item.TargetPath);
                    }
                }
                // After removal, the select-all flags are cleared unless the remaining items are
                // all still selected.
                if (!CheckIsAllSelected())
                {
                    IsCheckedAllFlag = false;
                    IsCheckedAll = false;
                }
            }
        }
        /// <summary>
        /// 文件夹 文件夹
        /// </summary>
        /// <param name="data"></param>
        private void DeleteDirecs(string[] data)
        {

            // DeleteFolder is called once per path, so each folder succeeds or fails independently
            // and a null result skips only that folder.
            for (int i = 0; i < data.Length; i++)
            {
                var result = KnowledgeBaseBusiness.DeleteFolder(data[i]);
                if (result != null)
                {
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (result.Result)
                            {
                                // Both sides are compared as normalised full paths ignoring case,
                                // so C:\KB\Docs matches c:\kb\docs.
                                var model = _crruentKnowLedgeSource.Where(t => new DirectoryInfo(result.FolderPath).FullName.Equals(t.DocumentLinkPath, StringComparison.OrdinalIgnoreCase))
                                      .SingleOrDefault();
                                _crruentKnowLedgeSource.Remove(model);
                                _parentKnowBaseData.LedgeModelDataList.Remove(model);
                                #region  目录删除时 清除上级目录的文件状态缓存值
                                // The folder's status cache key is its absolute path. It is
                                // removed from the in-memory FolderStatusCache and from the
                                // instance store, and the RemoveAsync call is not awaited.
                                string folderPath = Path.GetFullPath(model.DocumentLinkPath);
                                if (FileCacheManager<string, int, string>.FolderStatusCache.TryGetValue(folderPath, out int currentStatus))
                                {
                                    FileCacheManager<string, int, string>.FolderStatusCache.Remove(folderPath);
                                    FileCacheManager<string, int, string>.Instance.RemoveAsync("00000000", folderPath);
                                }
                                #endregion
                            }
                        }));
                    }

                    // The select-all state is rechecked for each non-null result, including failed
                    // ones.
                    if (!CheckIsAllSelected())
                    {
                        IsCheckedAllFlag = false;
                        IsCheckedAll = false;
                    }
                }
            }
            // 删除的文件夹不再是移动的目标
            GetAllDicPathTreeList(KnowBaseDicPath);
        }

        /// <summary>
        /// 拖拽文件新增事件
        /// </summary>
        /// <param name="docs"></param>
        private async void OnDropDocumentAddCommand(string[] docs)
        {
            // Dropped paths pass through filters in order: Office must be installed, then
            // non-empty, then at most 100 MB, then not encrypted, then a supported format. Each
            // filter feeds only its survivors to the next. Example: empty a.pdf, 150 MB b.docx,
            // encrypted c.pdf and e.xyz with an unlisted extension are all dropped, and only the
            // rest are added.
            try
            {
                Logs.Log("KnowledgeBasePageVM OnDropDocumentAddCommand Begin");
                _isUIOpt = true;
                // Without an Office install nothing is added. The return still passes through the
                // finally block, which clears _isUIOpt.
                if (!OfficeCheckManager.Instance.IsAnyOfficeInstalled())
                {
                    ToastModel toastModel = new ToastModel
                    {
                        ToastType = ToastType.Warm,
                        Content = StringResources.KnowBaseNoneInstalled
                    };
                    EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                    return;
                }

                // 检查文件是否为空文件, 并返回错误提示

                List<string> notEmptyFiles = new List<string>();
                foreach (string path in docs)
                {
                    if (IsEmptyDocument(path))
                    {
                        ToastModel toastModel = new ToastModel
                        {
                            ToastType = ToastType.Warm,
                            Content = StringResources.KnowBaseEmptyDoc
                        };
                        EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                    }
                    else
                    {
                        notEmptyFiles.Add(path);
                    }
                }
                List<string> docsSizeCheck = new List<string>();
                foreach (string path in notEmptyFiles)
                {
                    // Oversized files get their toast on Notify_ShowChatPanelToast, not on
                    // Notify_ShowToast like the other filters.
                    if (FileHelper.IsFileSizeGreaterThan100MB(path))
                    {
                        ToastModel toastModel = new ToastModel
                        {
                            ToastType = ToastType.Warm,
                            Content = StringResources.Tip_FileSize_Tip
                        };
                        EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
                        continue;
                    }
                    else
                    {
                        docsSizeCheck.Add(path);
                    }
                }

                // 检查文件是否有访问密码，并返回错误提示
                List<string> notEncryptFiles = new List<string>();
                foreach (string path in docsSizeCheck)
                {
                    if (PDFMaster.IsFileEncrypted(path))
                    {
                        ToastModel toastModel = new ToastModel
                        {
                            ToastType = ToastType.Warm,
                            Content = StringResources.KnowBase_LiMit_DeleteTipThree
                        };
                        EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                    }
                    else
                    {
                        notEncryptFiles.Add(path);
                    }
                }
                //docs 剔除掉文件大小超过限制和具有安全密码的文件
                docs = notEncryptFiles.ToArray();

                // 检查文件类型是否为支持类型
                List<string> formatDocs = new List<string>();
                foreach (string path in docs)
                {
                    string ext = Path.GetExtension(path).ToLower();
                    // The extension keeps its leading dot and is matched in lower case against
                    // supportedFormat. Unsupported files are dropped without a toast.
                    if (supportedFormat.Contains(ext))
                    {
                        formatDocs.Add(path);
                    }
                }
                docs = formatDocs.ToArray();

                // When every dropped file was filtered out, the method returns before any
                // background work or reload.
                if (docs.Length == 0)
                {
                    return;
                }

                await Task.Run(async () =>
                {
                    var _addFiles = new List<List<string>>();
                    var _formatFiles = new List<List<string>>();
                    var _tipFiles = new List<List<string>>();
                    foreach (var item in docs)
                    {
                        // 转换为新的路径
                        var fileName = KnowledgeServiceCaller.ProcessStringNoneCover(item);
                        // newPath is the target inside the current directory, and path is its
                        // folder, which is passed to SaveFile and encoded below.
                        var newPath = KnowledgeServiceCaller.ProcessStringForAdd(_currentDirectoryInfo.FullName, fileName, item);
                        string path = Path.GetDirectoryName(newPath);
                        // 兼容中文序列化压缩.
                        var _pathUtf16 = string.Concat(path.Select(c =>
                        {
                            // 转成 utf-16 字符
                            int charCode2 = System.Text.Encoding.Unicode.GetBytes(c.ToString())[0];
                            // 设字符码在190以后用16进制表示
                            return charCode2 >= 191 ? "_" + charCode2.ToString("x2") : "" + c;
                        }).ToArray());


                        // A dropped file whose name matches fileModels is not stored. It goes to
                        // _tipFiles, a toast is shown, and any file already at newPath is deleted.
                        if (fileModels != null && fileModels.Count > 0)
                        {
                            string fileNameWithoutExt = Path.GetFileName(item);
                            var fileModel = fileModels?.FirstOrDefault(i => string.Equals(i.FileName, fileNameWithoutExt, StringComparison.OrdinalIgnoreCase));
                            if (fileModel != null)
                            {
                                // The layout is name, encoded folder, target path, collected path,
                                // in the order OpenBatchUploadFilesPage takes its first four
                                // arguments below.
                                _tipFiles.Add([fileModel.FileName, _pathUtf16, newPath, fileModel.Path]);
                                ToastModel toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Warm,
                                    Content = StringResources.KnowBase_LiMit_AddTipTwo
                                };
                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                                File.Delete(newPath);
                            }
                            else
                            {
                                // _formatFiles gets name, encoded folder, target, and _addFiles
                                // gets source, target folder, target. They are always appended
                                // together, so the two lists have equal counts.
                                _formatFiles.Add([Path.GetFileName(item), _pathUtf16, newPath]);
                                FileStoreManager.Instance.SaveFile(item, path);
                                _addFiles.Add([item, path, newPath]);
                            }
                        }
                        else
                        {
                            // 添加文件之前自动触发一次存储归集.
                            _formatFiles.Add([Path.GetFileName(item), _pathUtf16, newPath]);
                            FileStoreManager.Instance.SaveFile(item, path);
                            _addFiles.Add([item, path, newPath]);
                        }


                    };
                    if (_tipFiles.Count > 0)
                    {
                        foreach (var item in _tipFiles)
                        {
                            // Each matched file opens its own batch upload page, with false as the
                            // last argument.
                            FileUploadPostManager.Instance.OpenBatchUploadFilesPage(item[0].ToString(), item[1].ToString(), item[2].ToString(), item[3].ToString(), false);
                        }
                    }
                    // Both structures are built only when at least one file was stored. Files sent
                    // to upload do not take part.
                    if (_addFiles.Count > 0)
                    {
                       // 调用构造文件夹方法
                        BuildCurrentDirectoryStructure(_addFiles);
                        BuildCurrentDirectoryStructure(_formatFiles);
                       
                    }



                });
                // Reloads the current directory after the awaited add, without waiting for the
                // reload.
                _ = Task.Run(() => GetAllDocumentsTasks(_currentDirectoryInfo.FullName, true));
                Logs.Log("KnowledgeBasePageVM OnDropDocumentAddCommand End");
            }
            catch (Exception e)
            {
                Logs.Log("KnowledgeBasePageVM OnDropDocumentAddCommand Eoor" + e.Message.ToString());
            }
            finally
            {
              
                    // Only _isUIOpt is reset here. Unlike the delete commands, IsMutilMode is left
                    // as it was.
                    _isUIOpt = false;
         
            }
        }

        #endregion private command fucntion

        #region protected detail command

        /// <summary>
        /// 设置是否为预览模式
        /// </summary>
        /// <param name="mode"></param>
        private void OnSetPreviewCommand(bool mode)
        {
            // The property is assigned only when the mode actually changes, so setting the same
            // value again has no effect.
            if (this.IsPreviewMode != mode)
            {
                this.IsPreviewMode = mode;
            }
        }

        /// <summary>
        /// 资料库定位本地文件
        /// </summary>
        /// <param name="model"></param>
        private void OnOpenLocalDocumentCommand(KnowledgeModel model)
        {
            Logs.Log("KnowledgeBasePageVM OnOpenLocalDocumentCommand Begin");
            List<string> ids = new List<string>();
            // In multi-select mode every selected entry in LedgeModelDataList is shown, folders
            // included. Otherwise only the given model is shown.
            if (IsMutilMode)
            {
                ids = _parentKnowBaseData.LedgeModelDataList
                        .Where(t => t.IsSelectedItem)
                        .Select(k => k.DocumentPath)
                        .ToList();
            }
            else
            {
                ids.Add(model.DocumentPath);
            }

            for (int i = 0; i < ids.Count; i++)
            {
                try
                {
                    // /select highlights the item in a new Explorer window, one per path. The
                    // quotes keep paths that contain spaces as one argument.
                    ProcessStartInfo process = new ProcessStartInfo("Explorer.exe")
                    {
                        Arguments = "/e,/select,\"" + ids[i] + "\""
                    };
                    Process.Start(process);
                }
                catch (Exception e)
                {
                    // A failure for one path is logged and the loop goes on to the remaining
                    // paths.
                    Logs.Log("KnowledgeBasePageVM OnOpenLocalDocumentCommand Eoor" + e.Message.ToString());
                }
            }
            Logs.Log("KnowledgeBasePageVM OnOpenLocalDocumentCommand Begin");
        }

        /// <summary>
        /// 清除选中
        /// </summary>
        private void OnClearSelectCommand()
        {
            // 取消选中
            IsMutilMode = false;
            // Leaves multi-select mode, clears the select-all flags and re-enables the bottom
            // buttons before clearing the item flags.
            IsCheckedAllFlag = false;
            IsCheckedAll = false;
            IsEnabled = true;
            // Both lists are cleared because an item can be selected in either one. Each item's
            // IsMutilMode is set to the page value, which is now false.
            foreach (var data in _crruentKnowLedgeSource)
            {
                if (data.IsSelectedItem)
                {
                    data.IsSelectedItem = false;
                }
                if (data.IsMutilMode)
                {
                    data.IsMutilMode = IsMutilMode;
                }
            }
            foreach (var data in _parentKnowBaseData.LedgeModelDataList)
            {
                if (data.IsSelectedItem)
                {
                    data.IsSelectedItem = false;
                }
                if (data.IsMutilMode)
                {
                    data.IsMutilMode = IsMutilMode;
                }
            }
        }

        /// <summary>
        /// 设置选中状态命令
        /// </summary>
        /// <param name="knowLedge"></param>
        private void OnSetCheckedCommand(KnowledgeModel knowLedge)
        {
            // 选中时才可以操作底部按键
            IsEnabled = true;
            // This only sets the item to selected and never clears it, then works out all the
            // derived state again from LedgeModelDataList.
            knowLedge.IsSelectedItem = true;

            // 校验当前是否全选.
            if (CheckIsAllSelected())
            {
                IsCheckedAllFlag = true;
                IsCheckedAll = true;
            }
            else
            {
                IsCheckedAllFlag = false;
                IsCheckedAll = false;
            }

            // ToList never returns null, so the null check never returns. With zero selected items
            // neither mode branch runs.
            var IsSelectedDataGroup = _parentKnowBaseData.LedgeModelDataList.Where(t => t.IsSelectedItem).ToList();
            if (IsSelectedDataGroup == null) { return; }
            // 根据选中项数量切换多选模式
            if (IsSelectedDataGroup.Count == 1)
            {
                // One selection leaves multi-select mode and more than one enters it, and the
                // result is copied to every item so its row shows the matching mode.
                IsMutilMode = false;
                _parentKnowBaseData.LedgeModelDataList.ForEach(t => t.IsMutilMode = false);
            }
            else if (IsSelectedDataGroup.Count > 1)
            {
                IsMutilMode = true;
                _parentKnowBaseData.LedgeModelDataList.ForEach(t => t.IsMutilMode = true);
            }

            // 如果选中项中存在文件夹则删除按钮置灰
            if (IsSelectedDataGroup.Where(t => t.IsDirectoryType).ToList().Count > 0)
            {
                // Any selected folder disables the buttons.
                IsEnabled = false;
            }
            // 文件处于处理中置灰删除按钮
            int status = 2;
            // If any selected item has a status below 2 the buttons are disabled. Example:
            // statuses {2, 1} give a minimum of 1, so they are disabled. With nothing selected the
            // fallback of 2 leaves them as they are.
            if ((IsSelectedDataGroup.Any() ? IsSelectedDataGroup.Min(t => t.DocumentStatus) : status) < 2)
            {
                IsEnabled = false;
            }
            // 文件夹处于处理中置灰删除按钮
            int status2 = 3;
            // If any selected item has status 3 the buttons are disabled. Example: {2, 3} gives a
            // maximum of 3. With nothing selected the fallback of 3 also disables them.
            if ((IsSelectedDataGroup.Any() ? IsSelectedDataGroup.Max(t => t.DocumentStatus) : status2) == 3)
            {
                IsEnabled = false;
            }

        }

        #endregion private detail command
    }
}
