/*
 * Drives the view-model business classes against the service in the "Service" collection. The
 * tests create chat sessions by sending real questions, then list, reopen and delete them,
 * including through the history panel's delete commands. They also manage knowledge-base folders
 * and documents under the fixture's directory, store settings and the vectoring time window, and
 * wait for an update status event. Ask registers a pipe callback and returns once a reply marked
 * Done arrives, failing after 10 seconds.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data;
using DravoVel.Tests.Communication;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel;
using DravoVel.ViewModel.ViewModel.Update;

namespace DravoVel.Tests.ViewModel
{
    /// <summary>
    /// 007's business classes against the service stand-in. ChatBusiness and RelevantFileBusiness are
    /// not here: they hold or return ChatBaseModel (FileModel), whose Color field needs WPF's
    /// PresentationCore, which Linux lacks.
    /// </summary>
    [Collection("Service")]
    public class BusinessTests(ServiceStandIn service)
    {
        /// <summary>
        /// Holds every callback passed to RegisteChatHandlerAsync, so none can be garbage-collected
        /// while it stays registered.
        /// </summary>
        static readonly List<Pipe_CallBack> Handlers = new();

        [Fact]
        public async Task Chat_history_lists_reopens_and_deletes_a_session()
        {
            // Each question goes to a freshly created session, whose history name then becomes
            // that question.
            await ChatHistoryBusiness.CreateChatSessionAsync();
            await Ask("Where is the quarterly report");
            var session = (await ChatHistoryBusiness.GetAllChatSessionsAsync()).Single(s => s.HistoryName == "Where is the quarterly report");

            Assert.True(await ChatHistoryBusiness.SwitchChatSessionAsync(session.Sid));
            var reopened = ChatHistoryBusiness.GetChatHistoryModels(session.Sid);
            // Entry 0 is the question and entry 1 the answer, which repeats the asked words.
            Assert.Equal("Where is the quarterly report", reopened.SessionList[0].Name);
            Assert.Contains("quarterly report", reopened.SessionList[1].Name);

            Assert.True(await ChatHistoryBusiness.DeleteChatSession([session.Sid]));
            Assert.DoesNotContain(await ChatHistoryBusiness.GetAllChatSessionsAsync(), s => s.Sid == session.Sid);
        }

        [Fact]
        public async Task Deleting_one_session_after_a_cancelled_empty_selection_removes_only_that_item_from_the_panel()
        {
            string[] questions = ["Panel item one", "Panel item two", "Panel item three"];
            foreach (var question in questions)
            {
                await ChatHistoryBusiness.CreateChatSessionAsync();
                await Ask(question);
            }
            var items = (await ChatHistoryBusiness.GetAllChatSessionsAsync()).Where(s => questions.Contains(s.HistoryName)).ToList();
            var panel = new ChatHistoryPanelVM { ChatHistoryDataList = new(items) };
            var replaced = new TaskCompletionSource();

            // The order matters: batch mode is entered, then cancelled with nothing selected, and
            // only then is a single item deleted and confirmed.
            panel.BatchDeletionCommand.Execute(null);
            panel.CancleSelectHistoryCommand.Execute(null);
            panel.DeleteChatHistoryCommand.Execute(items[0]);
            // The handler is attached before DeleteYesCommand, so a list replacement raised during
            // the command is not missed.
            panel.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(panel.ChatHistoryDataList)) replaced.TrySetResult(); };
            panel.DeleteYesCommand.Execute(null);
            // Fails if ChatHistoryDataList is not replaced within 10 seconds.
            Assert.Same(replaced.Task, await Task.WhenAny(replaced.Task, Task.Delay(10000)));

            var kept = items.Skip(1).Select(s => s.Sid);
            Assert.Equal(kept, panel.ChatHistoryDataList.Select(s => s.Sid));
            // Intersect limits the service's list to this test's three sessions, so sessions from
            // other tests do not matter.
            Assert.Equal(kept, (await ChatHistoryBusiness.GetAllChatSessionsAsync()).Select(s => s.Sid).Intersect(items.Select(s => s.Sid)));
        }

        [Fact]
        public async Task Knowledge_base_folders_and_files_are_created_listed_and_deleted()
        {
            var root = Path.Combine(service.Dir, "vm-kb");
            var source = Path.Combine(service.Dir, "minutes.txt");
            File.WriteAllText(source, "meeting minutes");
            // The root lives under the fixture directory, so it is removed with it.
            Assert.True(KnowledgeBaseBusiness.SetKBRootPath(root));
            Assert.Equal(root, KnowledgeBaseBusiness.GetKBRootPath().RootKBPath);

            Assert.True(KnowledgeBaseBusiness.AddFolder("meetings").Result);
            var added = Assert.Single(KnowledgeBaseBusiness.AddDocument([source], "meetings"));
            Assert.True(Assert.Single(await KnowledgeBaseBusiness.IsExistDocumnetInKB([source], "meetings")).Result);
            Assert.Contains(await KnowledgeBaseBusiness.GetAllDocuments("meetings"), d => d.DocumentName == "minutes.txt");

            // The document is deleted by the TargetPath that AddDocument returned, and then its
            // folder is deleted.
            Assert.True(Assert.Single(KnowledgeBaseBusiness.DeleteDocument([added.TargetPath])).Result);
            Assert.True(KnowledgeBaseBusiness.DeleteFolder("meetings").Result);
            Assert.False(Directory.Exists(Path.Combine(root, "meetings")));
        }

        [Fact]
        public async Task Settings_store_chat_turns_and_masking()
        {
            var settings = new SettingsBusiness();

            // Turns are written through the static method and read back through an instance.
            Assert.True(await SettingsBusiness.ChangeChatTurnsAsync(4));
            Assert.Equal(4, await settings.GetChatTurns());
            Assert.True(settings.OpenSensitive(true));
            Assert.True(await settings.GetSensitive());
            settings.OpenSensitive(false);
            Assert.False(await settings.GetSensitive());
        }

        [Fact]
        public async Task Vectoring_time_window_is_stored_and_read_back_with_full_day_ends_blank()
        {
            var cache = FileCacheManager<string, int, string>.Instance;

            await cache.SetVectoringTimeAsync("01:00:00", "18:30:00");
            // Clearing the cached window forces LoadVectoringTimeAsync to read the stored values
            // back.
            FileCacheManager<string, int, string>.globalVectorTime = null;
            await cache.LoadVectoringTimeAsync();

            // The stored begin of 01:00:00 reads back as an empty string, while the end keeps
            // 18:30:00.
            Assert.Equal(("", "18:30:00"), (FileCacheManager<string, int, string>.globalVectorTime.Begin, FileCacheManager<string, int, string>.globalVectorTime.End));
        }

        [Fact]
        public async Task Update_check_status_reaches_the_update_view_model_event()
        {
            var update = new UpdateHandel();
            var status = new TaskCompletionSource<string>();
            // The event hands over the update model, and its Status completes the wait.
            update.UpdateVMEvent += model => status.TrySetResult(model.Status);
            update.RegisterHandle();
            await Task.Delay(500);

            UpdateHandel.IsFristCheck = -1;
            update.CheckUpdate();

            Assert.Same(status.Task, await Task.WhenAny(status.Task, Task.Delay(10000)));
            // Unregistering stops update callbacks from reaching this instance in later tests.
            UpdateServiceCommandControl.UnregisterUpdateHandle();
        }

        /// <summary>Asks through the service directly, so the session gets a question and an answer.</summary>
        static async Task Ask(string question)
        {
            var done = new TaskCompletionSource();
            Pipe_CallBack handler = ptr =>
            {
                // Each callback gets a UTF-8 JSON fragment. Only the one marked Done completes the
                // wait.
                if (Marshal.PtrToStringUTF8(ptr).DeserializeByJsonNet<BaseResp<ChatResp>>().Done)
                    done.TrySetResult();
            };
            lock (Handlers)
                Handlers.Add(handler);
            await MainServiceCommandControl.RegisteChatHandlerAsync(handler);
            // Each question gets a new GUID as its Lid.
            await MainServiceCommandControl.SendChatNormalAsync(new ChatReq { Lid = Guid.NewGuid().ToString(), Msg = question }.SerializeByJsonNet());
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(10000)));
        }
    }
}
