/*
 * View model for a chat history panel. It loads sessions from ChatHistoryBusiness, orders them
 * newest first by numeric sid, flags the current one, and runs single and batch deletion through a
 * confirm dialog. _historyTalk carries the pending deletion set from the delete commands to
 * DeleteYes or DeleteNo. _isSeealsoDelete is a one-shot flag that OnSelectAllHistoryCommand reads
 * and then resets. Leaving the panel is signalled through IsCloseHistoryFuntion(false) and
 * string-keyed EventAggregator messages, and each checkbox change reassigns ChatHistoryDataList
 * with a new collection holding the same items.
 */
using DravoVel.Assist.Ludp;
using DravoVel.Framework.Command;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Business;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using static DravoVel.Framework.Logs;

namespace DravoVel.ViewModel.ViewModel
{
    public class ChatHistoryPanelVM : VMBase
    {
        /// <summary>
        /// Sid of the session treated as current, set on selection or by Notify_SwitchHistorySid;
        /// when empty, SetHistoryDialogueData marks the first (newest) item as current.
        /// </summary>
        private string _currentChatSid = string.Empty;

        /// <summary>
        /// Pending deletion set. A single delete stores one new placeholder that carries only the
        /// sid, while a batch delete stores the checked list items themselves.
        /// </summary>
        private List<HistoryTalkModel> _historyTalk;

        /// <summary>
        /// When true, OnSelectAllHistoryCommand(false) with nothing checked stays a clear instead
        /// of turning into select-all; every OnSelectAllHistoryCommand call resets it to false.
        /// </summary>
        private bool _isSeealsoDelete;

        private ObservableCollection<HistoryTalkModel> _chatHistoryDataList = new ObservableCollection<HistoryTalkModel>();

        /// <summary>
        /// Raised with false whenever the panel navigates away: back home, new chat or picking a
        /// session.
        /// </summary>
        public event EventHandler<bool> IsCloseHistoryFuntion;

        private bool _isShowNewChat;

        public bool IsShowNewChat
        {
            get { return _isShowNewChat; }
            set
            {
                SetProperty(ref _isShowNewChat, value);
            }
        }

        public ObservableCollection<HistoryTalkModel> ChatHistoryDataList
        {
            get { return _chatHistoryDataList; }
            set
            {
                SetProperty(ref _chatHistoryDataList, value);
            }
        }

        private bool _isDeleteAllHistory;

        public bool IsDeleteAllHistory
        {
            get { return _isDeleteAllHistory; }
            set
            {
                SetProperty(ref _isDeleteAllHistory, value);
            }
        }

        private bool _isSelectRegionToHistory;

        public bool IsSelectRegionToHistory
        {
            get { return _isSelectRegionToHistory; }
            set
            {
                SetProperty(ref _isSelectRegionToHistory, value);
            }
        }

        private bool _isOpenDeleteChatHistoryDialog;

        public bool IsOpenDeleteChatHistoryDialog
        {
            get { return _isOpenDeleteChatHistoryDialog; }
            set
            {
                SetProperty(ref _isOpenDeleteChatHistoryDialog, value);
            }
        }

        /// <summary>
        /// Label for the check-all control, set at the end of OnSelectAllHistoryCommand to the
        /// action opposite the resulting state.
        /// </summary>
        private string _selectName = StringResources.ChatHistory_CheckAll;

        public string SelectName
        {
            get { return _selectName; }
            set
            {
                SetProperty(ref _selectName, value);
            }
        }

        public RelayCommand LoadedCommand { get; set; }

        private void OnLoadedCommand()
        {
            Log("MainVM OnLoadedCommand");
            LudpNativeControl.TrackEvent("Chat", "Conversation_HisOpen");
        }

        public RelayCommand CallBackHomeCommand { get; set; }

        /// <summary>
        /// Leaves selection mode, re-initialises the session, hides the file status bar and closes
        /// the panel; with an empty history it also clears the conversation and publishes false to
        /// the homepage card.
        /// </summary>
        private void OnCallBackHomeCommand()
        {
            IsSelectRegionToHistory = false;
            EventAggregator.Instance.Publish("Notify_InitChatSession");
            EventAggregator.Instance.Publish("Notify_LocalHideFielStatusBar");
            IsCloseHistoryFuntion?.Invoke(this, false);

            if (ChatHistoryDataList.Count == 0)
            {
                EventAggregator.Instance.Publish("Notify_ClearConversation");
                EventAggregator.Instance.Publish("Notify_ShowHomepageCard", false);
            }
        }

        public RelayCommand CreatNewChatCommand { get; set; }

        private void OnCreatNewChatCommand()
        {
            Log("ChatHistoryPanelVM OnCreatNewChatCommand");
            EventAggregator.Instance.Publish("Notify_CreatNewChat");
            IsCloseHistoryFuntion?.Invoke(this, false);
        }

        public RelayCommand<HistoryTalkModel> SelectChatHistoryCommand { get; set; }
        /// <summary>
        /// Two passes over the list: the first clears IsCurrentChat on every item, the second sets
        /// it on items whose sid matches; Select(...).ToList() is used only to force these side
        /// effects. If SwitchChatSessionAsync throws, the lines after it do not run, so
        /// _currentChatSid keeps its old value while the flags already point at the new item.
        /// </summary>
        private async void OnSelectChatHistoryCommand(HistoryTalkModel sentence)
        {
            Log("ChatHistoryPanelVM OnSelectChatHistoryCommand");
            ChatHistoryDataList.Select(item =>
            {
                item.IsCurrentChat = false;
                return item;
            }).ToList();
            ChatHistoryDataList.Select(obj =>
            {
                if (obj.Sid == sentence.Sid)
                {
                    obj.IsCurrentChat = true;
                }
                return obj;
            }).ToList();

            EventAggregator.Instance.Publish("Notify_StopGenerate");
            await ChatHistoryBusiness.SwitchChatSessionAsync(sentence.Sid);
            _currentChatSid = sentence.Sid;
            IsCloseHistoryFuntion?.Invoke(this, false);
            VMLocator.Instance.OnShowHistoryFunction(sentence);
        }

        public RelayCommand<HistoryTalkModel> DeleteChatHistoryCommand { get; set; }

        /// <summary>
        /// Stores a new placeholder in _historyTalk rather than deleteInfo itself; its dialog flag
        /// is always true, and OnDeleteNoCommand copies that into _isSeealsoDelete. Only the item's
        /// own dialog flag is toggled, so a second call on the same item closes it; the panel-level
        /// dialog flag is untouched.
        /// </summary>
        private void OnDeleteChatHistoryCommand(HistoryTalkModel deleteInfo)
        {
            Log("ChatHistoryPanelVM OnDeleteChatHistoryCommand Start");

            _historyTalk = new List<HistoryTalkModel>()
            {
                new HistoryTalkModel()
                {
                   Sid = deleteInfo.Sid,
                   IsCheckHistory = true,
                   IsOpenDeleteChatHistoryDialog = true
                }
            };
            if (deleteInfo.IsOpenDeleteChatHistoryDialog)
            {
                deleteInfo.IsOpenDeleteChatHistoryDialog = false;
            }
            else
            {
                deleteInfo.IsOpenDeleteChatHistoryDialog = true;
            }
            Log("ChatHistoryPanelVM OnDeleteChatHistoryCommand End");
        }

        public RelayCommand BatchDeletionCommand { get; set; }

        private void OnBatchDeletionCommand()
        {
            Log("ChatHistoryPanelVM OnBatchDeletionCommand Start");
            ChatHistoryDataList.Select(item =>
            {
                item.IsCheckHistory = false;
                return item;
            }).ToList();
            // Enters selection mode with every check cleared and delete-all hidden.
            ChatHistoryDataList = new ObservableCollection<HistoryTalkModel>(ChatHistoryDataList);
            IsDeleteAllHistory = false;
            IsSelectRegionToHistory = true;
            Log("ChatHistoryPanelVM OnBatchDeletionCommand End");
        }

        public RelayCommand<bool> SelectAllHistoryCommand { get; set; }
        /// <summary>
        /// Example with three items: none checked and false passed gives select-all; with all three
        /// checked, any argument gives clear-all; with one checked, the argument passes through
        /// unchanged. On an empty list the second rule cannot apply, so nothing is checked and the
        /// new-chat prompt is shown.
        /// </summary>
        private void OnSelectAllHistoryCommand(bool isChecked)
        {
            Log("ChatHistoryPanelVM OnSelectAllHistoryCommand Start");
            var selectHistoryTalk = ChatHistoryDataList.Where(item => item.IsCheckHistory).ToList();
            // With nothing selected, an unchecked request is turned into select-all. The exception
            // is when _isSeealsoDelete marks a return from a cancelled single-item dialog or a
            // cancelled selection, which must stay a clear.
            if (!isChecked && !_isSeealsoDelete && selectHistoryTalk.Count == 0)
            {
                isChecked = true;
            }

            // Once every item is checked, the request always becomes a clear, so check-all acts as
            // a toggle; Count > 0 keeps an empty list from counting as all checked.
            if (selectHistoryTalk?.Count > 0 && selectHistoryTalk?.Count == ChatHistoryDataList?.Count)
            {
                isChecked = false;
            }

            if (!isChecked)
            {
                ChatHistoryDataList.Select(item =>
                {
                    item.IsCheckHistory = false;
                    // Clearing also closes any item's single-delete dialog.
                    item.IsOpenDeleteChatHistoryDialog = false;
                    return item;
                }).ToList();
            }
            else
            {
                ChatHistoryDataList.Select(item =>
                {
                    item.IsCheckHistory = true;
                    return item;
                }).ToList();
            }
            ChatHistoryDataList = new ObservableCollection<HistoryTalkModel>(ChatHistoryDataList);
            if (ChatHistoryDataList.Count <= 0)
            {
                IsShowNewChat = true;
                IsSelectRegionToHistory = false;
                IsDeleteAllHistory = false;
            }
            _isSeealsoDelete = false;
            // Shows cancel-check-all after checking and check-all after clearing.
            SelectName = isChecked ? StringResources.ChatHistory_Cancel_CheckAll : StringResources.ChatHistory_CheckAll;
            Log("ChatHistoryPanelVM OnSelectAllHistoryCommand End");
        }

        public RelayCommand DeleteSelectHistoryCommand { get; set; }

        /// <summary>
        /// Takes the checked items themselves as the pending set; the dialog opens only if at least
        /// one is checked, otherwise nothing is shown.
        /// </summary>
        private void OnDeleteSelectHistoryCommand()
        {
            Log("ChatHistoryPanelVM OnDeleteSelectHistoryCommand Start");
            _historyTalk = new List<HistoryTalkModel>();
            _historyTalk = ChatHistoryDataList.Where(item => item.IsCheckHistory).ToList();
            if (_historyTalk != null && _historyTalk.Count > 0)
            {
                IsOpenDeleteChatHistoryDialog = true;
            }
            Log("ChatHistoryPanelVM OnDeleteSelectHistoryCommand End");
        }

        public RelayCommand CancleSelectHistoryCommand { get; set; }

        /// <summary>
        /// Leaves selection mode and shows delete-all again; the flag is set first so the following
        /// call clears rather than selects every item.
        /// </summary>
        private void OnCancleSelectHistoryCommand()
        {
            Log("ChatHistoryPanelVM OnCancleSelectHistoryCommand Start");
            IsDeleteAllHistory = true;
            IsSelectRegionToHistory = false;
            // Passing false clears all checks. _isSeealsoDelete is set so that an empty
            // selection stays a clear.
            _isSeealsoDelete = true;
            OnSelectAllHistoryCommand(false);
            Log("ChatHistoryPanelVM OnCancleSelectHistoryCommand End");
        }

        public RelayCommand DeleteYesCommand { get; set; }
        /// <summary>
        /// When the pending count equals the list length, every session returned by
        /// GetAllChatSessionsAsync is deleted, not just the listed sids; for example, deleting the
        /// only item of a one-item list takes this branch.
        /// </summary>
        private async void OnDeleteYesCommand()
        {
            Log("ChatHistoryPanelVM OnDeleteYesCommand Start");
            if (_historyTalk != null)
            {
                if (_historyTalk?.Count > 0)
                {
                    if (_historyTalk.Count == ChatHistoryDataList.Count)
                    {
                        var historyChatSidsList = await ChatHistoryBusiness.GetAllChatSessionsAsync();
                        await ChatHistoryBusiness.DeleteChatSession(historyChatSidsList?.Select(item => item.Sid).ToList());
                    }
                    else
                    {
                        await ChatHistoryBusiness.DeleteChatSession(_historyTalk?.Select(item => item.Sid).ToList());
                    }
                    // Items are removed by the sids in _historyTalk. For a single delete,
                    // _historyTalk holds only a placeholder, so the list item is matched by its sid.
                    var delSids = _historyTalk.Select(item => item.Sid).ToList();
                    // Matching by sid finds the real list items even when _historyTalk holds the
                    // single-delete placeholder; Except then removes those exact instances.
                    var delObjectList = ChatHistoryDataList.Where(item => delSids.Contains(item.Sid)).ToList();
                    ChatHistoryDataList = new ObservableCollection<HistoryTalkModel>(ChatHistoryDataList.Except(delObjectList).ToList());
                    if (_historyTalk.Count == 1)
                    {
                        // For a single delete this clears the placeholder's flag; for a batch with
                        // one checked item it clears that list item's own flag.
                        _historyTalk[0].IsOpenDeleteChatHistoryDialog = false;
                    }
                    _historyTalk = new List<HistoryTalkModel>();
                }
            }
            // Runs after the awaited deletes; an emptied list leaves selection mode and shows the
            // new-chat prompt.
            IsOpenDeleteChatHistoryDialog = false;
            if (ChatHistoryDataList.Count <= 0)
            {
                IsShowNewChat = true;
                IsSelectRegionToHistory = false;
                IsDeleteAllHistory = false;
            }
            Log("ChatHistoryPanelVM OnDeleteYesCommand End");
        }

        public RelayCommand DeleteNoCommand { get; set; }

        /// <summary>
        /// With exactly one pending item, its dialog flag becomes _isSeealsoDelete: for the
        /// single-delete placeholder it is true, so the clear below stays a clear even with nothing
        /// checked. The real list item's own flag is cleared by OnSelectAllHistoryCommand. A batch
        /// of two or more keeps _historyTalk as is, and the call below clears every check because
        /// at least one is checked.
        /// </summary>
        private void OnDeleteNoCommand()
        {
            Log("ChatHistoryPanelVM OnDeleteNoCommand Start");
            if (_historyTalk != null && _historyTalk.Count == 1)
            {
                _isSeealsoDelete = _historyTalk[0].IsOpenDeleteChatHistoryDialog;
                _historyTalk[0].IsOpenDeleteChatHistoryDialog = false;
                _historyTalk = new List<HistoryTalkModel>();
            }
            OnSelectAllHistoryCommand(false);
            IsOpenDeleteChatHistoryDialog = false;
            Log("ChatHistoryPanelVM OnDeleteNoCommand End");
        }

        public ChatHistoryPanelVM()
        {
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            CallBackHomeCommand = new RelayCommand(OnCallBackHomeCommand);
            CreatNewChatCommand = new RelayCommand(OnCreatNewChatCommand);
            SelectChatHistoryCommand = new RelayCommand<HistoryTalkModel>(OnSelectChatHistoryCommand);
            DeleteChatHistoryCommand = new RelayCommand<HistoryTalkModel>(OnDeleteChatHistoryCommand);
            BatchDeletionCommand = new RelayCommand(OnBatchDeletionCommand);
            SelectAllHistoryCommand = new RelayCommand<bool>(OnSelectAllHistoryCommand);
            DeleteSelectHistoryCommand = new RelayCommand(OnDeleteSelectHistoryCommand);
            CancleSelectHistoryCommand = new RelayCommand(OnCancleSelectHistoryCommand);
            DeleteYesCommand = new RelayCommand(OnDeleteYesCommand);
            DeleteNoCommand = new RelayCommand(OnDeleteNoCommand);
            // Keeps _currentChatSid in step with session switches made outside the panel.
            EventAggregator.Instance.Subscribe<string>("Notify_SwitchHistorySid", Notify_SwitchHistorySid);
        }

        private void Notify_SwitchHistorySid(string sid)
        {
            Log("ChatHistoryPanelVM Notify_SwitchHistorySid");
            _currentChatSid = sid;
        }

        /// <summary>
        /// Resets the dialog and selection mode and empties the list, then builds it in an async
        /// lambda run through Dispatcher.Invoke. Invoke returns when the lambda reaches its first
        /// await, so this try/catch covers only the synchronous part.
        /// </summary>
        public async void SetHistoryDialogueData()
        {
            try
            {
                Log("ChatHistoryPanelVM SetHistoryDialogueData");
                IsOpenDeleteChatHistoryDialog = false;
                IsSelectRegionToHistory = false;
                ChatHistoryDataList.Clear();
                List<HistoryTalkModel> historyTalksList = new List<HistoryTalkModel>();
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Action(async () =>
                {
                    ObservableCollection<HistoryTalkModel> chatHistoryList = new ObservableCollection<HistoryTalkModel>();

                    chatHistoryList = await ChatHistoryBusiness.GetAllChatSessionsAsync();
                    if (chatHistoryList != null && chatHistoryList.Count > 0)
                    {
                        foreach (var items in chatHistoryList)
                        {
                            // Sessions for which GetChatHistoryModels returns null or a null
                            // SessionList are left out of the list.
                            var chatSid = ChatHistoryBusiness.GetChatHistoryModels(items.Sid);
                            if (chatSid != null && chatSid.SessionList != null)
                            {
                                historyTalksList.Add(chatSid);
                            }
                        }
                        // Sids are parsed as Int32 and sorted descending, so "9", "12", "10"
                        // becomes 12, 10, 9; a non-numeric or out-of-range sid throws here.
                        var sortedHistoryTalksList = historyTalksList.OrderByDescending(HistoryTalkModel => Convert.ToInt32(HistoryTalkModel.Sid)).ToList();
                        ChatHistoryDataList = new ObservableCollection<HistoryTalkModel>(sortedHistoryTalksList);
                        // If every session was filtered out, the new-chat prompt is shown and
                        // delete-all is hidden.
                        if (ChatHistoryDataList != null && ChatHistoryDataList.Count > 0)
                        {
                            if (string.IsNullOrEmpty(_currentChatSid))
                            {
                                ChatHistoryDataList[0].IsCurrentChat = true;
                            }
                            else
                            {
                                // A current sid above the newest listed one falls back to the
                                // newest: current "15" with newest "12" marks "12". A lower sid
                                // absent from the list leaves no item marked.
                                if (Convert.ToInt32(_currentChatSid) > Convert.ToInt32(ChatHistoryDataList[0].Sid))
                                {
                                    _currentChatSid = ChatHistoryDataList[0].Sid;
                                }
                                ChatHistoryDataList.Select(obj =>
                                {
                                    if (obj.Sid == _currentChatSid)
                                    {
                                        obj.IsCurrentChat = true;
                                    }
                                    return obj;
                                }).ToList();
                            }
                            IsShowNewChat = false;
                            IsDeleteAllHistory = true;
                        }
                        else
                        {
                            IsShowNewChat = true;
                            IsDeleteAllHistory = false;
                        }
                    }
                    else
                    {
                        // The business call returned null or no sessions; IsDeleteAllHistory keeps
                        // its previous value.
                        IsShowNewChat = true;
                    }
                }));
            }
            catch (Exception ex)
            {
                Log("ChatHistoryPanelVM SetHistoryDialogueData" + ex.ToString());
            }
        }
    }

    /// <summary>
    /// Tree node holding an integer status and a child list created once; the list reference is
    /// get-only, but its contents can change.
    /// </summary>
    public class FolderStatus
    {
        public int Status { get; set; }

        public List<FolderStatus> SubFolders { get; } = new List<FolderStatus>();
    }
}
