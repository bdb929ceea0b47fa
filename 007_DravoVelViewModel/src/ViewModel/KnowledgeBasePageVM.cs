/*
 * Backs the knowledge base page: it lists the documents and subfolders of the current folder and
 * keeps two collections in step with each other, the page's own source list and the first local
 * knowledge base's item list. Commands bound by the view add, re-add, move, ask about, select and
 * browse documents. Slow file and service work runs on the thread pool, and results are marshalled
 * back through the WPF dispatcher. Callbacks registered with MainServiceCommandControl report
 * external folder changes and file load errors. Two flags, _isOut and _isUIOpt, make the folder
 * change callback only flush the file cache instead of reloading.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using static DravoVel.ViewModel.Business.KnowledgeBaseBusiness;


namespace DravoVel.ViewModel.ViewModel
{
    public partial class KnowledgeBasePageVM : VMBase
    {
        /// <summary>
        /// Custom accessors keep the subscribers inside the tuple held by lazyCtsAndStatus, next to
        /// its CancellationTokenSource, rather than in a backing delegate field.
        /// </summary>
        public event Action<bool> AnimationStatus
        {
            add
            {
                // The lock serializes subscribe and unsubscribe, so two concurrent changes cannot
                // both read the old tuple and lose one of the handlers.
                lock (lockObject)
                {
                    // Reading Value creates the pair if it does not exist yet, so the existing
                    // token source is carried over into the replacement.
                    var (cts, existingHandler) = lazyCtsAndStatus.Value;
                    existingHandler += value;
                    // Delegates are immutable, so += produced a new handler; a fresh Lazy wrapping
                    // the same token source and the new handler is swapped in.
                    lazyCtsAndStatus = new Lazy<(CancellationTokenSource cts, Action<bool> handler)>(() =>
                        (cts, existingHandler));
                }
            }
            remove
            {
                lock (lockObject)
                {
                    // Mirrors the add accessor: removing a handler that is not subscribed leaves
                    // the combined delegate as it was.
                    var (cts, existingHandler) = lazyCtsAndStatus.Value;
                    existingHandler -= value;
                    lazyCtsAndStatus = new Lazy<(CancellationTokenSource cts, Action<bool> handler)>(() =>
                        (cts, existingHandler));
                }
            }
        }

        public event Action PendingStatus;
        /// <summary>
        /// Raised on the UI thread after an external folder change has reloaded the root folder.
        /// </summary>
        public event Action AutoBackToMainEvent;

        private ObservableCollection<KnowledgeBase> _localKnowLedgeList = new ObservableCollection<KnowledgeBase>();

        /// <summary>
        /// Replacing this collection raises no change notification; bound views follow only the
        /// collection's own item events.
        /// </summary>
        public ObservableCollection<KnowledgeBase> LocalKnowLedgeList
        {
            get => _localKnowLedgeList;
            set => _localKnowLedgeList = value;
        }

        private ObservableCollection<KnowledgeBase> _cloudKnowLedgeList = new ObservableCollection<KnowledgeBase>();

        public ObservableCollection<KnowledgeBase> CloudKnowLedgeList
        {
            get => _cloudKnowLedgeList;
            set => _cloudKnowLedgeList = value;
        }

        /// <summary>
        /// The list the page shows. OnExpendDirectoryCommand rebuilds it, and the re-add flow
        /// updates its entries in place.
        /// </summary>
        private ObservableCollection<KnowledgeModel> _crruentKnowLedgeSource =
            new ObservableCollection<KnowledgeModel>();

        /// <summary>
        /// 当前的文档列表
        /// </summary>
        public ObservableCollection<KnowledgeModel> CrruentKnowLedgeSource
        {
            get => _crruentKnowLedgeSource;
            set => _crruentKnowLedgeSource = value;
        }

        /// <summary>
        /// Both dictionaries take a DirectoryInfoComparer, so keys are matched by that comparer
        /// rather than by object reference; separate DirectoryInfo instances can therefore hit the
        /// same entry.
        /// </summary>
        Dictionary<DirectoryInfo, ObservableCollection<KnowledgeModel>> _directoryAllInfos =
            new Dictionary<DirectoryInfo, ObservableCollection<KnowledgeModel>>(new DirectoryInfoComparer());

        Dictionary<DirectoryInfo, int> _directoryAllStatus =
            new Dictionary<DirectoryInfo, int>(new DirectoryInfoComparer());

        private List<KnowLedgeInfoDetail> _knowLedgeInfos = new List<KnowLedgeInfoDetail>();

        public List<KnowLedgeInfoDetail> KnowLedgeInfos
        {
            get => _knowLedgeInfos;
            // Unlike the collection properties above, this setter goes through SetProperty, which
            // raises a change notification.
            set => SetProperty(ref _knowLedgeInfos, value);
        }

        private bool _isDetailModle;

        public bool IsDetailModle
        {
            get { return _isDetailModle; }
            set { SetProperty(ref _isDetailModle, value); }
        }

        private bool _isCheckedAll;

        public bool IsCheckedAll
        {
            get { return _isCheckedAll; }
            set { SetProperty(ref _isCheckedAll, value); }
        }

        private bool _isPreviewMode;

        public bool IsPreviewMode
        {
            get { return _isPreviewMode; }
            set { SetProperty(ref _isPreviewMode, value); }
        }

        private bool _isMutilMode;

        public bool IsMutilMode
        {
            get { return _isMutilMode; }
            set { SetProperty(ref _isMutilMode, value); }
        }

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        private bool _isStartAndStopEnabled;

        public bool IsStartAndStopEnabled
        {
            get => _isStartAndStopEnabled;
            set => SetProperty(ref _isStartAndStopEnabled, value);
        }

        private bool _isMaskVisible;

        public bool IsMaskVisible
        {
            get => _isMaskVisible;
            set => SetProperty(ref _isMaskVisible, value);
        }

        /// <summary>
        /// Plain auto property, so changing it raises no change notification.
        /// </summary>
        public bool IsCheckedAllFlag { get; set; }

        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand<KnowledgeBase> KnowledgeBaseItemClickCommand { get; set; }

        public RelayCommand NormalStyleCommand { get; set; }

        public RelayCommand DetailStyleCommand { get; set; }

        public RelayCommand<KnowledgeModel> SetCheckedCommand { get; set; }

        public RelayCommand<KnowledgeModel> DetailSetCheckedCommand { get; set; }
        public RelayCommand<KnowledgeModel> SetUnCheckedCommand { get; set; }

        public RelayCommand CheckAllCommand { get; set; }

        public RelayCommand UnCheckAllCommand { get; set; }

        public RelayCommand ClearSelectCommand { get; set; }

        public RelayCommand AddDocumentCommand { get; set; }

        public RelayCommand AddDictoryCommand { get; set; }

        public RelayCommand MutilDeleteDocumentCommand { get; set; }

        public RelayCommand<KnowledgeModel> DeleteDocumentCommand { get; set; }

        public RelayCommand<string[]> DropDocumentAddCommand { get; set; }

        public RelayCommand<KnowledgeModel> OpenLocalDocumentCommand { get; set; }

        public RelayCommand<bool> SetPreviewCommand { get; set; }

        public RelayCommand<string> CreateFolderCommand { get; set; }

        public RelayCommand StopAllTasksCommand { get; set; }

        public RelayCommand<Tuple<KnowledgeModel, string>> MoveFileCommand { get; set; }

        /// <summary>
        /// Public field rather than property, so bindings cannot observe changes to it.
        /// </summary>
        public Dictionary<string, string> PDFDicRes = new Dictionary<string, string>();

        /// <summary>
        /// Root folder of the knowledge base. The "MainDirectory" sentinel resolves to it, and
        /// relative paths sent to the service are measured from it.
        /// </summary>
        public string KnowBaseDicPath { get; set; }

        public RelayCommand<string> ExpendDirectoryCommand { get; set; }

        public RelayCommand<KnowledgeModel> AskLocalCommand { get; set; }

        public RelayCommand<KnowledgeModel> ReAddDocCommand { get; set; }

        public RelayCommand<bool> VectorStatusCommand { get; set; }

        private KnowledgeBase _parentKnowBaseData;

        private ObservableCollection<FileModel> fileModels;

        private bool isFolderStatusTaskRunning;

        private List<KnowledgeModel> cachedDocumentsInfo;

        /// <summary>
        /// Held in a field so the callback delegate stays reachable for as long as the view model
        /// is. This matters if the registration hands it to native code.
        /// </summary>
        private Pipe_CallBack _knowBaseHandler;

        private Pipe_CallBack _knowFileLoadErrHandler;

        /// <summary>
        /// Creates every command first, then registers the two service callbacks and the drag
        /// notification subscription, so the commands already exist when a callback arrives.
        /// </summary>
        public KnowledgeBasePageVM()
        {
            Logs.Log($"KnowledgeBasePageVM Constructor");
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            KnowledgeBaseItemClickCommand = new RelayCommand<KnowledgeBase>(OnKnowledgeBaseItemClickCommand);
            NormalStyleCommand = new RelayCommand(OnNormalStyleCommand);
            DetailStyleCommand = new RelayCommand(OnDetailStyleCommand);
            SetCheckedCommand = new RelayCommand<KnowledgeModel>(OnSetCheckedCommand);
            SetUnCheckedCommand = new RelayCommand<KnowledgeModel>(OnSetUnCheckedCommand);
            CheckAllCommand = new RelayCommand(OnCheckAllCommand);
            UnCheckAllCommand = new RelayCommand(OnUnCheckAllCommand);
            ClearSelectCommand = new RelayCommand(OnClearSelectCommand);
            AddDocumentCommand = new RelayCommand(OnAddDocumentCommand);
            DeleteDocumentCommand = new RelayCommand<KnowledgeModel>(OnDeleteDocumentCommand);
            MutilDeleteDocumentCommand = new RelayCommand(OnMutilDeleteDocumentCommand);
            DropDocumentAddCommand = new RelayCommand<string[]>(OnDropDocumentAddCommand);
            OpenLocalDocumentCommand = new RelayCommand<KnowledgeModel>(OnOpenLocalDocumentCommand);
            SetPreviewCommand = new RelayCommand<bool>(OnSetPreviewCommand);
            CreateFolderCommand = new RelayCommand<string>(OnCreateFolderCommand);
            MoveFileCommand = new RelayCommand<Tuple<KnowledgeModel, string>>(OnMoveFileCommand);
            DetailSetCheckedCommand = new RelayCommand<KnowledgeModel>(OnDetailSetCheckedCommand);
            StopAllTasksCommand = new RelayCommand(OnStopTasksCommand);
            ExpendDirectoryCommand = new RelayCommand<string>(OnExpendDirectoryCommand);
            AskLocalCommand = new RelayCommand<KnowledgeModel>(OnAskLocalCommand);
            AddDictoryCommand = new RelayCommand(OnAddDictoryCommand);
            ReAddDocCommand = new RelayCommand<KnowledgeModel>(OnReAddDocCommand);
            VectorStatusCommand = new RelayCommand<bool>(OnVectorStatusCommand);

            _knowBaseHandler = new Pipe_CallBack(OnKnowBaseIoHandler);
            MainServiceCommandControl.RegisterKBHandlerAsync(_knowBaseHandler);


            // The drag task notification only toggles the overlay mask (see Notify_KBDragTask).
            EventAggregator.Instance.Subscribe<bool>("Notify_KBDragTask", Notify_KBDragTask);

            _knowFileLoadErrHandler = new Pipe_CallBack(OnKnowFileLoadErrHandler);
            MainServiceCommandControl.RegisterKBLoadErrAsync(_knowFileLoadErrHandler);
        }

        /// <summary>
        /// ptrBytes points to a UTF-8 JSON BaseResp whose Data.FileLoadErr code picks a warning
        /// toast. "1" is the size limit message, "2" the document type message, "3" the combined
        /// one; any other code or null Data shows nothing.
        /// </summary>
        private void OnKnowFileLoadErrHandler(nint ptrBytes)
        {
            Logs.Log($"{nameof(KnowledgeBasePageVM)} OnKnowFileLoadErrHandler begin.");

            try
            {
                // PtrToStringUTF8 returns null for a zero pointer, and that case is logged and
                // ignored below.
                string? responseMsg = Marshal.PtrToStringUTF8(ptrBytes);
                Logs.Log($"{nameof(KnowledgeBasePageVM)} OnKnowFileLoadErrHandler Response message: {responseMsg}");

                if (responseMsg is null)
                {
                    Logs.Log($"{nameof(KnowledgeBasePageVM)} OnKnowFileLoadErrHandler Message is null");
                    return;
                }

                var errorResponse = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<KnowledgeFileErrResp>>(responseMsg);

                if (errorResponse.Data != null)
                {
                    switch (errorResponse.Data.FileLoadErr)
                    {
                        case "1":
                            // The toast is queued on the UI dispatcher at Render priority, so it
                            // is published on the UI thread whichever thread delivered the
                            // callback. If Application.Current is null, nothing is shown.
                            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                ToastModel toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Warm,
                                    Content = StringResources.KnowLedgeBase_FileErr_LargerThan500
                                };

                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                            }));

                            break;
                        case "2":
                            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                ToastModel toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Warm,
                                    Content = StringResources.KnowBase_LiMit_DocType,
                                };

                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                            }));

                            break;
                        case "3":
                            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                ToastModel toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Warm,
                                    Content = StringResources.KnowLedgeBase_FileErr_500orDocType,
                                };

                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                            }));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"{nameof(KnowledgeBasePageVM)} OnKnowFileLoadErrHandler exception occurred,msg is {ex.Message}");
            }

            Logs.Log($"{nameof(KnowledgeBasePageVM)} OnKnowFileLoadErrHandler end.");
        }

        private void GetInputFiles(ObservableCollection<FileModel> files)
        {
            fileModels = files;
        }

        /// <summary>
        /// Queued on the dispatcher because the notification can arrive off the UI thread, while
        /// IsMaskVisible feeds a binding.
        /// </summary>
        private void Notify_KBDragTask(bool isShow)
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsMaskVisible = isShow;
            }));
        }

        /// <summary>
        /// Called when the service reports a change in the knowledge base folder. The message text
        /// is only checked for null; the page always reloads the root folder rather than the folder
        /// named in the message.
        /// </summary>
        private void OnKnowBaseIoHandler(nint ptrBytes)
        {
            try
            {
                // After OnStopTasksCommand has set _isOut, a change only starts the cache writer
                // and the page is not reloaded.
                if (_isOut)
                {
                    FileCacheManager<string, int, string>.Instance.StartCacheWriterThread();
                    return;
                }

                // While OnReAddDocCommand is running, its own delete and add would trigger this
                // callback, so the reload is skipped and only the cache is written.
                if (_isUIOpt)
                {
                    FileCacheManager<string, int, string>.Instance.StartCacheWriterThread();
                    return;
                }

                string? knoledgeFileChangedMsg = Marshal.PtrToStringUTF8(ptrBytes);

                if (knoledgeFileChangedMsg == null)
                {
                    return;
                }


                // Reloads the root folder and raises AutoBackToMainEvent on the UI thread, so the
                // view returns to the main folder after an external change.
                Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    OnExpendDirectoryCommand("MainDirectory");
                    AutoBackToMainEvent?.Invoke();
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Waits for the vectorization switch to finish on the thread pool before starting the
        /// refresh, so the refresh sees the new status. The refresh itself is fire-and-forget.
        /// </summary>
        private async void OnVectorStatusCommand(bool status)
        {
            await Task.Run(() =>
            {
                KnowledgeBaseBusiness.SetKBVectorizationStatus(status);
            });
            _ = Task.Run(() =>
            {
                // Reads _currentDirectoryInfo when the task runs, so it refreshes whichever folder
                // is current at that moment.
                return GetAllDocumentsTasks(_currentDirectoryInfo.FullName, false);
            });
        }

        /// <summary>
        /// Re-adds a document by deleting it and adding the same path again into the current
        /// folder. It then marks the entry with status 1 in both lists and schedules a status
        /// refresh.
        /// </summary>
        private async void OnReAddDocCommand(KnowledgeModel knowLedge)
        {
            try
            {
                // Set before the delete so OnKnowBaseIoHandler ignores the change events this flow
                // causes; finally clears it even when a step throws.
                _isUIOpt = true;

                List<String> filePathList = new List<string>();
                List<DeleteDocResp> deleteInfo = DeleteDocument(new string[] { knowLedge.DocumentPath });
                if (deleteInfo != null && deleteInfo.Count > 0)
                {
                    foreach (var item in deleteInfo)
                    {
                        // Only a successful delete leads to the add; a failed delete or an empty
                        // result leaves the document untouched.
                        if (item.Result)
                        {
                            // Short pause between the delete and the add.
                            await Task.Delay(200);

                            await Task.Run(() =>
                            {
                                List<KnowledgeBaseItem> data = new List<KnowledgeBaseItem>();

                                // At the root the add gets an empty relative folder. In a
                                // subfolder it gets the path relative to KnowBaseDicPath; for
                                // example, root C:\KB with current C:\KB\a\b sends "a\b".
                                if (new DirectoryInfo(this.KnowBaseDicPath).FullName.Equals(_currentDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
                                {
                                    data = KnowledgeBaseBusiness.AddDocument(new string[] { knowLedge.DocumentPath }, "");

                                }
                                else
                                {
                                    data = KnowledgeBaseBusiness.AddDocument(new string[] { knowLedge.DocumentPath }, GetRelativePath(_currentDirectoryInfo.FullName, this.KnowBaseDicPath));
                                }

                                if (data != null && data.Count > 0)
                                {
                                    foreach (var knolioItem in data)
                                    {
                                        if (knolioItem != null)
                                        {
                                            filePathList.Add(knolioItem.TargetPath);
                                        }
                                    }
                                }
                            });

                            // Looks up the newly added target paths to get the preview path and
                            // error text of the first result.
                            var Response = GetDocumentsInfo(filePathList.ToArray());
                            if (Response != null && Response.Count > 0)
                            {
                                string pdfpath = Response[0].previewPath;
                                string error = Response[0].ErrorDescription;

                                // Invoke rather than BeginInvoke, so both lists carry the new
                                // status before the 2 second wait begins.
                                Application.Current?.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                                {
                                    UpdateDocumentStatus(_crruentKnowLedgeSource, Response[0].DocumentLinkPath, 1, pdfpath, error);
                                    UpdateDocumentStatus(this.LocalKnowLedgeList.FirstOrDefault().LedgeModelDataList, Response[0].DocumentLinkPath, 1, pdfpath, error);
                                }));
                            }


                            await Task.Delay(2000);
                            // The final refresh passes true, unlike the refreshes started after
                            // browsing or a vectorization change, which pass false.
                            _ = Task.Run(() =>
                            {
                                return GetAllDocumentsTasks(_currentDirectoryInfo.FullName, true);
                            });
                        }
                    }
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
        /// In multi-select mode the parameter is ignored and every selected item in
        /// _parentKnowBaseData is sent, skipping folders. Otherwise only the given item is sent, if
        /// it is not null.
        /// </summary>
        private void OnAskLocalCommand(KnowledgeModel knowLedge)
        {
            try
            {
                if (IsMutilMode)
                {
                    foreach (var item in _parentKnowBaseData.LedgeModelDataList.Where(t => t.IsSelectedItem).ToList())
                    {
                        if (item != null)
                        {
                            if (item.IsDirectoryType)
                            {
                                continue;
                            }
                            EventAggregator.Instance.Publish("Notify_KBToChatAsk", item);
                        }
                    }
                }
                else
                {
                    if (knowLedge != null)
                    {
                        EventAggregator.Instance.Publish("Notify_KBToChatAsk", knowLedge);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads a folder into both lists, sorted with folders first, then by status priority, then
        /// newest first. Afterwards it starts a status refresh for that folder. "MainDirectory"
        /// stands for KnowBaseDicPath.
        /// </summary>
        private async void OnExpendDirectoryCommand(string directoryPath)
        {
            try
            {
                if (directoryPath == "MainDirectory")
                {
                    directoryPath = this.KnowBaseDicPath;
                }

                // Set before loading, so later commands such as re-add and the vectorization
                // refresh work against this folder even if loading fails.
                _currentDirectoryInfo = new DirectoryInfo(directoryPath);

                ObservableCollection<KnowledgeModel> knowledges = new ObservableCollection<KnowledgeModel>();
                List<KnowBaseDirectoryInfo> dics = new List<KnowBaseDirectoryInfo>();
                
                // The lists are emptied at once, so the view shows no stale entries while the new
                // folder loads.
                _crruentKnowLedgeSource.Clear();

                this.LocalKnowLedgeList.FirstOrDefault().LedgeModelDataList.Clear();

                await Task.Run(() =>
                {
                    if (!string.IsNullOrWhiteSpace(directoryPath))
                    {
                        // File reading runs on the thread pool. A blank path leaves knowledges
                        // empty, and the page then shows an empty folder.
                        knowledges = GetLocalInkFile(directoryPath);

                        dics = GetAllSubDicPath(directoryPath);

                        if (dics.Count > 0)
                        {
                            foreach (var dicItem in dics)
                            {
                                // Subfolders become entries flagged IsDirectoryType with status
                                // -1, so the sort below and the commands can tell them from
                                // documents.
                                knowledges.Add(new KnowledgeModel
                                {
                                    DocumentLinkPath = dicItem.FullName,
                                    IsDirectoryType = true,
                                    DocumentStatus = -1,
                                    DocumentEditeDate = dicItem.LastWriteTime,
                                    DocumentName = dicItem.Name
                                });
                            }
                        }
                    }
                });


                var sorted = knowledges.ToList();
                // Cleared again after the await, because other dispatcher work may have run while
                // loading; the list is then rebuilt only from sorted.
                _crruentKnowLedgeSource.Clear();
                sorted.Sort((p1, p2) =>
                {

                    // Comparing p2 to p1 makes the order descending. true sorts above false, so a
                    // folder comes before any document.
                    int comparison = p2.IsDirectoryType.CompareTo(p1.IsDirectoryType);
                    if (comparison != 0)
                    {
                        return comparison;
                    }


                    int status1Priority = GetStatusPriority(p1.DocumentStatus);
                    int status2Priority = GetStatusPriority(p2.DocumentStatus);


                    // A higher priority comes first. The mapping from status to priority lives in
                    // GetStatusPriority.
                    int statusComparison = status2Priority.CompareTo(status1Priority);
                    if (statusComparison != 0)
                    {
                        return statusComparison;
                    }


                    // Ties are broken by edit date, newest first. For example, a file edited on
                    // the 5th of a month sorts above one edited on the 3rd of the same month.
                    return DateTime.Parse(p2.DocumentEditeDate).CompareTo(DateTime.Parse(p1.DocumentEditeDate));
                });


                sorted.ForEach(t => { _crruentKnowLedgeSource.Add(t); });

                this.LocalKnowLedgeList.FirstOrDefault().LedgeModelDataList.Clear();
                sorted.ForEach(t => { this.LocalKnowLedgeList.FirstOrDefault().LedgeModelDataList.Add(t); });
            }
            catch (Exception ex)
            {
                Logs.Log($"KnowledgeBasePageVM OnExpendDirectoryCommand Eoor{ex.Message.ToString()}");
            }
            finally
            {
                // Runs in finally, so the status refresh for the requested folder starts even when
                // loading threw.
                _ = Task.Run(() =>
                {
                    return GetAllDocumentsTasks(directoryPath, false);
                });
            }
        }

        /// <summary>
        /// Returns subFolderPath relative to mainFolderPath, or an empty string when either path is
        /// blank or both are the same folder. The prefix is cut by length alone, so the subfolder
        /// must lie under the main folder.
        /// </summary>
        private string GetRelativePath(string subFolderPath, string mainFolderPath)
        {
            if (string.IsNullOrWhiteSpace(subFolderPath) || string.IsNullOrWhiteSpace(mainFolderPath))
            {
                return string.Empty;
            }

            string fullSubFolderPath = Path.GetFullPath(subFolderPath);
            string fullMainFolderPath = Path.GetFullPath(mainFolderPath);

            // Both paths get a trailing separator so the cut lands after a whole folder name. For
            // example, C:\KB\a\ minus C:\KB\ leaves "a\".
            if (!fullSubFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullSubFolderPath += Path.DirectorySeparatorChar;
            }

            if (!fullMainFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullMainFolderPath += Path.DirectorySeparatorChar;
            }

            string relativePath = fullSubFolderPath.Substring(fullMainFolderPath.Length);

            // Splitting leaves an empty last segment, which Path.Combine skips, so "a\b\" becomes
            // "a\b" without a trailing separator.
            return Path.Combine(relativePath.Split(Path.DirectorySeparatorChar));
        }


        /// <summary>
        /// Order matters: tasks are reset and vectorization switched off first. Then _isOut makes
        /// later folder change callbacks only flush the cache, and the cache writer is started once
        /// here.
        /// </summary>
        private void OnStopTasksCommand()
        {
            this.ResetTasks();
            this.SetDocumentVectorStatus(false);
            _isOut = true;
            Logs.Log("Close Window And KnowBaseCache");
            FileCacheManager<string, int, string>.Instance.StartCacheWriterThread();
        }

        /// <summary>
        /// Single selection for the detail view: every item in both lists is deselected before the
        /// given item is selected.
        /// </summary>
        private void OnDetailSetCheckedCommand(KnowledgeModel knowLedge)
        {
            _parentKnowBaseData.LedgeModelDataList.ForEach(t => { t.IsSelectedItem = false; });
            foreach (var item in _crruentKnowLedgeSource)
            {
                item.IsSelectedItem = false;
            }

            knowLedge.IsSelectedItem = true;
        }

        /// <summary>
        /// Item1 is the clicked document and Item2 the target folder; a null document or blank
        /// target does nothing. In multi-select mode Item1 only gates the call, and all selected
        /// items of _parentKnowBaseData are moved one path at a time.
        /// </summary>
        private void OnMoveFileCommand(Tuple<KnowledgeModel, string> data)
        {
            if (data.Item1 != null)
            {
                if (!string.IsNullOrWhiteSpace(data.Item2))
                {
                    string[] pathArray = new string[] { };
                    if (this.IsMutilMode)
                    {
                        pathArray = this._parentKnowBaseData.LedgeModelDataList.Where(t => t.IsSelectedItem)
                            .Select(t => t.DocumentPath).ToArray();
                    }
                    else
                    {
                        pathArray = new string[] { data.Item1.DocumentPath };
                    }

                    foreach (var item in pathArray)
                    {
                        this.MoveFile(item, data.Item2);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the subfolder under the root and then rebuilds the folder tree from the root.
        /// Thread.Sleep blocks the calling thread for 100 ms between the two steps.
        /// </summary>
        private void OnCreateFolderCommand(string folderName)
        {
            CreateKnowBaseSubFolder(this.KnowBaseDicPath, folderName);
            Thread.Sleep(100);
            GetAllDicPathTreeList(this.KnowBaseDicPath);
        }
    }
}
