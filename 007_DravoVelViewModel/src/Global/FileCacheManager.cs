/*
 * Keeps a per-folder parse-status cache for a knowledge base's document tree, both in a static
 * in-memory map and in a JSON file, and also holds the knowledge base's vectoring time window.
 * StartCacheWriterThread resolves the root folder, makes sure the cache file exists, then launches
 * a polling loop that lists the top-level documents and walks each folder recursively to derive
 * its status. Folders whose status reaches DOCUMENTPARSED or above go through SaveFolderCacheData
 * into the map and the file, and are then skipped on later passes. Every KnowledgeBaseBusiness
 * call runs under the static lock, file read-modify-writes on one instance are serialized by a
 * semaphore, and StopCacheThreadAsync ends the loop by swapping the shared token source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.ViewModel;
using Microsoft.Win32;

namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// Each closed generic type gets its own copy of the static fields below, so the in-memory map,
    /// the lock and the token source are shared only by managers with the same type arguments;
    /// SaveFolderCacheData always persists through the &lt;string, int, string&gt; instance.
    /// </summary>
    public class FileCacheManager<TKey, TValue, TUserId>
    {
        /// <summary>
        /// Path of the JSON file holding a map from user id to that user's key/value map; it must
        /// contain a backslash, see SaveCacheToFileAsync.
        /// </summary>
        private readonly string cacheFilePath;

        /// <summary>
        /// Created on first access of Instance, pointing at the configured folder-status cache
        /// path.
        /// </summary>
        private readonly static Lazy<FileCacheManager<TKey, TValue, TUserId>> instance = new(
            () => new FileCacheManager<TKey, TValue, TUserId>(AppConfiguration.Instance.KnowBaseFolderStatusCachePath));

        public static FileCacheManager<TKey, TValue, TUserId> Instance => instance.Value;
        
        /// <summary>
        /// Current cancellation source for the polling loop; it is replaced rather than reset by
        /// StopCacheThreadAsync and GetFolderCacheData, and is read under the Object lock.
        /// </summary>
        private static Lazy<CancellationTokenSource> lazyCtsAndStatus = new Lazy<CancellationTokenSource>(
            () => new CancellationTokenSource(),
            isThreadSafe: true);

        /// <summary>
        /// Root of the monitored document tree; it is used both to build full-path cache keys and
        /// to compute the relative paths sent to the service.
        /// </summary>
        private static string currentPath = string.Empty;
        
        /// <summary>
        /// Last vectoring window read from or written to the service; null until
        /// LoadVectoringTimeAsync or SetVectoringTimeAsync completes.
        /// </summary>
        public static VectorTime globalVectorTime = null;

        /// <summary>
        /// Allows one file read-modify-write at a time on this instance.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new(1, 1);

        /// <summary>
        /// Set while a pass processes a document list; a loop that finds it set skips processing
        /// for that iteration and goes round again.
        /// </summary>
        private static bool isFolderCacheTaskRunning = false;
        /// <summary>
        /// Guards the token source, the in-memory map and the KnowledgeBaseBusiness calls in this
        /// class.
        /// </summary>
        private static readonly object Object = new object();
        /// <summary>
        /// Maps a normalized full folder path to its status code; a folder found here is not
        /// queried again.
        /// </summary>
        public static Dictionary<string, int> FolderStatusCache = new();

        public FileCacheManager(string filePath)
        {
            cacheFilePath = filePath;
        }

        public void StartCacheWriterThread()
        {
            // Runs in the background, so this method returns before the root is resolved or the
            // loop starts.
            Task.Run(() =>
            {
                if (string.IsNullOrEmpty(currentPath))
                {
                    GetKnowBaseDicPath();
                }

                // LoadCacheFromFileAsync reads the file without checking that it exists, so an
                // empty map is written first; the map is empty, so no key or value conversion
                // actually runs.
                if (!File.Exists(AppConfiguration.Instance.KnowBaseFolderStatusCachePath))
                {
                    var dict = new Dictionary<string, int>().ToDictionary(
                        kv => (TKey)Convert.ChangeType(kv.Key, typeof(TKey)),
                        kv => (TValue)Convert.ChangeType(kv.Value, typeof(TValue)));
                    SaveCacheToFileAsync(dict, ConvertToUserId("")).Wait();
                }
                
                // Neither call is awaited: the vectoring fetch and the folder loop go on after
                // this lambda returns, and their exceptions are not observed here.
                LoadVectoringTimeAsync();
                
                GetFolderCacheData(currentPath);
            });
        }
        
        private TUserId ConvertToUserId(string userIdString)
        {
            // A boxing cast, not a conversion: it succeeds only when TUserId is string or object
            // and otherwise throws InvalidCastException.
            return (TUserId)(object)userIdString;
        }

        public async Task StopCacheThreadAsync()
        {
            await Task.Run(() =>
            {
                lock (Object)
                {
                    // Reading Value creates a source if none existed yet, so a stop before any
                    // start still cancels that source and leaves a fresh, uncancelled one behind.
                    var oldCts = lazyCtsAndStatus.Value;
                    oldCts?.Cancel();
                    oldCts?.Dispose();

                    var newCts = new CancellationTokenSource();
                    // A running loop keeps the old, cancelled token and exits at its next check;
                    // later loops pick up the new source.
                    lazyCtsAndStatus = new Lazy<CancellationTokenSource>(() => newCts);
                }
            });
        }

        private async Task GetFolderCacheData(string directoryPath)
        {
            lock (Object)
            {
                var newCts = new CancellationTokenSource();
                // When no source was created yet, newCts is dropped and the lazy creates one on
                // first use; otherwise an earlier loop is cancelled so only the newest one keeps
                // running.
                if (lazyCtsAndStatus.IsValueCreated)
                {
                    var oldCts = lazyCtsAndStatus.Value;
                    oldCts?.Cancel();
                    oldCts?.Dispose();
                    lazyCtsAndStatus = new Lazy<CancellationTokenSource>(() => newCts);
                }
            }

            bool isGetFolderCacheDataRunning = true;
            try
            {
                while (isGetFolderCacheDataRunning)
                {
                    CancellationToken token;
                    lock (Object)
                    {
                        token = lazyCtsAndStatus.Value.Token;
                    }

                    lock (Object)
                    {
                        token.ThrowIfCancellationRequested();
                    }

                    // 180000 ms is three minutes, the budget given to each top-level folder in
                    // UpdateFolderStatusAsync.
                    int timeoutMilliseconds = 180000;

                    var documentsInfo = await Task.Run(() =>
                    {
                        lock (Object)
                        {
                            token.ThrowIfCancellationRequested();
                        }

                        lock (Object)
                        {
                            // The empty relative path asks for the root listing.
                            return KnowledgeBaseBusiness.GetAllDocuments("");
                        }
                    }, token);

                    if (!isFolderCacheTaskRunning)
                    {
                        isFolderCacheTaskRunning = true;
                        try
                        {
                            if (documentsInfo != null && documentsInfo.Count > 0)
                            {
                                // All top-level folders are walked concurrently; each one already
                                // in the cache returns at once.
                                await Task.WhenAll(
                                    documentsInfo
                                        .Where(model => model.IsDirectoryType)
                                        .Select(model => UpdateFolderStatusAsync(model, directoryPath,
                                            timeoutMilliseconds, token))
                                );
                            }

                            // Short pause between passes; cancelling during it throws
                            // TaskCanceledException, which the catch below handles as an
                            // OperationCanceledException.
                            await Task.Delay(500, token);
                        }
                        finally
                        {
                            // The loop ends when the service returns nothing or when every
                            // top-level folder is cached. Example: a root listing of three files
                            // and no folders gives an empty folder set, All returns true, and the
                            // loop stops after one pass.
                            if (documentsInfo == null || documentsInfo.Count == 0)
                            {
                                isGetFolderCacheDataRunning = false;
                            }
                            
                            if (AreAllKeysContainingDirectoryType(documentsInfo))
                            {
                                isGetFolderCacheDataRunning = false;
                            }
                            isFolderCacheTaskRunning = false;
                        }
                    }

                    lock (Object)
                    {
                        token.ThrowIfCancellationRequested();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is the normal way out of the loop, so it is swallowed.
                isGetFolderCacheDataRunning = false;
            }
        }
        
        private bool AreAllKeysContainingDirectoryType(List<KnowledgeModel> documentsInfo)
        {
            if (documentsInfo == null || documentsInfo.Count == 0)
            {
                return false;
            }

            // Keys are rebuilt the way UpdateFolderStatusAsync builds them, as the full path of
            // currentPath joined with the name, so they match only while directoryPath equals
            // currentPath.
            return documentsInfo
                .Where(doc => doc.IsDirectoryType)
                .Select(doc => Path.GetFullPath(Path.Combine(currentPath, doc.DocumentName)))
                .All(key => FolderStatusCache.ContainsKey(key));
        }

        private async Task UpdateFolderStatusAsync(KnowledgeModel model, string directoryPath,
            int timeoutMilliseconds, CancellationToken token)
        {
            if (!model.IsDirectoryType)
            {
                return;
            }

            int folderStatus = (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED;
            string subFolderPath = Path.Combine(directoryPath, model.DocumentName);
            string normalizedPath = Path.GetFullPath(subFolderPath);

            // A cached folder keeps its stored status for the life of the process.
            if (FolderStatusCache.ContainsKey(normalizedPath))
            {
                var cachedValue = FolderStatusCache[normalizedPath];
                return;
            }

            // The delay is not tied to token, and the monitor task is not stopped on timeout, so
            // it may still finish and cache its folders later.
            Task<FolderStatus> monitorFolderTask = MonitorFolderRecursively(subFolderPath, token);
            Task timeoutTask = Task.Delay(timeoutMilliseconds);

            var resultTask = await Task.WhenAny(monitorFolderTask, timeoutTask);
            // On timeout nothing is saved, so the folder is retried on the next pass.
            if (resultTask == timeoutTask)
            {
                return;
            }

            if (resultTask == monitorFolderTask)
            {
                // A faulted monitor task makes Result below throw AggregateException, which is not
                // caught here and propagates out of GetFolderCacheData.
                if (monitorFolderTask.Status == TaskStatus.Canceled && monitorFolderTask.IsCanceled)
                {
                    throw new OperationCanceledException();
                }

                var result = monitorFolderTask.Result;
                folderStatus = result.Status;

                if (folderStatus >= (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED)
                {
                    // MonitorFolderRecursively has already stored this folder, so this call takes
                    // the update branch of SaveFolderCacheData.
                    SaveFolderCacheData("00000000", subFolderPath, folderStatus);
                }
            }
        }
        
        /// <summary>
        /// Strips mainFolderPath from subFolderPath, which must lie inside it; a shorter path makes
        /// Substring throw. Example: C:\kb\a\b under C:\kb becomes "C:\kb\a\b\" and "C:\kb\",
        /// leaves "a\b\", splits into a, b and an empty part, and Path.Combine drops the empty part
        /// to give "a\b"; equal paths give an empty string, the root.
        /// </summary>
        private string GetRelativePath(string subFolderPath, string mainFolderPath)
        {
            if (string.IsNullOrWhiteSpace(subFolderPath) || string.IsNullOrWhiteSpace(mainFolderPath))
            {
                return string.Empty;
            }

            var mainPath = Path.GetFullPath(subFolderPath);
            var basePath = Path.GetFullPath(mainFolderPath);

            if (!mainPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                mainPath += Path.DirectorySeparatorChar;
            }

            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            return Path.Combine(mainPath.Substring(basePath.Length).Split(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Computes a folder's status bottom-up: its children are listed by the service, its
        /// subfolders are recursed in parallel, and its own status is derived from its files and
        /// subfolders.
        /// </summary>
        private async Task<FolderStatus> MonitorFolderRecursively(string folderPath, CancellationToken token)
        {
            FolderStatus folderStatus = new FolderStatus();

            try
            {
                string normalizedPath = Path.GetFullPath(folderPath);

                // A cached folder short-circuits its whole subtree.
                if (FolderStatusCache.ContainsKey(normalizedPath))
                {
                    var cachedStatus = FolderStatusCache[normalizedPath];
                    folderStatus.Status = cachedStatus;
                    return folderStatus;
                }

                var documentsInfo = await Task.Run(() =>
                {
                    lock (Object)
                    {
                        token.ThrowIfCancellationRequested();
                    }

                    lock (Object)
                    {
                        // The service is addressed by the path relative to currentPath, while
                        // cache keys use full paths.
                        return KnowledgeBaseBusiness.GetAllDocuments(GetRelativePath(folderPath, currentPath));
                    }
                }, token);

                if (documentsInfo != null && documentsInfo.Any())
                {
                    // Subfolder results are added as they complete, so SubFolders follows
                    // completion order, not listing order.
                    await Task.WhenAll(
                        documentsInfo
                            .Where(model => model.IsDirectoryType)
                            .Select(async model =>
                            {
                                var subFolderPath = Path.Combine(folderPath, model.DocumentName);

                                var subFolderStatus = await MonitorFolderRecursively(subFolderPath, token);
                                folderStatus.SubFolders.Add(subFolderStatus);
                            })
                    );
                }

                lock (Object)
                {
                    token.ThrowIfCancellationRequested();
                }

                // No reply from the service: the folder keeps the waiting status, which is not
                // cached, so it is asked again on the next pass.
                if (documentsInfo == null)
                {
                    return folderStatus;
                }

                var filesList = documentsInfo.Where(model => !model.IsDirectoryType).ToList();
                // Precedence is all parsed, then any waiting, then any failed, else parsing. An
                // empty folder counts as parsed because All is true on an empty sequence. Example:
                // files PARSED and FAIL with one WAITING subfolder give WAITING, not FAIL.
                if (filesList.All(model => model.DocumentStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED) &&
                    folderStatus.SubFolders.All(subFolder => subFolder.Status == (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED))
                {
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED;
                }
                else if (filesList.Any(model => model.DocumentStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTWAITTING) ||
                    folderStatus.SubFolders.Any(subFolder => subFolder.Status == (int)DOCUMENTPARSESTATUS.DOCUMENTWAITTING))
                {
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTWAITTING;
                }
                else if (filesList.Any(model => model.DocumentStatus == (int)DOCUMENTPARSESTATUS.DOCUMENTANALYSEFAIL) ||
                         folderStatus.SubFolders.Any(subFolder => subFolder.Status == (int)DOCUMENTPARSESTATUS.DOCUMENTANALYSEFAIL))
                {
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTANALYSEFAIL;
                }
                else
                {
                    folderStatus.Status = (int)DOCUMENTPARSESTATUS.DOCUMENTPARSING;
                }

                lock (Object)
                {
                    token.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrows so that cancellation reaches UpdateFolderStatusAsync unchanged.
                throw;
            }

            // Only statuses at or above DOCUMENTPARSED in the enum's order are cached; other
            // statuses are recomputed on the next pass.
            if (folderStatus.Status >= (int)DOCUMENTPARSESTATUS.DOCUMENTPARSED)
                SaveFolderCacheData("00000000", folderPath, folderStatus.Status);
            return folderStatus;
        }

        private void SaveFolderCacheData(string id, string folderPath, int folderStatus)
        {
            // Keys are normalized so that the same folder reached through different path spellings
            // maps to one entry.
            string normalizedPath = Path.GetFullPath(folderPath);

            lock (Object)
            {
                if (FolderStatusCache.ContainsKey(normalizedPath))
                {
                    FolderStatusCache[normalizedPath] = folderStatus;
                    // The file writes are started but not awaited while the lock is held; they are
                    // ordered by that instance's semaphore, and their exceptions are not observed
                    // here.
                    FileCacheManager<string, int, string>.Instance.UpdateAsync(id, normalizedPath, folderStatus);
                }
                else
                {
                    FolderStatusCache.Add(normalizedPath, folderStatus);
                    // If the file already holds this key, AddAsync throws inside its task and
                    // leaves the file as it was, while the in-memory entry is still added.
                    FileCacheManager<string, int, string>.Instance.AddAsync(id, normalizedPath, folderStatus);
                }
            }
        }

        public async Task LoadVectoringTimeAsync()
        {
            globalVectorTime = await Task.Run(() =>
            {
                lock (Object)
                {
                    return KnowledgeBaseBusiness.GetKBVectoringTime();
                }
            });
        }

        /// <summary>
        /// Same fetch as above, but async void: callers cannot await it or catch its exceptions.
        /// </summary>
        public async void LoadVectoringTimeAsync(bool isSet)
        {
            globalVectorTime = await Task.Run(() =>
            {
                lock (Object)
                {
                    return KnowledgeBaseBusiness.GetKBVectoringTime();
                }
            });
        }

        public async Task SetVectoringTimeAsync(string start, string end)
        {
            await Task.Run(() =>
            {
                lock (Object)
                {
                    // The lambda captures start and end, so the blanks written here also reach
                    // globalVectorTime below. Example: ("01:00:00", "18:00:00") sends ("",
                    // "18:00:00") and stores Begin "" and End "18:00:00".
                    if (start == "01:00:00")
                    {
                        start = "";
                    }

                    if (end == "24:00:00")
                    {
                        end = "";
                    }

                    KnowledgeBaseBusiness.SetKBVectoringTime(start, end);
                }
            });
            
            globalVectorTime = new VectorTime
            {
                Begin = start,
                End = end
            };
        }

        private void GetKnowBaseDicPath()
        {
            string userDomain = Environment.UserDomainName;
            string userName = Environment.UserName;
            string sid = GetSID(userDomain, userName);
            string registryPath = @"Software\JavaSoft\Prefs\ai.service";
            string keyName = "monitor.directory";
            string sidValue = ReadRegistryValue(registryPath, keyName);
            // The root is LocalApplicationData joined with two fixed folder names.
            currentPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pfm_e_service"), "document");
        }

        /// <summary>
        /// Reads a value under HKEY_CURRENT_USER; a missing key, a missing value or any exception
        /// gives an empty string.
        /// </summary>
        private string ReadRegistryValue(string registryPath, string keyName)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath);
                if (key != null)
                {
                    object value = key.GetValue(keyName);
                    key.Close();

                    if (value != null)
                    {
                        return value.ToString();
                    }
                }

                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Resolves the account's security identifier; on failure it returns a string starting with
        /// "Error: " instead of throwing, so the result is not always a SID.
        /// </summary>
        private string GetSID(string userDomain, string userName)
        {
            try
            {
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
        /// Each keyed operation holds the semaphore across a full file load and save, so two calls
        /// on the same instance cannot lose each other's writes.
        /// </summary>
        public async Task<bool> KeyExistsAsync(TUserId id, TKey key)
        {
            await semaphore.WaitAsync();
            try
            {
                var cacheData = await LoadCacheFromFileAsync(id);
                return cacheData.ContainsKey(key);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task UpdateAsync(TUserId id, TKey key, TValue value)
        {
            await semaphore.WaitAsync();
            try
            {
                var cacheData = await LoadCacheFromFileAsync(id);
                cacheData[key] = value;
                await SaveCacheToFileAsync(cacheData, id);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task AddAsync(TUserId id, TKey key, TValue value)
        {
            await semaphore.WaitAsync();
            try
            {
                var cacheData = await LoadCacheFromFileAsync(id);
                // Dictionary.Add throws ArgumentException on an existing key; the file then stays
                // unchanged, and finally still releases the semaphore.
                cacheData.Add(key, value);
                await SaveCacheToFileAsync(cacheData, id);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task RemoveAsync(TUserId id, TKey key)
        {
            await semaphore.WaitAsync();
            try
            {
                var cacheData = await LoadCacheFromFileAsync(id);
                // The file is rewritten only when the key was present.
                if (cacheData.ContainsKey(key))
                {
                    cacheData.Remove(key);
                    await SaveCacheToFileAsync(cacheData, id);
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task<Dictionary<TKey, TValue>> LoadCacheFromFileAsync(TUserId userId)
        {
            // Throws FileNotFoundException when the file is missing; this method takes no
            // semaphore, so direct callers are not serialized with the keyed methods.
            var json = await File.ReadAllTextAsync(cacheFilePath);

            var cache = JsonSerializeAssist.DeserializeByJsonNet<Dictionary<TUserId, Dictionary<TKey, TValue>>>(json);

            // An id not in the file gives a new empty map, not null.
            if (cache.ContainsKey(userId))
            {
                return cache[userId];
            }

            return new Dictionary<TKey, TValue>();
        }

        public async Task SaveCacheToFileAsync(Dictionary<TKey, TValue> cacheData, TUserId userId)
        {
            // Only the given user's map is written, so entries stored under any other user id are
            // dropped from the file.
            var json =
                JsonSerializeAssist.SerializeByJsonNet(new Dictionary<TUserId, Dictionary<TKey, TValue>>
                {
                    { userId, cacheData }
                });
            
            // The directory is everything before the last backslash; a path with no backslash
            // makes LastIndexOf return -1 and Substring throw.
            var folderCachePath = cacheFilePath.Substring(0, cacheFilePath.LastIndexOf("\\"));
            if (!Directory.Exists(folderCachePath))
            {
                Directory.CreateDirectory(folderCachePath);
            }

            await File.WriteAllTextAsync(cacheFilePath, json);
        }
    }
}
