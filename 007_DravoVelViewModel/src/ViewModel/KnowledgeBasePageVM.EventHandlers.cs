/*
 * Runs repeated analysis passes over the knowledge-base entries of one folder until every tracked
 * item settles, the work is cancelled, or there is nothing to process. A cancellation source and
 * an animation callback are shared through lazyCtsAndStatus and guarded by lockObject. The first
 * pass (IsUpdatedDics false) walks the entries one at a time. For each it runs DoWork or
 * MonitorFolderRecursively under a time limit, then adds new entries to the UI list. Later passes
 * refresh statuses and folder paths, start one background folder monitor, and run all pending
 * documents in parallel. SetCancelAnalysing_Handler cancels the shared token and installs a fresh
 * source so a later call starts with a live token.
 */
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.EntityFrameworkCore;

namespace DravoVel.ViewModel.ViewModel;

public partial class KnowledgeBasePageVM : VMBase
{
    #region Event Handlers

    /// <summary>
    /// With isIO true, each path from GetParentPaths(KnowBaseDicPath, directoryPath) that has a
    /// FolderStatusCache entry is removed from that dictionary and from the cache instance, so
    /// those folder statuses are worked out again. RemoveAsync is not awaited, so the method
    /// continues without waiting for it.
    /// </summary>
    public async Task GetAllDocumentsTasks(string directoryPath, bool isIO = false)
    {
        if (isIO == true)
        {
            foreach (var path in GetParentPaths(KnowBaseDicPath, directoryPath))
            {
                if (FileCacheManager<string, int, string>.FolderStatusCache.TryGetValue(path, out var value))
                {
                    FileCacheManager<string, int, string>.FolderStatusCache.Remove(path);
                    // 캐시에서 키가 root인 항목 삭제
                    FileCacheManager<string, int, string>.Instance.RemoveAsync("00000000", path);
                }
            }
        }

        lock (lockObject)
        {
            CancellationTokenSource newCts = new CancellationTokenSource();

            // If an earlier call already created the shared value, its token is cancelled, which
            // makes that call throw OperationCanceledException at its next check. Its animation
            // handler is also switched off. If no value exists yet, lazyCtsAndStatus is left
            // unchanged.
            if (lazyCtsAndStatus.IsValueCreated)
            {
                var (oldCts, oldAnimationStatusHandler) = lazyCtsAndStatus.Value;
                oldCts?.Cancel();
                oldCts?.Dispose();             // 이전 CancellationTokenSource도 해제
                oldAnimationStatusHandler?.Invoke(false); // 이전 핸들러 비활성화

                // 새로운 CancellationTokenSource 생성
                lazyCtsAndStatus = new Lazy<(CancellationTokenSource, Action<bool>)>(() => (newCts, oldAnimationStatusHandler));
            }
        }

        lock (lockObject)
        {
            // Clearing the cache makes the first pass read the entries through GetDataFromDatabase
            // rather than reuse a stale list.
            cachedDocumentsInfo = null; // GetAllDocumentsTasks 호출 시 cachedDocumentsInfo 초기화
            // The first pass puts the folder's entries in the list; later passes refresh them.
            IsUpdatedDics = false;
        }

        bool isCanceledOrFaulted = false; // 취소 또는 예외 발생 여부를 나타내는 플래그
        bool isLooping = true; // 루프 제어 플래그
        // 180000 ms is 3 minutes. It bounds each DoWork or folder wait in the first pass and is
        // passed to UpdateFolderStatusAsync in later passes.
        int timeoutMilliseconds = 180000; // 예시: 최대 대기 시간 설정 (밀리초 단위) 3분

        try
        {
            while (isLooping)
            {
                CancellationToken token;

                lock (lockObject)
                {
                    // The token is read once per pass under the lock. The animation handler is
                    // turned on only when IsSetOffAnalysingStatus returns false.
                    var lazyCtsAndStatusValue = lazyCtsAndStatus.Value;
                    var cts = lazyCtsAndStatusValue.Item1;
                    var animationStatusHandler = lazyCtsAndStatusValue.Item2;
                    token = cts.Token;

                    if (!IsSetOffAnalysingStatus() && animationStatusHandler != null)
                    {
                        animationStatusHandler(true);
                    }
                }
                lock (lockObject)
                {
                    token.ThrowIfCancellationRequested();
                }

                // The load runs on a worker thread. Passing the token to Task.Run only stops the
                // work from starting once cancellation has been requested.
                var documentsInfo = cachedDocumentsInfo ?? await Task.Run(() => GetDataFromDatabase(isIO), token);

                // A null or empty list skips the whole body, and the end-of-pass checks below then
                // decide whether to stop.
                if (documentsInfo != null && documentsInfo.Count > 0)
                {
                    // An indexed document is previewed from the preview path it reports.
                    documentsInfo.Where(model => !model.IsDirectoryType && model.DocumentStatus == 2).ToList().ForEach(GeneratePDFRes);

                    if (IsUpdatedDics)
                    {
                        lock (lockObject)
                        {
                            token.ThrowIfCancellationRequested();
                        }
                        if (!IsSetOffAnalysingStatus())
                        {
                            lock (lockObject)
                            {
                                lazyCtsAndStatus.Value.Item2?.Invoke(true);
                            }
                            SetDocumentVectorStatus(true);
                        }

                        // Documents at status 1 or at 2 and above get their stored status
                        // refreshed. Status-0 documents are left for DoWork further down.
                        await UpdateDocumentStatusAsync(documentsInfo.Where(model => !model.IsDirectoryType && (model.DocumentStatus >= 2 || model.DocumentStatus == 1)).ToList());

                        documentsInfo.Where(model => !model.IsDirectoryType && (model.DocumentStatus == 2)).ToList().ForEach(model => Logger.Info("{0} : {1} ", model.DocumentName, GetStatusDescription(2)));

                        lock (lockObject)
                        {
                            token.ThrowIfCancellationRequested();
                        }

                        // targetModels is a deferred query, so UpdateFolderPathAsync and the
                        // Task.WhenAll below each enumerate documentsInfo afresh.
                        IEnumerable<KnowledgeModel> targetModels = documentsInfo.Where(model => model.IsDirectoryType);

                        await UpdateFolderPathAsync(targetModels);

                        // Each pass works out every listed folder's status from its contents, so
                        // the check at the end of the pass sees a folder once its entries are done.
                        await Task.WhenAll(targetModels.Select(model => UpdateFolderStatusAsync(model, directoryPath, timeoutMilliseconds, token)));

                        lock (lockObject)
                        {
                            token.ThrowIfCancellationRequested();
                        }

                        //FolderListCheck Handle // for Monitoring FolderStatus
                        if (!isFolderStatusTaskRunning)
                        {
                            // The flag is set before the task starts, so later passes do not
                            // launch a second monitor. This method never clears it, so the monitor
                            // keeps repeating every 2 seconds.
                            isFolderStatusTaskRunning = true;

                            _ = Task.Run(async () =>
                            {
                                while (isFolderStatusTaskRunning)
                                {
                                    // Each round opens its own context and reads folder rows
                                    // without change tracking. Each folder path is built from
                                    // directoryPath plus the stored DocumentName.
                                    using var context = EFCoreContext.GetAINContextContext(KnowledgeBasePageVM.DBFilePath);
                                    var folderListFromDB = context.Knowledge.AsNoTracking().Where(k => k.IsDirectoryType);

                                    foreach (var knowledge in folderListFromDB)
                                    {
                                        string folderPath = Path.Combine(directoryPath, knowledge.DocumentName);

                                        // The monitor uses the token captured by the pass that
                                        // started it, not any source installed later.
                                        FolderStatus checkResult = await MonitorFolderRecursively(folderPath, token);

                                        var folderStatus = checkResult.Status;

                                        //Handled by UI-dispatcher
                                        Application.Current?.Dispatcher.InvokeAsync(() =>
                                        {
                                            // The folder is matched by DocumentName in the first
                                            // list that is not null, localKnowBaseSource before
                                            // InnerRAGSource.
                                            ObservableCollection<KnowledgeModel> KnowLedgeSource = localKnowBaseSource ?? InnerRAGSource; // 전역변수로 Catalog List 상태 가져오기

                                            var folderModels = KnowLedgeSource.Where(m => m.IsDirectoryType);
                                            var targetForderModel = folderModels.Where(kl => kl.DocumentName == knowledge.DocumentName).FirstOrDefault();

                                            if (targetForderModel != null && targetForderModel.DocumentStatus != folderStatus)
                                            {
                                                targetForderModel.DocumentStatus = folderStatus;
                                                Logger.Info("directory:{0}, status:{1}", knowledge.DocumentName, folderStatus);
                                            }
                                        }, DispatcherPriority.Render);

                                    }
                                    Console.WriteLine("Call to UpdateFolderStatusFromDB...." + DateTime.Now);

                                    await Task.Delay(2000); // 2초 대기 후 다시 확인
                                }

                                Console.WriteLine("isFolderStatusTaskRunning is false....");
                            }, token);
                        }

                        lock (lockObject)
                        {
                            token.ThrowIfCancellationRequested();
                        }
                        // Every status-0 document runs concurrently and the pass waits for all of
                        // them. Unlike the first pass, there is no 3-minute limit here.
                        List<Task> documentTasks = documentsInfo.Where(model => !model.IsDirectoryType && model.DocumentStatus == 0).Select(model => DoWork(model, token)).ToList();

                        await Task.WhenAll(documentTasks);


                        documentsInfo.Where(model => !model.IsDirectoryType && (model.DocumentStatus == 2)).ToList().ForEach(model => Logger.Info("{0} : {1}", model.DocumentName, GetStatusDescription(2)));

                        // With analysing switched off, the pass also waits 60 seconds before the
                        // end checks, and a cancel cuts that wait short.
                        if (IsSetOffAnalysingStatus())
                        {
                            await Task.Delay(60000, token);
                            lock (lockObject)
                            {
                                token.ThrowIfCancellationRequested();
                            }
                        }
                    }
                    else
                    {
                        foreach (var model in documentsInfo)
                        {
                            lock (lockObject)
                            {
                                token.ThrowIfCancellationRequested();
                            }

                            // loopStarted makes the vector status and animation start only once
                            // per call, on the first entry. The finally block resets it.
                            if (!loopStarted)
                            {
                                loopStarted = true;
                                SetDocumentVectorStatus(true);

                                lock (lockObject)
                                {
                                    lazyCtsAndStatus.Value.Item2?.Invoke(true);
                                }
                            }

                            if (!model.IsDirectoryType && model.DocumentStatus == 0)
                            {
                                // DoWork races a 3-minute delay. If the delay wins, DoWork keeps
                                // running unawaited and the walk moves on. For example, a document
                                // needing 4 minutes is left running and gets no log line.
                                Task workTask  = DoWork(model, token);

                                Task delayTask = Task.Delay(timeoutMilliseconds);

                                Task currentTask = await Task.WhenAny(workTask, delayTask);

                                if (currentTask != delayTask && currentTask == workTask)
                                {
                                    // A cancelled DoWork ends the whole method. The finally block
                                    // still runs with isCanceledOrFaulted false, so the animation
                                    // and vector status are switched off.
                                    if ((workTask.Status == TaskStatus.Canceled) && workTask.IsCanceled)
                                    {
                                        return;
                                    }

                                    try
                                    {
                                        if (Application.Current != null)
                                        {
                                            // The log line is posted to the UI dispatcher, and any
                                            // exception from scheduling it is swallowed so the
                                            // walk continues.
                                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                            {
                                                Logger.Info("{0} : {1}", model.DocumentName, GetStatusDescription(2));
                                            }));
                                        }
                                    }
                                    catch { }

                                }
                            }

                            if (model.IsDirectoryType)
                            {
                                Task delayTask    = null;
                                Task currentTask  = null;

                                // Status 2 is the default, so a folder whose monitor runs past 3
                                // minutes is shown with status 2.
                                int folderStatus  = 2;

                                // 절대 경로와 상대 경로를 결합
                                string SubFolderPath = Path.Combine(directoryPath, model.DocumentName);

                                Task<FolderStatus> monitorTask = MonitorFolderRecursively(SubFolderPath, token);

                                delayTask   = Task.Delay(timeoutMilliseconds);

                                currentTask = await Task.WhenAny(monitorTask, delayTask);

                                if (currentTask != delayTask && currentTask == monitorTask)
                                {
                                    if ((monitorTask.Status == TaskStatus.Canceled) && monitorTask.IsCanceled)
                                    {
                                        return;
                                    }

                                    // Task가 완료되었음을 의미
                                    FolderStatus folderResult = monitorTask.Result;

                                    folderStatus = folderResult.Status;
                                }

                                //Handled by UI-dispatcher
                                Application.Current?.Dispatcher.Invoke(() =>
                                {
                                    if (model != null && model.DocumentStatus != folderStatus)
                                    {
                                        model.DocumentStatus = folderStatus;
                                    }
                                }, DispatcherPriority.Render);
                            }

                            //여기서 취소 체크
                            lock (lockObject)
                            {
                                token.ThrowIfCancellationRequested();
                            }

                            //Handled by UI-dispatcher
                            if (Application.Current != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                {
                                    // Every entry is marked enabled. Only names not already in the
                                    // list are appended, both to the list and to the first group
                                    // in _localKnowLedgeList, so a repeated name is not added
                                    // twice.
                                    ObservableCollection<KnowledgeModel> KnowLedgeSource = localKnowBaseSource ?? InnerRAGSource; // 전역변수로 Catalog List 상태 가져오기
                                    var existsOrNot = KnowLedgeSource.Any(p => p.DocumentName == model.DocumentName); //Added or Upended 일때 중복 체크
                                    model.IsEnabled = true;
                                    if (!existsOrNot)
                                    {
                                        KnowLedgeSource.Add(model);
                                        _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.Add(model);
                                    }
                                }));
                            }
                        }
                        // Once the first walk finishes, every later pass takes the update branch
                        // above.
                        IsUpdatedDics = true;
                    }
                }


                lock (lockObject)
                {
                    token.ThrowIfCancellationRequested();
                }

                // A null result means nothing could be loaded, so the loop stops without saving a
                // folder status.
                if (documentsInfo == null)
                {
                    isLooping = false;
                    break; // 루프 종료
                }

                // With nothing tracked and nothing loaded there is nothing left to wait for.
                if (_crruentKnowLedgeSource.Count == 0 && documentsInfo.Count == 0)
                {
                    isLooping = false;
                    break; // 루프 종료
                }

                // The loop only finishes once every current item is at status 2 or higher.
                // Otherwise it waits 2 seconds, as the folder monitor does, and starts another
                // pass with the same token; the delay takes the token, so a cancel ends the wait.
                if (_crruentKnowLedgeSource.Count > 0)
                {
                    // Example: statuses {2, 3, 2} are all at least 2 and include a 3, so 3 is
                    // saved for directoryPath. Statuses {2, 2} save 2, and {2, 1} keep looping.
                    bool allDocumentsCompleted = _crruentKnowLedgeSource.All(doc => doc.DocumentStatus >= 2);

                    if (allDocumentsCompleted)
                    {
                        bool ExistsErrOrExceptionLrr = _crruentKnowLedgeSource.Any(item => item.DocumentStatus == 3);

                        if (ExistsErrOrExceptionLrr)
                        {
                            SaveFolderCacheData(directoryPath, 3);
                        }
                        else
                        {
                            SaveFolderCacheData(directoryPath, 2);
                        }

                        isLooping = false;
                        break; // 루프 종료
                    }
                }

                // Passing the token lets a cancel end this wait as an OperationCanceledException.
                await Task.Delay(2000, token);
            }
        }
        catch (OperationCanceledException)
        {
            // The flag tells the finally block to leave the animation and vector status alone,
            // because whoever cancelled has already called the old handler with false.
            isLooping           = false;
            isCanceledOrFaulted = true;
        }
        finally
        {
            // This runs after normal completion, after an early return, and after any other
            // exception, which still propagates once the finally block ends.
            if (!isCanceledOrFaulted)
            {
                lock (lockObject)
                {
                    lazyCtsAndStatus.Value.Item2?.Invoke(false);
                }
                _ = IsSetOffAnalysingStatus();
                SetDocumentVectorStatus(false);
            }

            lock (lockObject)
            {
                // Whatever the outcome, the cache is cleared, loopStarted is reset and the global
                // analysing flag is dropped, so the next call starts clean.
                cachedDocumentsInfo = null;
            }

            loopStarted = false;
            StateManager.IsHavingDocumentAnalysing = false;
        }
    }

    /// <summary>
    /// Cancels the running analysis and installs a fresh source, so the next GetAllDocumentsTasks
    /// call gets a live token. The animation handler is kept for reuse.
    /// </summary>
    private async void SetCancelAnalysing_Handler()
    {
        // 기존 CancellationTokenSource와 핸들러를 취소하고 새로 생성
        lock (lockObject)
        {
            // Reading Value here creates the lazy value if needed, so a source is cancelled and
            // replaced even when no analysis has run yet.
            var (oldCts, oldAnimationStatusHandler) = lazyCtsAndStatus.Value;
            oldCts?.Cancel(); // 기존 작업 취소
            oldCts?.Dispose();             // 이전 CancellationTokenSource도 해제
            oldAnimationStatusHandler?.Invoke(false); // 기존 애니메이션 핸들러 비활성화

            CancellationTokenSource newCts = new CancellationTokenSource();

            lazyCtsAndStatus = new Lazy<(CancellationTokenSource, Action<bool>)>(() => (newCts, oldAnimationStatusHandler));
        }

        // The method is async void, so callers cannot await it. The short delay is its only
        // awaited step.
        await Task.Delay(10);
    }

    #endregion
}
