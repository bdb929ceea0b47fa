// Stand-in for the state and the answers of the DravoVel.Utility background service (see Program.cs):
// what the app's service calls (011 MainServiceCommandControl, UpdateServiceCommandControl) ask and
// the events it registers for. The update server is the file named in $DRAVOVEL_UPDATE_PACKAGE, the
// account service the file named in $DRAVOVEL_ACCOUNT_STATUS. The knowledge base's entries are kept in
// the table Knowledge of the service's database (pfm_e_service/Knowledge.db in the local application data folder).
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.Office.Core;

namespace DravoVel.Utility;

/// <summary>
/// The service's state and its answer to each method, in the envelope the app reads:
/// {"errorCode":0,"data":...}. Notifications are appended to the log file given
/// (time, pipe, method, message per line).
/// </summary>
public class Service
{
    public PipeServer Main, Update;
    private static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly string[] TextFiles = [".txt", ".md", ".csv", ".json", ".xml", ".htm", ".html", ".log"];
    private readonly string _notifyLog;
    private readonly object _lock = new();
    private readonly Timer _vectorTimer;

    private readonly Dictionary<string, string> _config = new();
    private readonly Dictionary<string, string> _registry = new();
    private int _turns = 3;
    private bool _sensitive;
    private string _performance = "MMC_Auto";
    private string _lid = "";
    private string _appealProgress = "";

    private class Sentence { public string Content, Type, Time; public bool Regen; }
    private class Session { public string Id; public List<Sentence> Sentences = new(); }
    // The app sorts sessions by their ids as integers: ids count up.
    private int _lastSessionId;
    private readonly List<Session> _sessions = new();
    private Session _current;
    private readonly Dictionary<string, CancellationTokenSource> _answers = new();

    private class Doc { public string Source, Md5, Status = "ADDED", Error, Preview; public HashSet<string> Words = new(); }
    private string _root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pfm_e_service", "document");
    private static readonly string Database = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pfm_e_service", "Knowledge.db");
    private readonly Dictionary<string, Doc> _docs = new();
    private bool _vectorizing = true;
    private string _begin = "", _end = "";

    private CancellationTokenSource _download;

    public Service(string notifyLog)
    {
        _notifyLog = notifyLog;
        // Files waiting for the vectoring time window are picked up when it opens.
        _vectorTimer = new Timer(_ => Vectorize(), null, 60000, 60000);
        Store();
    }

    public string Call(string pipe, string method, ReadOnlySpan<byte> message) => Handle(method, Parse(message)).ToJsonString(Json);

    public void Notify(string pipe, string method, ReadOnlySpan<byte> message)
    {
        string line = $"{DateTime.Now:O}\t{pipe}\t{method}\t{Encoding.UTF8.GetString(message)}\n";
        lock (_notifyLog) File.AppendAllText(_notifyLog, line);
        Handle(method, Parse(message));
    }

    private JsonNode Handle(string method, JsonObject q)
    {
        try
        {
            return Dispatch(method, q);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"{method}: {ex.Message}");
            return Error();
        }
    }

    private JsonNode Dispatch(string method, JsonObject q)
    {
        lock (_lock)
        {
            switch (method)
            {
                case "IsServiceReady":
                    return Ok(new JsonObject { ["ready"] = true });
                case "GetSoftConfig":
                    return Ok(new JsonObject { ["key"] = Str(q, "key"), ["value"] = _config.GetValueOrDefault(Str(q, "key") ?? "", "") });
                case "SetSoftConfig":
                    _config[Str(q, "key") ?? ""] = Str(q, "value") ?? "";
                    return Result(true);
                case "SetModelChatTurns":
                    _turns = (int?)q["turn"] ?? 0;
                    return Result(true);
                case "GetModelChatTurns":
                    return Ok(new JsonObject { ["turn"] = _turns });
                case "SetSensitiveMode":
                    _sensitive = (bool?)q["mode"] ?? false;
                    return Result(true);
                case "GetSensitiveMode":
                    return Ok(new JsonObject { ["mode"] = _sensitive });
                case "SetSysPerformance":
                    _performance = Str(q, "action") == "enable" ? "MMC_Performance" : "MMC_Auto";
                    return Result(true);
                case "GetSysPerformance":
                    return Ok(new JsonObject { ["performance"] = _performance });
                case "CheckiGPUOnlyMode":
                    return Result(false);
                case "RegisterUtil":
                    if (Str(q, "type") == "set")
                        _registry[Str(q, "path") ?? ""] = Str(q, "value") ?? "";
                    return Ok(_registry.GetValueOrDefault(Str(q, "path") ?? "", ""));
                case "SetLID":
                    _lid = Str(q, "lid") ?? "";
                    var status = UserStatus();
                    if (Str(status, "handleResult") == "BLOCK")
                        Main.Raise("ToSealAccount", Ok(status).ToJsonString(Json));
                    return Ok(null);
                case "GetUserStatus":
                    return Ok(UserStatus());
                case "ApplyUnblockUser":
                    _appealProgress = "PROCESSING";
                    return Result(true);

                case "AIGCChat":
                case "DeviceControl":
                case "DocumentSummary":
                case "DocumentPolish":
                case "DocumentTranslation":
                case "DocumentContinuation":
                    Chat(method, q);
                    return Ok(null);
                case "AIGCStopChat":
                    if (_answers.TryGetValue(Str(q, "lid") ?? "", out var answer))
                        answer.Cancel();
                    return Ok(null);
                case "AIGCCreateSession":
                    _current = NewSession();
                    return Ok(new JsonObject { ["id"] = _current.Id });
                case "AIGCGetAllSession":
                    return Ok(new JsonArray(_sessions.Select(SessionInfo).ToArray()));
                case "AIGCDeleteSession":
                    var ids = Strs(q, "ids");
                    _sessions.RemoveAll(s => ids.Contains(s.Id));
                    if (_current != null && ids.Contains(_current.Id))
                        _current = null;
                    return Ok(new JsonObject { ["ids"] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray()) });
                case "AIGCSwitchSession":
                    var session = _sessions.Find(s => s.Id == Str(q, "id"));
                    if (session == null)
                        return Error();
                    _current = session;
                    return Ok(SessionInfo(session));
                case "AIGCGetHistoryBySession":
                    session = _sessions.Find(s => s.Id == Str(q, "id"));
                    if (session == null)
                        return Error();
                    return Ok(new JsonObject
                    {
                        ["sentenceList"] = new JsonArray(session.Sentences.Select(s => (JsonNode)new JsonObject
                        {
                            ["content"] = s.Content, ["type"] = s.Type, ["time"] = s.Time, ["regen"] = s.Regen
                        }).ToArray()),
                        ["session"] = SessionInfo(session)
                    });

                case "SetRootKBPath":
                    if (string.IsNullOrWhiteSpace(Str(q, "rootKBPath")))
                        return Result(false);
                    _root = Path.GetFullPath(Str(q, "rootKBPath"));
                    Directory.CreateDirectory(_root);
                    Store();
                    return Result(true);
                case "GetRootKBPath":
                    return Ok(new JsonObject { ["rootKBPath"] = _root, ["userUuid"] = _lid });
                case "SetKBVectorizationStatus":
                    _vectorizing = (bool?)q["status"] ?? false;
                    Task.Run(Vectorize);
                    return Result(true);
                case "SetKBVectoringTime":
                    _begin = Str(q, "begin") ?? "";
                    _end = Str(q, "end") ?? "";
                    Task.Run(Vectorize);
                    return Result(true);
                case "GetKBVectoringTime":
                    return Ok(new JsonObject { ["begin"] = _begin, ["end"] = _end });
                case "GetAllDocFavInfo":
                    string dir = Full(Str(q, "folderPath"));
                    bool exists = Directory.Exists(dir);
                    var result = Ok(new JsonObject
                    {
                        ["files"] = new JsonArray(exists ? Directory.GetFiles(dir).Select(Item).ToArray() : []),
                        ["folders"] = new JsonArray(exists ? Directory.GetDirectories(dir).Select(d => (JsonNode)new JsonObject
                        {
                            ["name"] = Path.GetFileName(d), ["targetPath"] = d
                        }).ToArray() : [])
                    });
                    Task.Run(Vectorize);
                    return result;
                case "IsDocFav":
                    dir = Full(Str(q, "folderPath"));
                    // Each document as sent, and whether the folder already holds it; the app adds the absent ones by that path.
                    return Ok(new JsonArray(Strs(q, "fileList").Select(f => (JsonNode)new JsonObject
                    {
                        ["result"] = File.Exists(Path.Combine(dir, Path.GetFileName(f))), ["targetPath"] = f
                    }).ToArray()));
                case "GetSrcFileFavInfo":
                    return Ok(new JsonArray(Strs(q, "fileList").Select(Target).Where(File.Exists).Select(Item).ToArray()));
                case "AddFileToFav":
                    dir = Full(Str(q, "folderPath"));
                    Directory.CreateDirectory(dir);
                    var added = new List<JsonNode>();
                    foreach (var path in Strs(q, "fileList"))
                    {
                        // A folder comes in under its own name, with its subfolders and files.
                        bool folder = Directory.Exists(path);
                        if (!folder && !File.Exists(path))
                            continue;
                        string from = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(Path.GetFullPath(path)));
                        if (folder)
                            foreach (var sub in Directory.GetDirectories(path, "*", SearchOption.AllDirectories).Append(path))
                                Directory.CreateDirectory(Path.Combine(dir, Path.GetRelativePath(from, sub)));
                        foreach (var source in folder ? Directory.GetFiles(path, "*", SearchOption.AllDirectories) : [path])
                        {
                            string target = Path.Combine(dir, Path.GetRelativePath(from, source));
                            if (Path.GetFullPath(source) != target)
                                File.Copy(source, target, true);
                            _docs[target] = new Doc { Source = source, Md5 = Md5(target) };
                            added.Add(Item(target));
                        }
                    }
                    return Changed(Ok(new JsonArray(added.ToArray())));
                case "RemoveFromFav":
                    return Changed(Ok(new JsonArray(Strs(q, "fileList").Select(Target).Select(t =>
                    {
                        bool removed = File.Exists(t);
                        if (removed)
                            File.Delete(t);
                        _docs.Remove(t);
                        return (JsonNode)new JsonObject { ["result"] = removed, ["targetPath"] = t };
                    }).ToArray())));
                case "CreateFavFolder":
                    dir = Full(Str(q, "folderPath"));
                    bool created = !Directory.Exists(dir);
                    Directory.CreateDirectory(dir);
                    return Changed(Ok(new JsonObject { ["folderPath"] = dir, ["result"] = created }));
                case "DeleteFavFolder":
                    dir = Full(Str(q, "folderPath"));
                    bool deleted = dir != _root && Directory.Exists(dir);
                    if (deleted)
                    {
                        Directory.Delete(dir, true);
                        foreach (var gone in _docs.Keys.Where(k => k.StartsWith(dir + Path.DirectorySeparatorChar)).ToList())
                            _docs.Remove(gone);
                    }
                    return Changed(Ok(new JsonObject { ["folderPath"] = dir, ["result"] = deleted }));

                case "CheckUpdate":
                    Task.Run(CheckUpdate);
                    return Result(true);
                case "StartUpdate":
                    _download?.Cancel();
                    _download = new CancellationTokenSource();
                    var token = _download.Token;
                    Task.Run(() => DownloadUpdate(token));
                    return Ok(null);
                case "CancelUpdate":
                    _download?.Cancel();
                    return Ok(null);

                case "AppStart":
                case "AppExit":
                case "MainUIStart":
                case "MainUIExit":
                case "RestartMainUI":
                case "MessageTyping":
                case "SystemSuspend":
                case "SystemResume":
                case "SubmitFeedback":
                    return Ok(null);
                default:
                    return Error();
            }
        }
    }

    /// <summary>
    /// The model stand-in: the answer is made from the question (its words, the earlier questions
    /// of the session within the chat turns, the indexed knowledge-base files that share its
    /// words) and streamed back through the AIGCChat callback, one word per chunk, then a done
    /// chunk. The turn is kept in the current session's history.
    /// </summary>
    private void Chat(string method, JsonObject q)
    {
        string lid = Str(q, "lid") ?? Guid.NewGuid().ToString();
        string file = Str(q, "file") ?? Strs(q, "fileList").FirstOrDefault();
        string question = Str(q, "msg") ?? $"{method} {Path.GetFileName(file)}";
        string type = method switch
        {
            "DocumentSummary" => "FileSummary",
            "DocumentPolish" => "AiPolish",
            "DocumentTranslation" => "AiTranslate",
            "DocumentContinuation" => "ToBeContinued",
            _ => string.IsNullOrWhiteSpace(Str(q, "type")) ? "SimpleChat" : Str(q, "type")
        };
        bool cloud = method.StartsWith("Document") || ((bool?)q["cloud"] ?? false), regen = (bool?)q["regen"] ?? false;

        if (_current == null)
            _current = NewSession();
        var session = _current;
        var earlier = session.Sentences.Where(s => s.Type == "USER").TakeLast(_turns - 1).Select(s => s.Content).ToList();
        if (!regen)
            session.Sentences.Add(new Sentence { Content = question, Type = "USER", Time = Now() });

        var words = Regex.Matches(question, @"\w+").Select(m => m.Value).ToList();
        var keys = words.Where(w => w.Length > 2).Select(w => w.ToLowerInvariant()).ToHashSet();
        var relevant = _docs.Where(d => d.Value.Status == "COMPLETED" && d.Value.Words.Overlaps(keys) && File.Exists(d.Key)).Select(d => d.Key).ToList();
        var text = new StringBuilder($"You asked: \"{question}\" ({words.Count} words");
        if (words.Count > 0)
            text.Append($", the longest is \"{words.MaxBy(w => w.Length)}\"");
        text.Append(").");
        if (file != null && TextFiles.Contains(Path.GetExtension(file).ToLowerInvariant()) && File.Exists(file))
            text.Append($" The document begins: \"{new string(File.ReadAllText(file).Take(200).ToArray())}\".");
        if (earlier.Count > 0)
            text.Append($" Earlier in this chat: \"{string.Join("\", \"", earlier)}\".");
        if (relevant.Count > 0)
            text.Append($" Found in the knowledge base: {string.Join(", ", relevant.Select(Path.GetFileName))}.");
        string reply = _sensitive ? Regex.Replace(text.ToString(), @"[\w.+-]+@[\w-]+\.[\w.]+|\d{4,}", m => new string('*', m.Length)) : text.ToString();
        var relevantJson = relevant.Select((t, i) => new JsonObject { ["id"] = i + 1, ["document"] = Item(t) }.ToJsonString(Json)).ToList();

        var stop = new CancellationTokenSource();
        _answers[lid] = stop;
        Task.Run(async () =>
        {
            var sent = new StringBuilder();
            foreach (Match chunk in Regex.Matches(reply, @"\S+\s*"))
            {
                if (stop.IsCancellationRequested)
                    break;
                RaiseChat(lid, type, cloud, false, new JsonObject { ["chat"] = chunk.Value });
                sent.Append(chunk.Value);
                await Task.Delay(20);
            }
            if (!stop.IsCancellationRequested)
                foreach (var json in relevantJson)
                    RaiseChat(lid, type, cloud, false, new JsonObject { ["chat"] = "", ["relevant"] = json });
            lock (_lock)
            {
                session.Sentences.Add(new Sentence { Content = sent.ToString(), Type = "SYSTEM", Time = Now(), Regen = regen });
                _answers.Remove(lid);
            }
            RaiseChat(lid, type, cloud, true, new JsonObject { ["chat"] = "" });
        });
    }

    private void RaiseChat(string lid, string type, bool cloud, bool done, JsonObject data)
    {
        var message = new JsonObject { ["errorCode"] = 0, ["lid"] = lid, ["done"] = done, ["type"] = type, ["cloud"] = cloud, ["data"] = data };
        Main.Raise("AIGCChat", message.ToJsonString(Json));
    }

    /// <summary>Stores the entries, tells the app the knowledge base changed (after this answer) and indexes new files.</summary>
    private JsonNode Changed(JsonObject response)
    {
        Store();
        string json = response.ToJsonString(Json);
        Task.Run(() =>
        {
            Main.Raise("KBFilesChanged", json);
            Vectorize();
        });
        return response;
    }

    /// <summary>
    /// Indexes the words of every added file, while vectorization is on and the time of day is
    /// inside the vectoring window; each file goes RUNNING, then COMPLETED or FAILED.
    /// </summary>
    private void Vectorize()
    {
        List<KeyValuePair<string, Doc>> waiting;
        lock (_lock)
        {
            if (!_vectorizing || !InWindow())
                return;
            waiting = _docs.Where(d => d.Value.Status == "ADDED").ToList();
            waiting.ForEach(d => d.Value.Status = "RUNNING");
        }
        if (waiting.Count == 0)
            return;
        foreach (var (target, doc) in waiting)
        {
            try
            {
                string content = Path.GetFileNameWithoutExtension(target);
                if (TextFiles.Contains(Path.GetExtension(target).ToLowerInvariant()))
                    content += " " + File.ReadAllText(target);
                var words = Regex.Matches(content, @"\w{3,}").Select(m => m.Value.ToLowerInvariant()).ToHashSet();
                string preview = IsPdf(target) ? null : Preview(doc, content);
                lock (_lock)
                {
                    doc.Words = words;
                    doc.Preview = preview;
                    doc.Status = "COMPLETED";
                }
            }
            catch (Exception ex)
            {
                lock (_lock)
                {
                    doc.Status = "FAILED";
                    doc.Error = ex.Message;
                }
            }
        }
        JsonNode changed;
        lock (_lock)
            changed = Ok(new JsonArray(waiting.Where(d => File.Exists(d.Key)).Select(d => Item(d.Key)).ToArray()));
        Main.Raise("KBFilesChanged", changed.ToJsonString(Json));
    }

    /// <summary>
    /// Keeps the knowledge base's entries, each file and folder under the root by its name, in the table
    /// Knowledge of the service's database; WAL, so the app reads it while the service writes.
    /// </summary>
    private void Store()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Database));
        using var db = new SqliteConnection($"Data Source={Database}");
        db.Open();
        using (var create = db.CreateCommand())
        {
            create.CommandText = "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS Knowledge (Id INTEGER PRIMARY KEY, DocumentName TEXT, IsDirectoryType INTEGER NOT NULL)";
            create.ExecuteNonQuery();
        }
        using var transaction = db.BeginTransaction();
        using var insert = db.CreateCommand();
        insert.CommandText = "DELETE FROM Knowledge";
        insert.ExecuteNonQuery();
        insert.CommandText = "INSERT INTO Knowledge (DocumentName, IsDirectoryType) VALUES ($name, $folder)";
        var root = new DirectoryInfo(_root);
        foreach (var entry in root.Exists ? root.EnumerateFileSystemInfos("*", SearchOption.AllDirectories) : [])
        {
            insert.Parameters.Clear();
            insert.Parameters.AddWithValue("$name", entry.Name);
            insert.Parameters.AddWithValue("$folder", entry is DirectoryInfo);
            insert.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    private bool InWindow()
    {
        if (!TimeOnly.TryParse(_begin, out var begin) || !TimeOnly.TryParse(_end, out var end))
            return true;
        var now = TimeOnly.FromDateTime(DateTime.Now);
        return begin <= end ? now >= begin && now < end : now >= begin || now < end;
    }

    /// <summary>A knowledge-base file; one put there by other means is taken in as added.</summary>
    private JsonNode Item(string target)
    {
        if (!_docs.TryGetValue(target, out var doc))
            _docs[target] = doc = new Doc { Source = target, Md5 = Md5(target) };
        return new JsonObject
        {
            ["docName"] = Path.GetFileName(target),
            ["targetPath"] = target,
            ["filePath"] = doc.Source,
            ["targetLastModifyTime"] = File.GetLastWriteTime(target).ToString("yyyy-MM-dd HH:mm:ss"),
            ["previewPDFPath"] = IsPdf(target) ? target : doc.Preview,
            ["status"] = doc.Status,
            ["errorDesc"] = doc.Error,
            ["md5"] = doc.Md5
        };
    }

    private static bool IsPdf(string path) => Path.GetExtension(path).Equals(".pdf", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The preview PDF of an indexed document that is not a PDF: the text read from it on Letter pages,
    /// written as the Office stand-in exports text (stubs/Office/TextPdf.cs), kept in "preview" beside the knowledge base.
    /// </summary>
    private string Preview(Doc doc, string text)
    {
        string path = Path.Combine(Path.GetDirectoryName(_root), "preview", doc.Md5 + ".pdf");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        OfficeHost.WritePdf(path, 612, 792, OfficeHost.Lines(text).Chunk(60));
        return path;
    }

    /// <summary>The knowledge-base copy of a path: the path itself, or the copy of a source file.</summary>
    private string Target(string path)
    {
        string full = Full(path);
        return _docs.ContainsKey(full) || File.Exists(full) ? full : _docs.FirstOrDefault(d => d.Value.Source == path).Key ?? full;
    }

    private string Full(string path) => Path.GetFullPath(Path.Combine(_root, path ?? ""));

    private void CheckUpdate()
    {
        UpdateStatus("CheckUpdate", 0);
        UpdateStatus("checking", 0);
        var package = Package();
        UpdateStatus("CheckUpdate Finish", 100, package == null ? new JsonObject { ["update"] = false } : new JsonObject
        {
            ["update"] = true,
            ["name"] = Path.GetFileNameWithoutExtension(package.Name),
            ["newVersion"] = Regex.Match(package.Name, @"\d+(\.\d+)+").Value,
            ["fileLenth"] = Math.Round(package.Length / 1048576.0, 2),
            ["unit"] = "MB",
            ["level"] = 0
        });
    }

    /// <summary>
    /// "Downloads" the package named by DRAVOVEL_UPDATE_PACKAGE (the update server's offer) into
    /// the temp folder with progress, then checks the copy as the install step.
    /// </summary>
    private void DownloadUpdate(CancellationToken cancel)
    {
        var package = Package();
        if (package == null)
        {
            UpdateStatus("failed", 0);
            return;
        }
        string target = Path.Combine(Path.GetTempPath(), "DravoVel.Utility", package.Name);
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        using (var source = package.OpenRead())
        using (var copy = File.Create(target))
        {
            var buffer = new byte[Math.Max(4096, package.Length / 20)];
            long done = 0;
            int read;
            while ((read = source.Read(buffer)) > 0)
            {
                if (cancel.IsCancellationRequested)
                {
                    UpdateStatus("cancelled", (int)(done * 100 / package.Length));
                    return;
                }
                copy.Write(buffer, 0, read);
                done += read;
                UpdateStatus("downloading", (int)(done * 100 / package.Length), download: new JsonObject { ["now"] = (int)(done / 1024), ["total"] = (int)(package.Length / 1024) });
                Thread.Sleep(50);
            }
        }
        UpdateStatus("install", 0);
        UpdateStatus(Md5(target) == Md5(package.FullName) ? "install succeed" : "failed", 100);
    }

    private static FileInfo Package()
    {
        var path = Environment.GetEnvironmentVariable("DRAVOVEL_UPDATE_PACKAGE");
        return !string.IsNullOrEmpty(path) && File.Exists(path) ? new FileInfo(path) : null;
    }

    private void UpdateStatus(string status, int progress, JsonObject data = null, JsonObject download = null)
    {
        string json = Ok(new JsonObject { ["status"] = status, ["progress"] = progress, ["data"] = data, ["download"] = download }).ToJsonString(Json);
        Update.Raise("OTAStatus", json);
        Main.Raise("UpdateStatus", json);
    }

    /// <summary>
    /// The signed-in account's status: the handleResult that the account service gives it (the file
    /// named in DRAVOVEL_ACCOUNT_STATUS, {"evritraId":...,"handleResult":...}, read on each ask), else
    /// NORMAL, with the progress of its appeal.
    /// </summary>
    private JsonObject UserStatus()
    {
        var path = Environment.GetEnvironmentVariable("DRAVOVEL_ACCOUNT_STATUS");
        var account = !string.IsNullOrEmpty(path) && File.Exists(path) ? Parse(File.ReadAllBytes(path)) : new JsonObject();
        bool own = _lid != "" && Str(account, "evritraId") == _lid;
        return new JsonObject { ["handleResult"] = own ? Str(account, "handleResult") : "NORMAL", ["handleProgress"] = _appealProgress };
    }

    private Session NewSession()
    {
        var session = new Session { Id = (++_lastSessionId).ToString() };
        _sessions.Add(session);
        return session;
    }

    private static JsonObject SessionInfo(Session session)
    {
        string name = session.Sentences.FirstOrDefault(s => s.Type == "USER")?.Content ?? "";
        return new JsonObject { ["id"] = session.Id, ["name"] = name.Length > 30 ? name[..30] : name };
    }

    private static JsonObject Parse(ReadOnlySpan<byte> message)
    {
        try
        {
            // Only the first JSON value counts.
            var reader = new Utf8JsonReader(message);
            return JsonNode.Parse(ref reader) as JsonObject ?? new JsonObject();
        }
        catch (JsonException)
        {
            return new JsonObject();
        }
    }

    private static string Str(JsonObject q, string key) => q[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;

    private static List<string> Strs(JsonObject q, string key) =>
        (q[key] as JsonArray)?.Select(n => n is JsonValue v && v.TryGetValue(out string s) ? s : null).Where(s => s != null).ToList() ?? [];

    private static JsonObject Ok(JsonNode data) => new() { ["errorCode"] = 0, ["data"] = data };

    private static JsonObject Result(bool result) => Ok(new JsonObject { ["result"] = result });

    private static JsonObject Error() => new() { ["errorCode"] = 1, ["data"] = null };

    private static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    private static string Md5(string path)
    {
        using var stream = File.OpenRead(path);
        return Convert.ToHexStringLower(MD5.HashData(stream));
    }
}
