/*
 * Drives MainServiceCommandControl and UpdateServiceCommandControl against the service process
 * shared through the "Service" collection fixture. The tests cover chat streaming, session
 * history, knowledge-base folders and files, chat turns, update callbacks, app notices, and calls
 * made while the service is down. Native callbacks deliver UTF-8 string pointers. Listen turns
 * each one into a string on a BlockingCollection, and the tests wait on that queue with timeouts.
 * Ask joins chat chunks until one is marked Done, and Until skips update statuses until a named
 * one arrives. Handlers stay in a static list so native code can keep calling them.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;

namespace DravoVel.Tests.Communication
{
    /// <summary>
    /// 011's service calls, through libIpcClient (stubs/IpcClient), to the service stand-in.
    /// </summary>
    [Collection("Service")]
    public class ServiceCommandTests(ServiceStandIn service)
    {
        // Native code keeps calling the handlers, so they stay referenced.
        static readonly List<Pipe_CallBack> Handlers = new();
        const ServiceCommandCode Success = ServiceCommandCode.Success;

        [Fact]
        public async Task A_chat_in_a_new_session_streams_the_whole_answer_to_the_handler()
        {
            // A new session is created first, so the question becomes the first turn of its own
            // session.
            await MainServiceCommandControl.CreateChatSessionAsync();

            var (answer, chunks) = await Ask("How long is the Yangtze river");

            // More than one chunk shows that the answer was streamed rather than sent in one
            // piece.
            Assert.True(chunks > 1);
            Assert.Contains("How long is the Yangtze river", answer);
        }

        [Fact]
        public async Task A_session_keeps_its_history_until_deleted()
        {
            var id = (await MainServiceCommandControl.CreateChatSessionAsync()).DeserializeByJsonNet<BaseResp<EndSessionResp>>().Data.Id;
            var (answer, _) = await Ask("Which files mention the budget");
            // Only Id is set. This one JSON string is used both to switch to the session and to
            // read its history.
            var session = new HistoryAllResp { Id = id }.SerializeByJsonNet();

            var sessions = (await MainServiceCommandControl.GetAllChatSessionsAsync()).DeserializeByJsonNet<BaseResp<List<HistoryAllResp>>>().Data;
            // A session is expected to take its first question as its name.
            Assert.Contains(sessions, s => s.Id == id && s.Name == "Which files mention the budget");
            // The switch result is checked as raw JSON text containing a zero errorCode, not
            // deserialized.
            Assert.Contains("errorCode\":0", await MainServiceCommandControl.SwitchChatSessionAsync(session));
            string history = string.Empty;
            Assert.Equal(Success, MainServiceCommandControl.GetChatHistoryData(ref history, session));
            // The history must hold the user question and then the system answer, in that order.
            // The answer is the whole text that Ask assembled from its chunks.
            Assert.Equal([("Which files mention the budget", InterlocutorType.USER), (answer, InterlocutorType.SYSTEM)],
                history.DeserializeByJsonNet<BaseResp<HistoryResp>>().Data.SessionList.Select(s => (s.Name, s.Type.Value)));

            await MainServiceCommandControl.DeleteChatSessionAsync(new HistoryDeleteResp { Ids = [id] }.SerializeByJsonNet());
            sessions = (await MainServiceCommandControl.GetAllChatSessionsAsync()).DeserializeByJsonNet<BaseResp<List<HistoryAllResp>>>().Data;
            Assert.DoesNotContain(sessions, s => s.Id == id);
        }

        [Fact]
        public async Task Knowledge_base_folder_and_file_are_added_and_removed()
        {
            // Both paths sit inside the fixture's temporary folder, which the fixture deletes when
            // it is disposed.
            var root = Path.Combine(service.Dir, "kb");
            var source = Path.Combine(service.Dir, "notes.txt");
            File.WriteAllText(source, "budget plan");
            // The knowledge-base handler is registered before any change is made, so the notice
            // for the added file cannot be missed.
            var changes = Listen(out var handler);
            Assert.True(await MainServiceCommandControl.RegisterKBHandlerAsync(handler));
            string resp = string.Empty;
            Assert.Equal(Success, MainServiceCommandControl.SetKBRootPath(ref resp, new SetRootPathData { RootKBPath = root }.SerializeByJsonNet()));

            // FolderPath is relative to the root set above, so "plans" is expected to appear at
            // root/plans.
            Assert.Equal(Success, MainServiceCommandControl.CreateFolder(ref resp, new CreateFolderReq { FolderPath = "plans" }.SerializeByJsonNet()));
            Assert.True(resp.DeserializeByJsonNet<BaseResp<CreateFolderResp>>().Data.Result);
            Assert.True(Directory.Exists(Path.Combine(root, "plans")));

            // The returned item pairs the new TargetPath, root/plans/notes.txt, with the original
            // path of the source file in FilePath.
            Assert.Equal(Success, MainServiceCommandControl.CreateDocs(ref resp, new AllDocReq { FileList = [source], FolderPath = "plans" }.SerializeByJsonNet()));
            var doc = Assert.Single(resp.DeserializeByJsonNet<BaseResp<List<KnowledgeBaseItem>>>().Data);
            Assert.Equal((Path.Combine(root, "plans", "notes.txt"), source), (doc.TargetPath, doc.FilePath));
            Assert.True(File.Exists(doc.TargetPath));
            string change;
            // Notices that do not name the new file are skipped. Each wait allows up to 5 seconds.
            do Assert.True(changes.TryTake(out change, 5000)); while (!change.Contains(doc.TargetPath));
            var listed = await MainServiceCommandControl.GetAllDocuments(new AllDocReq { FolderPath = "plans" }.SerializeByJsonNet());
            Assert.Equal(doc.TargetPath, Assert.Single(listed.DeserializeByJsonNet<BaseResp<KnowledgeBaseResp>>().Data.Documents).TargetPath);

            // Files are deleted by their TargetPath inside the knowledge base, not by the source
            // path.
            Assert.Equal(Success, MainServiceCommandControl.DeleteDocs(ref resp, new AllDocReq { FileList = [doc.TargetPath] }.SerializeByJsonNet()));
            Assert.True(Assert.Single(resp.DeserializeByJsonNet<BaseResp<List<DeleteDocResp>>>().Data).Result);
            Assert.False(File.Exists(doc.TargetPath));

            Assert.Equal(Success, MainServiceCommandControl.DeleteFolder(ref resp, new DeleteFolderReq { FolderPath = "plans" }.SerializeByJsonNet()));
            Assert.True(resp.DeserializeByJsonNet<BaseResp<DeleteFolderResp>>().Data.Result);
            Assert.False(Directory.Exists(Path.Combine(root, "plans")));
        }

        [Fact]
        public async Task Chat_turns_are_set_and_read_back()
        {
            // The value set here, 5, must come back from GetChatTurnsAsync in the Turn field of
            // the same ResultResp type.
            var set = await MainServiceCommandControl.ChangeChatTurnsAsync(new ChatTurnsReq { Turns = 5 }.SerializeByJsonNet());

            Assert.True(set.DeserializeByJsonNet<BaseResp<ResultResp>>().Data.Result);
            Assert.Equal(5, (await MainServiceCommandControl.GetChatTurnsAsync()).DeserializeByJsonNet<BaseResp<ResultResp>>().Data.Turn);
        }

        [Fact]
        public void Update_status_reaches_the_registered_handler_until_it_is_unregistered()
        {
            var statuses = Listen(out var handler);
            Assert.Equal(Success, UpdateServiceCommandControl.RegisterUpdateHandle(handler));
            // The handle is registered before ConnectService and ManualUpdate, so no status sent
            // for the check can be missed.
            Assert.True(UpdateServiceCommandControl.ConnectService());
            string result = string.Empty;

            Assert.Equal(Success, MainServiceCommandControl.ManualUpdate(ref result));
            var check = Until(statuses, "CheckUpdate Finish");
            Assert.True(check.Data.Data.Update);
            // The expected name matches the DravoVel_2.1.0.zip package that the fixture writes and
            // passes to the service.
            Assert.Equal("DravoVel_2.1.0", check.Data.Data.Name);
            Assert.Equal(Success, MainServiceCommandControl.AutoUpdate());
            // Until drops progress statuses until "install succeed" arrives, and that status must
            // report Progress 100.
            Assert.Equal(100, Until(statuses, "install succeed").Data.Progress);

            Assert.Equal(Success, UpdateServiceCommandControl.UnregisterUpdateHandle());
            // The result of this call is not checked. The test only requires that no status
            // arrives within one second after unregistering.
            MainServiceCommandControl.ManualUpdate(ref result);
            Assert.False(statuses.TryTake(out _, 1000));
        }

        [Fact]
        public async Task App_notices_reach_the_service()
        {
            MainServiceCommandControl.AppUIVisible();
            Assert.True(await MainServiceCommandControl.AppExitAsync());

            // The fixture's log holds one tab-separated line per notification, so the pipe and
            // method are matched between tabs. SpinUntil polls the log for up to 5 seconds.
            Assert.True(SpinWait.SpinUntil(() => service.Notifications().Any(n => n.Contains("\tDRAVOVEL_SERVICE\tMainUIStart\t{}")), 5000));
            Assert.True(SpinWait.SpinUntil(() => service.Notifications().Any(n => n.Contains("\tDRAVOVEL_SERVICE\tAppExit\t{}")), 5000));
        }

        [Fact]
        public async Task Calls_fail_while_the_service_is_down_and_work_once_it_is_back()
        {
            service.Stop();
            string result = "unchanged";
            try
            {
                // With the process killed, the call must fail and leave the ref result untouched.
                Assert.NotEqual(Success, MainServiceCommandControl.ServiceIsReady(ref result));
                Assert.Equal("unchanged", result);
                // The async call is expected to return an empty string rather than throw.
                Assert.Empty(await MainServiceCommandControl.GetChatTurnsAsync());
            }
            finally
            {
                // Restarting in finally keeps the service up for the rest of the collection even
                // when an assertion above fails.
                service.Start();
            }

            Assert.Equal(Success, MainServiceCommandControl.ServiceIsReady(ref result));
        }

        /// <summary>Asks through the registered AIGCChat handler; the answer is the chunks up to the done one.</summary>
        static async Task<(string Answer, int Chunks)> Ask(string question)
        {
            var messages = Listen(out var handler);
            Assert.True(await MainServiceCommandControl.RegisteChatHandlerAsync(handler));
            // A new Guid as Lid lets every chunk be checked against this particular request.
            var lid = Guid.NewGuid().ToString();
            Assert.True(await MainServiceCommandControl.SendChatNormalAsync(new ChatReq { Lid = lid, Msg = question, Intention = "SimpleChat" }.SerializeByJsonNet()));

            var answer = new StringBuilder();
            // chunks counts every message taken, including the Done one, so a three-chunk answer
            // returns 3. The loop falls through to TimeoutException after 10 seconds without a
            // chunk.
            for (int chunks = 1; messages.TryTake(out var message, 10000); chunks++)
            {
                var chunk = message.DeserializeByJsonNet<BaseResp<ChatResp>>();
                Assert.Equal(lid, chunk.Lid);
                answer.Append(chunk.Data.Message);
                if (chunk.Done)
                    return (answer.ToString(), chunks);
            }
            throw new TimeoutException("the answer did not end");
        }

        static BlockingCollection<string> Listen(out Pipe_CallBack handler)
        {
            var messages = new BlockingCollection<string>();
            handler = ptr => messages.Add(Marshal.PtrToStringUTF8(ptr));
            lock (Handlers)
                Handlers.Add(handler);
            return messages;
        }

        static BaseResp<UpdateResp> Until(BlockingCollection<string> statuses, string status)
        {
            // Statuses that do not match are removed from the queue, so a later Until call on the
            // same queue only sees statuses that come after this one.
            while (statuses.TryTake(out var message, 10000))
            {
                var resp = message.DeserializeByJsonNet<BaseResp<UpdateResp>>();
                if (resp.Data.Status == status)
                    return resp;
            }
            throw new TimeoutException(status);
        }
    }
}
