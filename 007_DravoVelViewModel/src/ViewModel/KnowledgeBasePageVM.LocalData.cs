/*
 * Loads the local knowledge base list and keeps the item selection state in step for a WPF view
 * model. OnLoadedCommand sets KnowBaseDicPath and _currentDirectoryInfo first, and later steps
 * read them. When an account is logged in, LoadLocalData builds a single KnowledgeBase from the
 * shortcut (.lnk) files and subfolders in that folder, sorts it and copies it into
 * _crruentKnowLedgeSource. The selection commands set IsSelectedItem and IsMutilMode on items in
 * both _crruentKnowLedgeSource and _parentKnowBaseData.LedgeModelDataList, then recompute
 * IsCheckedAll and IsEnabled. The folder-walking methods cache each folder's entries in
 * _directoryAllInfos and fetch document data per folder from KnowledgeBaseBusiness.
 */
using DravoVel.Assist.EvritraId;
using DravoVel.ViewModel.Business;
using DravoVel.Framework;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Threading.Tasks;
using DravoVel.Model;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Automation;
using System.Xml.XPath;
using System.Security.AccessControl;

namespace DravoVel.ViewModel.ViewModel
{
    /// <summary>
    /// knowledgebase VM
    /// </summary>
    public partial class KnowledgeBasePageVM : VMBase
    {
        /// <summary>
        /// 取消弹出
        /// </summary>
        /// <param name="knowLedge">具体对象</param>
        private void OnSetUnCheckedCommand(KnowledgeModel knowLedge)
        {
            // IsEnabled is reset to true first, so each check below can only clear it, and each
            // check does so for its own reason.
            IsEnabled = true;
            knowLedge.IsSelectedItem = false;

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
            // The selection is read from the parent base's list after the click was deselected.
            // When nothing is left selected, neither count branch runs and IsMutilMode keeps its
            // previous value.
            var selectedModels = _parentKnowBaseData.LedgeModelDataList.Where(t => t.IsSelectedItem)?.ToList();
            if (selectedModels == null) return;
            if (selectedModels.Count == 1)
            {
                IsMutilMode = false;
                _parentKnowBaseData.LedgeModelDataList.ForEach(t => t.IsMutilMode = false);
            }
            else if (selectedModels.Count > 1)
            {
                IsMutilMode = true;
                _parentKnowBaseData.LedgeModelDataList.ForEach(t => t.IsMutilMode = true);
            }
            // Selecting any directory entry disables the actions.
            if (selectedModels.Where(t => t.IsDirectoryType)?.ToList().Count > 0)
            {
                IsEnabled = false;
            }
            // The smallest status below 2 disables the actions. For example, statuses {-1, 2} give
            // a minimum of -1. Local shortcut entries are built with status -1, so selecting any
            // of them disables the actions.
            if ((selectedModels.Any() ? selectedModels.Select(t => t.DocumentStatus).Min() : 2) < 2)
            {
                IsEnabled = false;
            }
            // Only a largest status of exactly 3 disables here. An empty selection falls back to
            // 3, so clearing the last selection leaves IsEnabled false.
            if ((selectedModels.Any() ? selectedModels.Select(t => t.DocumentStatus).Max() : 3) == 3)
            {
                IsEnabled = false;
            }
        }

        /// <summary>
        /// Check is all selected
        /// </summary>
        /// <returns></returns>
        private bool CheckIsAllSelected()
        {
            // Counts over the current source, not the parent base's list.
            var list = _crruentKnowLedgeSource;
            var count = 0;
            foreach (var item in list)
            {
                if (item.IsSelectedItem)
                {
                    count++;
                }
            }
            // The count > 0 test keeps an empty list from being reported as all selected.
            if (count == list.Count && count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void OnCheckAllCommand()
        {
            // IsEnabled starts as true and the checks at the end can clear it, as in
            // OnSetUnCheckedCommand.
            IsEnabled = true;
            IsCheckedAll = true;
            var list = _crruentKnowLedgeSource;
            // Multi mode is switched on only for two or more items. With a single item,
            // IsMutilMode keeps whatever value it had before.
            if (list.Count > 1)
            {
                IsMutilMode = true;
            }
            foreach (var item in list)
            {
                if (!item.IsSelectedItem)
                {
                    item.IsSelectedItem = true;
                }
                if (IsMutilMode)
                {
                    item.IsMutilMode = true;
                }
            }
            // The parent base's list is marked as well, because GetCanExcute and
            // OnSetUnCheckedCommand read the selection from that list rather than from the current
            // source.
            foreach (var item in _parentKnowBaseData.LedgeModelDataList)
            {
                if (!item.IsSelectedItem)
                {
                    item.IsSelectedItem = true;
                }
                if (IsMutilMode)
                {
                    item.IsMutilMode = true;
                }
            }

            // Everything is now selected, so the enable checks run over the whole current list.
            if (list.ToList().Where(t => t.IsDirectoryType)?.ToList().Count > 0)
            {
                IsEnabled = false;
            }
            if ((list.Any() ? list.Select(t => t.DocumentStatus).Min() : 2) < 2)
            {
                IsEnabled = false;
            }
            // An empty list falls back to 3 and therefore disables the actions.
            if ((list.Any() ? list.Select(t => t.DocumentStatus).Max() : 3) == 3)
            {
                IsEnabled = false;
            }
        }

        /// <summary>
        /// 全不选
        /// </summary>
        private void OnUnCheckAllCommand()
        {
            IsMutilMode = false;
            IsCheckedAll = false;
            IsEnabled = true;

            // Multi mode is cleared only on items that were selected, so the other items keep
            // their flag.
            foreach (var item in _crruentKnowLedgeSource)
            {
                if (item.IsSelectedItem)
                {
                    item.IsSelectedItem = false;
                    item.IsMutilMode = false;
                }
            }
            // Both lists are cleared so that the selection state in the parent base matches the
            // current source.
            foreach (var item in _parentKnowBaseData.LedgeModelDataList)
            {
                if (item.IsSelectedItem)
                {
                    item.IsSelectedItem = false;
                    item.IsMutilMode = false;
                }
            }
        }

        /// <summary>
        /// 常规展示文本
        /// </summary>
        private void OnNormalStyleCommand()
        {
            IsDetailModle = false;
        }

        /// <summary>
        /// 详细展示文本
        /// </summary>
        private void OnDetailStyleCommand()
        {
            IsDetailModle = true;
        }

        /// <summary>
        /// view
        /// </summary>
        private void OnLoadedCommand()
        {
            Logs.Log("KnowledgeBasePageVM OnLoadedCommand");
            // Both flags are reset on every load of the view.
            _isUIOpt = false;
            _isOut = false;
            // This must run first, because the tree build, the DirectoryInfo and LoadLocalData all
            // read KnowBaseDicPath.
            GetKnowBaseDicPath();
            GetAllDicPathTreeList(KnowBaseDicPath);
            _currentDirectoryInfo = new DirectoryInfo(KnowBaseDicPath);
            // The cache thread of the FileCacheManager singleton is stopped before GetCacheData
            // runs.
            FileCacheManager<string, int, string>.Instance.StopCacheThreadAsync();
            GetCacheData();
            // Local data is loaded only for a logged-in account. Otherwise the lists keep their
            // previous contents.
            if (AccountManager.IsLogin)
            {
                LoadLocalData();
            }
        }

        private void GeneratePDFRes(KnowledgeModel item)
        {
            // Runs in the background and is not awaited by the caller. The first preview path
            // stored for a document path is kept, later calls for the same path return early, and
            // any exception is swallowed.
            Task.Run(() =>
            {
                try
                {
                    if (PDFDicRes.ContainsKey(item.DocumentPath))
                    {
                        return;
                    }
                    PDFDicRes.Add(item.DocumentPath, item.previewPath);
                }
                catch (Exception ex)
                {

                }
            });
        }


        /// <summary>
        /// 父容器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public T FindParent<T>(DependencyObject obj) where T : DependencyObject
		{
			// Walks up the visual tree one parent at a time until it reaches an ancestor of type T
			// or a null parent at the root.
			DependencyObject parent = obj;
			while (parent != default(T))
			{
				// VisualTreeHelper.GetParent throws for objects that are not visuals, and the
				// catch turns that into a null result.
				try
				{
					//获得obj的父容器
					parent = VisualTreeHelper.GetParent(parent);

					//如果父容器是T,就返回他
					if (parent is T)
					{
						return (T)parent;
					}
				}
				catch (Exception)
				{

					return default(T);
				}
			}
			return default(T);
		}

        /// <summary>
        /// 知识库切换事件
        /// </summary>
        /// <param name="data"></param>
        private void OnKnowledgeBaseItemClickCommand(KnowledgeBase data)
        {
            // The selection is cleared before the source is replaced.
            OnClearSelectCommand();
            _crruentKnowLedgeSource.Clear();
            data.LedgeModelDataList.ForEach(t => _crruentKnowLedgeSource.Add(t));
            // Switching the parent base last makes the later selection and enable checks act on
            // the new base's list.
            _parentKnowBaseData = data;
        }

        /// <summary>
        /// get shortcut target
        /// </summary>
        /// <param name="lnkPath"></param>
        /// <returns></returns>
        private string GetShortcutTarget(string lnkPath)
        {
            // Resolves the shortcut through the Windows Shell COM object by late binding. It opens
            // the shortcut's folder as a namespace, then looks up the file by name.
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
            var folder = shell.Namespace(Path.GetDirectoryName(lnkPath));
            var link = folder.ParseName(Path.GetFileName(lnkPath));
            if (link != null)
            {
                // GetLink.Path is the path the shortcut points to. An item that cannot be found
                // yields an empty string instead.
                return link.GetLink.Path;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// get file info from local path
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        private ObservableCollection<KnowledgeModel> GetLocalInkFile(string folderPath)
        {
            var knowledgeBasePath = new ObservableCollection<KnowledgeModel>();
            if (Directory.Exists(folderPath))
            {
                // Only .lnk files directly in the folder are read. Subfolders are handled
                // separately through GetAllSubDicPath.
                var files = Directory.GetFiles(folderPath, "*.lnk");
                foreach (var file in files)
                {
                    var targetPath = GetShortcutTarget(file);
                    // If the target does not exist, the name is empty and the date falls back to
                    // the current time. This makes such entries sort as the newest among entries
                    // of equal status.
                    var fileName = GetTargetName(targetPath);
                    var updateTime = GetTargetLastWriteTime(targetPath);
                    // DocumentLinkPath holds the shortcut path and DocumentPath holds the target
                    // path. The date uses the "yyyy-MM-dd HH:mm:ss" text that the sort later reads
                    // with DateTime.Parse.
                    knowledgeBasePath.Add(new KnowledgeModel()
                    {
                        DocumentName = fileName,
                        DocumentEditeDate = updateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        DocumentStatus = -1,
                        DocumentLinkPath = Path.GetFullPath(file).ToString(),
                        DocumentPath = targetPath
                    });
                }
            }
            return knowledgeBasePath;
        }

        /// <summary>
        /// get target last writetime
        /// </summary>
        /// <param name="targetPath"></param>
        /// <returns></returns>
        private DateTime GetTargetLastWriteTime(string targetPath)
        {
            try
            {
                if (File.Exists(targetPath))
                {
                    return File.GetLastWriteTime(targetPath);
                }
            }
            catch { }
            // This fallback covers both a missing file and any exception thrown while reading it.
            return DateTime.Now;
        }

        /// <summary>
        /// GetTargetName
        /// </summary>
        /// <param name="targetPath"></param>
        /// <returns></returns>
        private string GetTargetName(string targetPath)
        {
            try
            {
                if (File.Exists(targetPath))
                {
                    return Path.GetFileName(targetPath);
                }
            }
            catch { }
            // An empty name marks a target that was missing or could not be read.
            return "";
        }

        /// <summary>
        /// Loading 本地加载之后的 knowledgebase
        /// </summary>
        private async void LoadLocalData()
        {
            // The file system work runs in Task.Run. The collection updates after the await run
            // back on the caller's context.
            var knowLedgeBaseList = new ObservableCollection<KnowledgeModel>();
            var dirInfos = new List<KnowBaseDirectoryInfo>();
            await Task.Run(() =>
            {
                // With an empty path, both lists stay empty and the base ends up with no items.
                if (!string.IsNullOrWhiteSpace(KnowBaseDicPath))
                {
                    knowLedgeBaseList = GetLocalInkFile(KnowBaseDicPath);
                    dirInfos = GetAllSubDicPath(KnowBaseDicPath);
                }
                if (dirInfos.Count > 0)
                {
                    foreach (var dir in dirInfos)
                    {
                        // Directory entries carry no DocumentPath. Their link path is the folder
                        // itself, and their edit date comes from the folder's LastWriteTime.
                        knowLedgeBaseList.Add(new KnowledgeModel()
                        {
                            DocumentLinkPath = dir.FullName,
                            IsDirectoryType = true,
                            DocumentStatus = -1,
                            DocumentEditeDate = dir.LastWriteTime,
                            DocumentName = dir.Name
                        });
                    }
                }
            });
            _localKnowLedgeList.Clear();
            // The local list always holds this single base, rebuilt on each load, and it is marked
            // as selected.
            _localKnowLedgeList.Add(new KnowledgeBase()
            {
                IsSelectedItem = true,
                KnowLedgeTitle = "Knowledge Base",
                LedgeModelDataList = new List<KnowledgeModel>(knowLedgeBaseList)
            });
            _crruentKnowLedgeSource.Clear();
            _parentKnowBaseData = _localKnowLedgeList.FirstOrDefault();
            // The comparator orders entries by three keys in turn, as traced in the next comments.
            _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.Sort((p1, p2) =>
            {
                // Comparing p2 to p1 gives descending order. For a file p1 and a directory p2,
                // true.CompareTo(false) is 1, so the directory comes first.
                int dirComparison = p2.IsDirectoryType.CompareTo(p1.IsDirectoryType); // 目录优先

                if (dirComparison != 0)
                {
                    return dirComparison; // 类型不同
                }
                // 其次按照状态排序
                int statusComparison = GetStatusPriority(p2.DocumentStatus).CompareTo(GetStatusPriority(p1.DocumentStatus));

                if (statusComparison != 0)
                {
                    return statusComparison; // 状态不同，返回状态比较结果
                }

                // 状态相同，按time排序
                return DateTime.Parse(p2.DocumentEditeDate).CompareTo(DateTime.Parse(p1.DocumentEditeDate));
            });
            // The sorted items are copied into the current source, which was emptied above.
            _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.ForEach(t => _crruentKnowLedgeSource.Add(t));
            // The document scan starts in the background and is not awaited, so this method
            // returns before the scan finishes.
            Task.Run(() => GetAllDocumentsTasks(KnowBaseDicPath, false));
            _currentDirectoryInfo = new DirectoryInfo(KnowBaseDicPath);
        }

        /// <summary>
        /// directory and doc task
        /// </summary>
        /// <param name="mainFolderPath"></param>
        /// <returns></returns>
        private async Task GetDirectoryInfosAsync(string mainFolderPath)
        {
            try
            {
                DirectoryInfo mainFolder = new DirectoryInfo(mainFolderPath);
                // At most three top-level subfolders are handed to the loop at the same time.
                // Deeper levels are walked inside ProcessDirectoryAsync.
                int maxDegreeOfParallelism = 3;
                DirectoryInfo[] subDirectories = mainFolder.GetDirectories();

                await Task.Run(() =>
                {
                    try
                    {
                        // All branches share the dircorycts token. Cancelling it stops the loop,
                        // and the resulting OperationCanceledException is swallowed.
                        Parallel.ForEach(subDirectories, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism, CancellationToken = dircorycts.Token }, subDirectory => {
                            ProcessDirectoryAsync(subDirectory, dircorycts.Token);
                        });
                    }
                    catch (OperationCanceledException)
                    {

                    }
                });
            }
            catch (System.OperationCanceledException)
            {

            }
        }

        private async Task ProcessDirectoryAsync(DirectoryInfo directory, CancellationToken cancellationToken)
        {
            try
            {
                // Check if the cancellation token was triggered
                cancellationToken.ThrowIfCancellationRequested();

                // A folder's own entries are processed before its children.
                await DoWorksAsync(directory, cancellationToken);

                // Process subdirectories recursively
                await Task.WhenAll(directory.GetDirectories().Select(subDirectory =>
                {
                    return ProcessDirectoryAsync(subDirectory, cancellationToken);
                }));
            }
            catch (OperationCanceledException)
            {

            }
            catch { }
        }

        private async Task DoWorksAsync(DirectoryInfo directory, CancellationToken cancellationToken)
        {
            try
            {

                cancellationToken.ThrowIfCancellationRequested();

                await Task.Run(async () =>
                {
                    try
                    {
                        // A folder's entry list holds its subfolders first, then the documents
                        // returned for it.
                        var dirInfos = new List<KnowBaseDirectoryInfo>();
                        var knowLedgeBaseList = new ObservableCollection<KnowledgeModel>();
                        if (!string.IsNullOrWhiteSpace(directory.FullName))
                        {
                            dirInfos = GetAllSubDicPath(directory.FullName);
                        }
                        if (dirInfos.Count > 0)
                        {
                            // subdirectory
                            foreach (var dir in dirInfos)
                            {
                                knowLedgeBaseList.Add(new KnowledgeModel()
                                {
                                    DocumentLinkPath = dir.FullName,
                                    IsDirectoryType = true,
                                    DocumentStatus = -1,
                                    DocumentEditeDate = dir.LastWriteTime,
                                    DocumentName = dir.Name
                                });
                            }
                        }
                        // subfile
                        var resultData = await KnowledgeBaseBusiness.GetAllDocuments(directory.Name);
                        if (resultData != null && resultData.Count > 0)
                        {
                            foreach (var item in resultData)
                            {
                                knowLedgeBaseList.Add(item);
                            }
                        }
                        // add dirinfo data
                        if (_directoryAllInfos.TryGetValue(directory, out var expectedKn))
                        {
                            if (!new DirectoryInfo(KnowBaseDicPath).FullName.Equals(directory.FullName, StringComparison.OrdinalIgnoreCase))
                            {
                                _directoryAllInfos[directory] = new ObservableCollection<KnowledgeModel>(knowLedgeBaseList);
                            }
                        }
                        else
                        {
                            _directoryAllInfos.Add(directory, new ObservableCollection<KnowledgeModel>(knowLedgeBaseList));
                        }
                        // update ui
                        if (_currentDirectoryInfo.FullName.Equals(new DirectoryInfo(directory.FullName).FullName, StringComparison.OrdinalIgnoreCase))
                        {
                            // The status refresh runs only when documents were returned for this
                            // folder.
                            if (resultData != null && resultData.Count > 0)
                            {
                                UpdatedStatus(resultData.ToList());
                            }
                        }
                        else
                        {
                            if (resultData != null && resultData.Count > 0)
                            {
                                UpdatedStatus(resultData.ToList());
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {

                    }
                });
            }
            catch (OperationCanceledException)
            {

            }
            catch { }
        }
        private async Task UpdatedStatus(List<KnowledgeModel> taskParameters)
        {
            try
            {
                // 180000 ms is a timeout of three minutes for each item.
                int timeoutMilliseconds = 180000;

                // All items run at the same time. Each one races its DoWork call against its own
                // delay.
                await Task.WhenAll(taskParameters.Select(async taskParam =>
                {
                    var cts = new CancellationTokenSource();
                    var statusTask = DoWork(taskParam, cts.Token);
                    var timeoutTask = Task.Delay(timeoutMilliseconds, cts.Token);

                    var completedTask = await Task.WhenAny(statusTask, timeoutTask);

                    // If the delay finishes first, the token is cancelled and an
                    // OperationCanceledException is thrown. Task.WhenAll passes it up, and the
                    // catch below logs it.
                    if (completedTask == timeoutTask)
                    {
                        cts.Cancel();
                        cts.Token.ThrowIfCancellationRequested();
                    }
                }));
            }
            catch (OperationCanceledException)
            {
                Logs.Log("Task has been canceled.");
            }
        }
        
        /// <summary>
        /// 操作按钮点击控制
        /// </summary>
        /// <returns></returns>
        public bool GetCanExcute()
        {
            // Buttons are enabled when at least one item in the parent base's list is selected.
            var selectedList = _parentKnowBaseData.LedgeModelDataList.Where(t => t.IsSelectedItem)?.ToList();
            if (selectedList.Count >= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// get regit knowledge path
        /// </summary>
        public void GetKnowBaseDicPath()
        {
            // 获取当前用户名
            string currentUserDomain = Environment.UserDomainName;
            string currentUserName = Environment.UserName;
            GetSID(currentUserDomain,currentUserName);

            // 指定注册表路径
            string registryPath = @"Software\JavaSoft\Prefs\ai.service";
            // 指定要读取的键名
            string keyName = "monitor.directory";
            ReadRegistryValue(registryPath, keyName);

            // The knowledge base folder is LocalApplicationData\pfm_e_service\document, for
            // example under the user's AppData\Local folder.
            string localLowFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string documentFolder = Path.Combine(Path.Combine(localLowFolder, "pfm_e_service"), "document");
            KnowBaseDicPath = documentFolder;
            if (string.IsNullOrWhiteSpace(KnowBaseDicPath))
            {
                Logs.Log("Regedit url key path not found");
            }
        }

        /// <summary>
        /// get sid
        /// </summary>
        /// <param name="userDomain"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        string GetSID(string userDomain, string userName)
        {
            try
            {
                // Translates the domain and user name into a SID string. On failure it returns
                // "Error: " followed by the message instead of throwing.
                NTAccount ntAccount = new NTAccount(userDomain, userName);
                SecurityIdentifier sid = (SecurityIdentifier)ntAccount.Translate(typeof(SecurityIdentifier));
                return sid.ToString();
            }
            catch (Exception ex)
            {
                return $"Error: {ex.Message}";
            }
        }

        /// <summary>
        /// get regedit path
        /// </summary>
        /// <param name="registryPath"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        string ReadRegistryValue(string registryPath, string keyName)
        {
            try
            {
                // Opens the subkey under HKEY_CURRENT_USER read-only. OpenSubKey returns null for
                // a missing key.
                using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(registryPath))
                {
                    if (key != null)
                    {
                        object? value = key.GetValue(keyName);
                        key.Close();
                        // A missing value gives an empty string, as do a missing key and any
                        // exception.
                        return value?.ToString() ?? "";
                    }
                }
            }
            catch (Exception ex)
            {
                return "";
            }
            return "";
        }
    }
}
