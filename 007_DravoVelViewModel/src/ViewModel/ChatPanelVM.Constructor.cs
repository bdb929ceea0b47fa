/*
 * Drives a chat panel that keeps two separate conversation lists, one local and one cloud, with
 * IsUseCloudMark choosing which list each action reads and rewrites. The constructor creates the
 * panel's commands, runs the other initializers and subscribes to named EventAggregator messages
 * and to the audio player's finish event, so other views reach this instance by publishing those
 * names. Regeneration treats the last item of the active list as the answer, seeds
 * _multipleConversations with it under its ChatGroupID, removes it and resends the last plain
 * question. The previous and next commands then page through that group's stored answers by
 * swapping them into the list. Read-aloud state is shared through MainSwitch,
 * _currentVideoSelectModel and each item's SubSwitch and PlaySwitch flags, which both regeneration
 * and VideoFinish reset.
 */
using DravoVel.Assist.BaiYing;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.LocalPlayer;
using DravoVel.Assist.Native;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Req;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Chat.DiskChat;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Task = System.Threading.Tasks.Task;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class ChatPanelVM : VMBase
    {
        #region 需要的各种变量

        private bool _switchChange = true;
        private bool _isEnabledOOBEAI = true;
        private bool _isEnabledOOBEWR = true;
        private bool _isEnabledOOBEDV = true;
        private string _deviseLid = string.Empty;
        private ModelList _chatAnswerDeviceList = new ModelList();

        /// <summary>
        /// 当前聊天数据体
        /// </summary>
        public ChatBaseModel _currentChat = new ChatBaseModel();

        /// <summary>
        /// 是否是新的对话
        /// </summary>
        private bool _isNewChat = true;

        /// <summary>
        /// 敏感词检测去掉一句话重发标记
        /// </summary>
        private string _roundContent = string.Empty;

        /// <summary>
        /// 只有问题的组列表（存放globalGroupID只有一个Ask的组集合）
        /// </summary>
        private Dictionary<string, List<ChatBaseModel>> _multipleConversations = new Dictionary<string, List<ChatBaseModel>>();

        /// <summary>
        /// 向PE推送的应用或工具名称
        /// </summary>
        private string _sendPEName = string.Empty;

        /// <summary>
        /// 透传query
        /// </summary>
        private string _transmitInputText = string.Empty;
        /// <summary>
        /// OOBE 特有参数
        /// </summary>
        private List<FileModel> _files = new List<FileModel>();

        /// <summary>
        /// OOBE 特有参数
        /// </summary>
        private List<FileModel> _relavantFiles = new List<FileModel>();
        /// <summary>
        /// OOBE 特有参数
        /// </summary>
        private string _lastSentenceId = string.Empty;
        /// <summary>
        /// OOBE 特有参数
        /// </summary>
        private string _firstSessionId = string.Empty;
        /// <summary>
        /// OOBE 特有参数
        /// </summary>
        public ChatBaseModel _lastVideoPlayChatBaseModel = new ChatBaseModel();
        /// <summary>
        /// OOBE 特有参数
        /// </summary>
        public string TempCloudInputText = string.Empty;
        private string _welcomePageWordName = StringResources.AnswerMode;
        private bool _isScrollToEnd = true;
        /// <summary>
        /// Holds local-mode chat items; cloud-mode items are kept apart in _cloudConversations,
        /// declared further down.
        /// </summary>
        private ObservableCollection<ChatBaseModel> _conversations = new ObservableCollection<ChatBaseModel>();
        /// <summary>
        /// 输入框中的文字
        /// </summary>
        private string _inputText = string.Empty;
        /// <summary>
        /// 是否是新的模式
        /// </summary>
        private bool _isInitChat = true;
        /// <summary>
        /// 本地推荐当前选中的文档
        /// </summary>
        private ObservableCollection<FileModel> _localFileListData = new ObservableCollection<FileModel>();
        /// <summary>
        /// 停止对话
        /// </summary>
        private string _generatingName = StringResources.ChatAnswer_StopLoading;
        /// <summary>
        /// 是否显示文件选择栏
        /// </summary>
        private bool _isShowAnnex = true;
        /// <summary>
        /// 发送按钮是否可用
        /// </summary>
        private bool _isEnableSend = true;
        /// <summary>
        /// 输入框Placeholder
        /// </summary>
        private string _inputTextTip = StringResources.Text_PlaceHolder;
        /// <summary>
        /// 输入框是否可用
        /// </summary>
        private bool _isEnableInputTB = true;
        private string _askServiceAssistant = StringResources.Device_Assistant_Three;
        private string _askServiceAssistantTag = StringResources.DeviceMode;
        private string _pEDeviceName = string.Empty;
        public string TempLocalInputText = string.Empty;

        //报告模板对象
        private List<TemplateTypeModel> _templateTypeDataList = new List<TemplateTypeModel>();
        //热门模板对象
        private List<AssistantClassModel> _popularTemplateDataList = new List<AssistantClassModel>();
        //工作模板对象
        private List<AssistantClassModel> _workTemplateDataList = new List<AssistantClassModel>();
        //会议模板对象
        private List<AssistantClassModel> _meetingTemplateDataList = new List<AssistantClassModel>();
        //设备模板对象
        private List<AssistantClassModel> _deviceTemplateDataList = new List<AssistantClassModel>();
        //售后模板对象
        private List<AssistantClassModel> _serviceTemplateDataList = new List<AssistantClassModel>();
        ///<summary>
        ///当前正在问答的体
        ///</summary>
        public ChatBaseModel _cloudCurrentChat = new ChatBaseModel();
        /// <summary>
        /// 文件列表
        /// </summary>
        private List<FileModel> _filesCloud = new List<FileModel>();
        /// <summary>
        /// 当前对话序列号
        /// </summary>
        private string _cloudLastSentenceId = string.Empty;
        /// <summary>
        /// 问题/回复体
        /// </summary>
        private ObservableCollection<ChatBaseModel> _cloudConversations = new ObservableCollection<ChatBaseModel>();
        /// <summary>
        /// 已选择文档列表/ 当前输入文档
        /// </summary>
        private ObservableCollection<FileModel> _cloudFileListData = new ObservableCollection<FileModel>();
        /// <summary>
        /// 推荐话题
        /// </summary>
        private List<AssistantClassModel> _cloudTemplateDataList = new List<AssistantClassModel>();
        /// <summary>
        /// 底部提示PlayCaption
        /// </summary>
        private string _cloudTemplateName = StringResources.ChatTemplate_DocumentSummary;
        /// <summary>
        /// 用于记录现在lid是否过期，开启使用lid，获取到更新的lid，去更新正在聊天的记录和页面显示的lid
        /// </summary>
        private DateTime _tokenExpireDate = DateTime.MaxValue;

        #endregion

        public ChatPanelVM()
        {
            // Each RelayCommand wraps one private handler of this class; the generic ones pass the
            // bound parameter through, such as the FlowDocument for sending or the clicked
            // ChatBaseModel for paging answers.
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            SendRequestCommand = new RelayCommand<FlowDocument>(OnSendRequestCommand);
            SelectAnnexCommand = new RelayCommand(OnSelectAnnexCommand);
            StopGenerateCommand = new RelayCommand(OnStopGenerateCommand);
            CloseInputBoxImageCommand = new RelayCommand(OnCloseInputBoxImageCommand);
            DropAddDocCommand = new RelayCommand<object>(OnDropAddDocCommand);
            CreatNewChatCommand = new RelayCommand(OnCreatNewChatCommand);
            RegenerateCommand = new RelayCommand(OnRegenerateCommand);
            LastRegenerateCommand = new RelayCommand<ChatBaseModel>(OnLastRegenerateCommand);
            NextRegenerateCommand = new RelayCommand<ChatBaseModel>(OnNextRegenerateCommand);
            CopyCommand = new RelayCommand<string>(OnCopyCommand);
            UploadDocCommand = new RelayCommand<KnowledgeModel>(OnUploadDocCommand);
            CopyProblemToCloudCommand = new RelayCommand<ChatBaseModel>(OnCopyProblemToCloudCommand);
            MicrophoneCheckCommand = new RelayCommand<ChatAnswerDeviceMicrophoneModel>(OnMicrophoneCheckCommand);
            PerformanceModeCommand = new RelayCommand(OnPerformanceModeCommand);
            MoreJumpCommand = new RelayCommand(OnMoreJumpCommand);
            InitializeOperatorCommand();
            InitializeLSMCommand();
            InitializeDeviceCommand();
            InitialTempAvatarTimer();
            InitializeCloudChatCommand();
            InitializeEvritraIDCommand();
            InitializeTemplateCommand();
            // Messages from other views are routed by these names to the matching handler, so a
            // publisher must use the same name string and payload shape.
            EventAggregator.Instance.Subscribe<Tuple<ChatReq, string>>("Notify_OnSendRequestAddin", Notify_OnSendRequestAddin);
            EventAggregator.Instance.Subscribe<FileModel>("Notify_OutLookAskAIQuestion", Notify_OutLookAsk);
            EventAggregator.Instance.Subscribe<string>("Notify_PPTAskToDravoVel", Notify_PPTAskToDravoVel);
            EventAggregator.Instance.Subscribe<KnowledgeModel>("Notify_KBToChatAsk", Notify_KBToChatAsk);
            // The payload here is a callback taking a file collection, not data itself.
            EventAggregator.Instance.Subscribe<Action<ObservableCollection<FileModel>>>("Notify_KBGetInputFiles", Notify_KBGetInputFiles);
            EventAggregator.Instance.Subscribe("Notify_CheckPreview", new Action(Notify_CheckPreview));
            // A published stop request runs the same handler as the stop button.
            EventAggregator.Instance.Subscribe("Notify_StopGenerate", new Action(OnStopGenerateCommand));
            EventAggregator.Instance.Subscribe<bool>("Notify_AccountStatus", Notify_AccountStatus);
            EventAggregator.Instance.Subscribe("Notify_LocalHideFielStatusBar", new Action(Notify_LocalHideFielStatusBar));
            // The payload is the new height, stored straight into DockTopMaxHeight.
            EventAggregator.Instance.Subscribe<double>("Notify_ScreenChange", h =>
            {
                DockTopMaxHeight = h;
            });
            EventAggregator.Instance.Subscribe<Tuple<ChatSelectFileIconType, string>>("Notify_EXPORTFILE", Notify_ExportFile);
            EventAggregator.Instance.Subscribe("Notify_CreatNewChat", new Action(Notify_CreatNewChat));
            EventAggregator.Instance.Subscribe<bool>("Notify_CreateConverFunction", Notify_CreateConverFunction);
            EventAggregator.Instance.Subscribe("Notify_ClearConversation", new Action(Notify_ClearConversation));
            EventAggregator.Instance.Subscribe<bool>("Notify_InputTBEnable", Notify_InputTBEnable);
            // The shared WaveOutHelper instance calls back into this view model when playback
            // ends.
            WaveOutHelper.GetInstance().OnFinishEvent += ChatPanelVM_OnFinishEvent1;
        }

        #region Local Function

        /// <summary>
        /// 再次生成按钮执行方法
        /// </summary>
        private async void OnRegenerateCommand()
        {
            // Regenerates the latest answer. The last item of the active list is treated as the
            // answer to replace, and its group is registered for paging. Its playback is stopped,
            // and the last plain question is rebuilt into a new request. The old answer is then
            // removed from the list and the request is sent.
            Logs.Log("ChatPanelVM OnRegenateCommand Begin");
            ChatBaseModel model = new ChatBaseModel();
            // Cloud mode first refreshes account state from AccountManager.IsLogin, then works on
            // CloudConversations; local mode works on Conversations.
            if (IsUseCloudMark)
            {
                Notify_AccountStatus(DravoVel.Assist.EvritraId.AccountManager.IsLogin);
                model = CloudConversations.LastOrDefault();
            }
            else
            {
                model = Conversations.LastOrDefault();
            }                        
            // The active list must hold at least one item here, since the flags are set on its
            // last item without a null check.
            model.IsRegenerate = true;
            // Records that a regeneration is running and for which group.
            _isRegenerate = true;
            _regenerateGroupId = model.ChatGroupID;
            // An answer without a group id is not registered and cannot be paged later. On a
            // group's first regeneration its list is seeded with the answer shown now, so that
            // answer stays reachable after it leaves the visible list below. Later regenerations
            // of the same group leave the existing list as it is.
            if (model.ChatGroupID != null)
            {
                if (!_multipleConversations.TryGetValue(model.ChatGroupID, out List<ChatBaseModel> multipleConversations))
                {
                    var conversions = new List<ChatBaseModel>();
                    conversions.Add(model);
                    _multipleConversations.Add(model.ChatGroupID, conversions);
                }
            }
            UpdateRegenerateConversationsInfo();

            // 当前已经是朗读模式下，再次生成需要重读
            if (MainSwitch && _currentVideoSelectModel is not null && _currentVideoSelectModel.SentenceId == model.SentenceId)
            {
                // 再次生成先中断
                model.SubSwitch = true;
                // SubSwitch true with PlaySwitch false is the stopped state, the same pair
                // VideoFinish sets; audio is stopped before the answer is removed and resent.
                model.PlaySwitch = false;
                DravoVel.Assist.LocalPlayer.WaveOutHelper.GetInstance().StopWaveOut(true);
            }

            ChatReq reqModel = new ChatReq();
            if (IsUseCloudMark)
            {
                // Only items whose runtime type is exactly ChatAskNormalModel count as the
                // question, because the GetType comparison skips subclasses. Each request gets a
                // fresh GUID as Lid. File paths come from the question's own AskFiles, so a null
                // AskFiles gives a null FileList.
                var modelAsk = _cloudConversations.LastOrDefault(p => p.GetType() == typeof(ChatAskNormalModel)) as ChatAskNormalModel;
                reqModel = new ChatReq
                {
                    Msg = modelAsk.ChatText,
                    Lid = Guid.NewGuid().ToString(),
                    FileList = modelAsk.AskFiles?.Select(p => p.Path).ToArray(),
                    Intention = modelAsk.Intention,
                    IsRegenerate = true,
                    IsUseCloud = IsUseCloudMark
                };
            }
            else
            {
                // Local mode reuses model for the question, but it takes files from the current
                // LocalFileListData selection rather than from the question, and its intention
                // from _type.
                model = Conversations.LastOrDefault(p => p.GetType() == typeof(ChatAskNormalModel));
                reqModel = new ChatReq
                {
                    Msg = model.ChatText,
                    Lid = Guid.NewGuid().ToString(),
                    FileList = LocalFileListData?.Select(p => p.LinkPath).ToArray(),
                    Intention = _type,
                    IsRegenerate = true,
                    IsUseCloud = IsUseCloudMark
                };
            }

            // 如果云端没有文件，把前面的history附上去
            if (IsUseCloudMark && reqModel.FileList?.Count() < 1)
            {
                // History is attached only when the cloud request has a non-null, empty file
                // array. An empty AskFiles gives length 0, and 0 < 1 is true. A null AskFiles
                // makes the lifted comparison null < 1 false, so no history is fetched. A null
                // result from SetHistoryMessage leaves HistoryMessageList unset.
                var m = await SetHistoryMessage();
                if (m != null)
                {
                    reqModel.HistoryMessageList = m;
                }
            }

            // 再次生成前，把之前保存的答案移除
            VMLocator.Instance.OnClearTextFunction(false);
            // Removal comes after the question was read from the same list. The removed answer
            // object stays in _multipleConversations when it was registered above.
            if (IsUseCloudMark)
            {
                var count = CloudConversations.Count;
                CloudConversations.RemoveAt(count - 1);
            }
            else
            {
                var count = Conversations.Count;
                Conversations.RemoveAt(count - 1);
            }

            // Goes out through the same send path as a normal question, with IsRegenerate set on
            // the request.
            await SendRequestAsync(reqModel, false);
        }
        /// <summary>
        /// 上一条回答按钮命令
        /// </summary>
        public RelayCommand<ChatBaseModel> LastRegenerateCommand { get; set; }
        /// <summary>
        /// 上一条回答按钮执行方法
        /// </summary>
        private async void OnLastRegenerateCommand(ChatBaseModel chat)
        {
            // Shows the previous stored answer of the clicked answer's group. ChatNoInGroup is the
            // 1-based position of the shown answer, so the previous one sits at index
            // ChatNoInGroup - 2, and position 1 wraps to the last entry. In a group of 3, position
            // 3 shows index 1 and position 1 shows index 2.
            Logs.Log("ChatPanelVM OnLastRegenerateCommand Begin");
            // Playback stops before any check, so a click ends reading aloud even when the item
            // has no group.
            WaveOutHelper.GetInstance().StopWaveOut(true);
            if (string.IsNullOrWhiteSpace(chat.ChatGroupID))
            {
                return;
            }
            // Cleared before the list is replaced below.
            IsScrollToEnd = false;
            // A group that was never registered by regeneration has no entry, and the click does
            // nothing more.
            if (_multipleConversations.TryGetValue(chat.ChatGroupID, out List<ChatBaseModel> multipleConversations))
            {
                Logs.Log($"ChatPanelVM OnLastRegenerateCommand Chat group id: {chat.ChatGroupID}");
                ChatBaseModel chatRes = new ChatBaseModel();
                if ((chat.ChatNoInGroup - 2) < 0)
                {
                    // 赋值最后一条回答
                    chatRes = multipleConversations.LastOrDefault();
                }
                else
                {
                    chatRes = multipleConversations.ElementAt(chat.ChatNoInGroup - 2);
                }
                // The answer paged in takes the shown one's place, IsLast (which shows Regenerate) included.
                chatRes.IsLast = chat.IsLast;

                if (IsUseCloudMark)
                {
                    // Every item with the same ChatGroupID is swapped for the chosen answer and
                    // all others are kept. Assigning c inside the lambda has no effect beyond the
                    // returned value. A new ObservableCollection is assigned instead of editing in
                    // place, so bindings get a whole new list rather than item change events.
                    var cacheretValue = CloudConversations.Select(c =>
                    {
                        if (c.ChatGroupID != chatRes.ChatGroupID)
                        {
                            return c;
                        }
                        else
                        {
                            return c = chatRes;
                        }
                    }).ToList();

                    CloudConversations = new ObservableCollection<ChatBaseModel>(cacheretValue);
                }
                else
                {
                    var cacheretValue = Conversations.Select(c =>
                    {
                        if (c.ChatGroupID != chatRes.ChatGroupID)
                        {
                            return c;
                        }
                        else
                        {
                            return c = chatRes;
                        }
                    }).ToList();
                    Conversations = new ObservableCollection<ChatBaseModel>(cacheretValue);
                }
                SetLocalVoiceStatusModel(chatRes);
            }
            Logs.Log("ChatPanelVM OnLastRegenerateCommand End");
        }

        /// <summary>
        /// 下一条回答按钮命令
        /// </summary>
        public RelayCommand<ChatBaseModel> NextRegenerateCommand { get; set; }
        /// <summary>
        /// 下一条回答按钮执行方法
        /// </summary>
        private async void OnNextRegenerateCommand(ChatBaseModel chat)
        {
            // Mirrors the previous-answer command: index ChatNoInGroup holds the next answer, and
            // the last position wraps to index 0. In a group of 3, position 2 shows index 2 and
            // position 3 shows index 0.
            Logs.Log("ChatPanelVM OnNextRegenerateCommand Begin");
            WaveOutHelper.GetInstance().StopWaveOut(true);
            if (string.IsNullOrWhiteSpace(chat.ChatGroupID))
            {
                return;
            }
            IsScrollToEnd = false;
            if (_multipleConversations.TryGetValue(chat.ChatGroupID, out List<ChatBaseModel> multipleConversations))
            {
                // 如果当前已经到组切换的最后一条了，不做切换
                if ((chat.ChatNoInGroup) > multipleConversations.Count)
                {
                    // Positions larger than the group size are ignored; a position equal to the
                    // size is allowed and wraps below.
                    return;
                }

                Logs.Log($"ChatPanelVM OnLastRegenerateCommand Chat group id: {chat.ChatGroupID}");
                ChatBaseModel chatRes = new ChatBaseModel();
                // 下一条
                if (chat.ChatNoInGroup == multipleConversations.Count)
                {
                    // Wraps from the last answer back to the first.
                    chatRes = multipleConversations.ElementAt(0);
                }
                else
                {
                    chatRes = multipleConversations.ElementAt(chat.ChatNoInGroup);
                }
                // Keeps the IsLast flag of the answer being replaced, as the previous-answer
                // command does.
                chatRes.IsLast = chat.IsLast;

                if (IsUseCloudMark)
                {
                    var cacheretValue = CloudConversations.Select(c =>
                    {
                        if (c.ChatGroupID != chatRes.ChatGroupID)
                        {
                            return c;
                        }
                        else
                        {
                            return c = chatRes;
                        }
                    }).ToList();

                    // Same group-wide swap and whole-list replacement as in the previous-answer
                    // command.
                    CloudConversations = new ObservableCollection<ChatBaseModel>(cacheretValue);
                }
                else
                {
                    var cacheretValue = Conversations.Select(c =>
                    {
                        if (c.ChatGroupID != chatRes.ChatGroupID)
                        {
                            return c;
                        }
                        else
                        {
                            return c = chatRes;
                        }
                    }).ToList();
                    Conversations = new ObservableCollection<ChatBaseModel>(cacheretValue);
                }
                SetLocalVoiceStatusModel(chatRes);
            }
            Logs.Log("ChatPanelVM OnNextRegenerateCommand End");
        }

        /// <summary>
        /// 复制按钮命令
        /// </summary>
        public RelayCommand<string> CopyCommand { get; set; }
        /// <summary>
        /// 复制按钮执行方法
        /// </summary>
        private void OnCopyCommand(string para)
        {
            // Null or empty text returns before Clear, so the clipboard keeps its content.
            Logs.Log("ChatPanelVM OnCopyCommand");
            if (string.IsNullOrEmpty(para))
            {
                return;
            }
            System.Windows.Clipboard.Clear();
            // Stored in the Unicode text format.
            System.Windows.Clipboard.SetData(System.Windows.DataFormats.UnicodeText, para);
        }

        #endregion LocalFunction

        /// <summary>
        /// 上传文档按钮
        /// </summary>
        public RelayCommand<KnowledgeModel> UploadDocCommand { get; set; }

        /// <summary>
        /// 上传文档按钮
        /// </summary>
        /// <param name="model"></param>
        private void OnUploadDocCommand(KnowledgeModel model)
        {
            // The document path goes in as a one-element array with an empty second argument, and
            // the returned items become FileAddResult.
            FileAddResult = new List<KnowledgeBaseItem>();
            FileAddResult = KnowledgeBaseBusiness.AddDocument(new string[] { model.DocumentPath }, "");
        }

        /// <summary>
        /// 麦克风开关按钮命令
        /// </summary>
        public RelayCommand<ChatAnswerDeviceMicrophoneModel> MicrophoneCheckCommand { get; set; }
        /// <summary>
        /// 麦克风开关按钮执行方法
        /// </summary>
        private void OnMicrophoneCheckCommand(ChatAnswerDeviceMicrophoneModel para)
        {
            // Acts as a toggle on the current microphone: only a device reported as muted is
            // unmuted. A null argument, a null Device or an unmuted device all lead to muting.
            Logs.Log("ChatPanelVM OnMicrophoneCheckCommand");
            if (para is not null && para.Device?.Microphone_IsMute == true)
            {
                LocalDeviceNative.SetCurrentMicrophoneMute(false);
            }
            else
            {
                LocalDeviceNative.SetCurrentMicrophoneMute(true);
            }
        }
        /// <summary>
        /// 进场推荐右下角更多按钮命令
        /// </summary>
        public RelayCommand MoreJumpCommand { get; set; }

        /// <summary>
        /// 进场推荐右下角更多按钮执行方法
        /// </summary>
        private void OnMoreJumpCommand()
        {
            // When CheckBaiyingInstall reports true, opens the service page through a custom
            // protocol link that carries the account token. Otherwise it appends a download prompt
            // item to the local chat list.
            try
            {
                Logs.Log($"ChatPanelVM OnMoreJumpCommand  ");
                // The install check and the launch run on a thread-pool thread, off the UI thread.
                Task.Run(() =>
            {
                if (BaiYingHelper.CheckBaiyingInstall())
                {
                    var arg = $"byo://service?realm=realm.service.example&lidtoken={DravoVel.Assist.EvritraId.AccountManager.Token}&type=1&casesensitive=true";
                    AppConfiguration.ShellExecute(IntPtr.Zero, "open", arg, "", "", 1);
                    // The logged link has the token replaced by asterisks.
                    Logs.Log("ChatPanelVM OnMoreJumpCommand params:byo://service?realm=realm.service.example&lidtoken=***&type=1&casesensitive=true");
                }
                else
                {
                    // The prompt is a finished (IsEnd), download-type item with its own GUID
                    // sentence id and no related content.
                    var baiyingChat = new ChatBaiyingServiceModel()
                    {
                        SentenceId = $"{Guid.NewGuid()}",
                        IsEnd = true,
                        IsDownload = true,
                        ChatText = StringResources.Disk_Shop_BaiYingService_DownloadPrefix,
                        ChatBaiyingText = StringResources.Disk_Shop_BaiYingService_Download,
                        ChatType = ChatType.BaiyingService,
                        HasRelevant = false
                    };
                    // Added through the UI dispatcher because this code runs on a pool thread. It
                    // always goes to Conversations, whatever IsUseCloudMark is.
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        Conversations.Add(baiyingChat);
                    });
                }
            });
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatPanelVM OnMoreJumpCommand ex:{ex.Message}");
            }
        }

        /// <summary>
        /// 提示当前正在使用的文档
        /// </summary>
        private void AccordFileQuestions(ObservableCollection<FileModel> chatAskNormal)
        {
            // Shows one info toast naming the first of the given files and keeps a copy of the
            // list. A null or empty collection produces no toast and leaves _askFileListData as it
            // was.
            Logs.Log("ChatPanelVM AccordFileQuestions Start");
            if (chatAskNormal != null && chatAskNormal.Count > 0)
            {
                var firstFile = chatAskNormal?.FirstOrDefault();
                int maxLength = 10;
                string fileName = firstFile.FileName;
                // Names longer than 10 characters are cut to their first 10 plus an ellipsis, so
                // QuarterlyReport.docx becomes QuarterlyR...
                if (fileName.Length > maxLength)
                {
                    fileName = fileName.Substring(0, maxLength) + "...";
                }
                var toast = new ToastModel
                {
                    ToastType = ToastType.Info,
                    Content = StringResources.Toast_Local_Tips_InUse + "\"" + fileName + "\"" + StringResources.Toast_Local_Tips_InUse_Document,
                    FirstButtonContent = StringResources.Toast_Local_InUse_Remove_Conversation,
                    FirstButtonCommand = new Action(RemoveConversationFusion)
                };
                // The toast's only button runs the parameterless RemoveConversationFusion.
                EventAggregator.Instance.Publish<ToastModel>("Notify_ShowBtnToast", toast);
                // A new collection is built from the argument, so later additions or removals on
                // the caller's collection don't change it.
                _askFileListData = new ObservableCollection<FileModel>(chatAskNormal);
            }
            Logs.Log("ChatPanelVM AccordFileQuestions End");
        }

        /// <summary>
        /// 移除正在使用的文档
        /// </summary>
        private void RemoveConversationFusion()
        {
            // Serves as the toast button action: it publishes Notify_DisableDualFusion first, then
            // calls the overload taking true.
            Logs.Log("ChatPanelVM RemoveConversationFusion");
            EventAggregator.Instance.Publish("Notify_DisableDualFusion");
            RemoveConversationFusion(true);
        }

        /// <summary>
        /// 朗读结束后重置朗读状态
        /// </summary>
        private void VideoFinish()
        {
            // Acts only while MainSwitch is on, and _currentVideoSelectModel must then be
            // non-null, since its SentenceId is read without a check. The last item with that
            // sentence id is looked up in both lists. A cloud match takes precedence: it is reset
            // and the local list is left untouched.
            if (MainSwitch)
            {
                var cloudModel = CloudConversations.LastOrDefault(x => x.SentenceId == _currentVideoSelectModel.SentenceId);
                var localModel = Conversations.LastOrDefault(x => x.SentenceId == _currentVideoSelectModel.SentenceId);
                if (cloudModel is not null)
                {
                    cloudModel.SubSwitch = true;
                    cloudModel.PlaySwitch = false;
                    return;
                }
                // Reached only when no cloud item matched; a local match gets the same stopped
                // state.
                if (localModel is not null)
                {
                    localModel.SubSwitch = true;
                    localModel.PlaySwitch = false;
                }
            }
        }
    }
}
