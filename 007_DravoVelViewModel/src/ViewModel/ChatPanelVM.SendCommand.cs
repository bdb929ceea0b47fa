/*
 * Handles the sending side of the chat panel view model: loading, sending, stopping and file
 * attachment, for a local and a cloud conversation that `IsUseCloudMark` switches between.
 * `OnSendRequestCommand` reads the plain text of the input `FlowDocument` and passes it through a
 * chain of gates. It then either sends a device command or builds a `ChatReq`, adds the ask model
 * to the active list through `PageConversationsAdd` and awaits `SendRequestAsync`. `ChatStatus` is
 * the shared lock: a send starts only from `Wait` or `Over` and moves it to `RequestWaiting`
 * before its first await. Stopping, dropping and picking files read the same mode flag, so each
 * one acts on either `Conversations` and `LocalFileListData` or on their cloud counterparts.
 */
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Helper;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Office;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Req;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Chat;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Shapes;
using DravoVel.Assist;
using DravoVel.Assist.Ludp;
using DravoVel.Assist.LocalPlayer;
using DravoVel.Communication;
using DravoVel.Assist.EvritraId;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class ChatPanelVM : VMBase
    {
        #region property
        /// <summary>
        /// Each property in this region only stores its value through the inherited `SetProperty`;
        /// none of them holds logic of its own.
        /// </summary>
        public string InputTextTip
        {
            get => _inputTextTip; set
            {
                SetProperty(ref _inputTextTip, value);
            }

        }

        public bool IsShowTextTip
        {
            get => _isShowTextTip;
            set
            {
                SetProperty(ref _isShowTextTip, value);
            }
        }

        public bool IsShowButtomPlacement
        {
            get { return _isShowButtomPlacement; }
            set
            {
                SetProperty(ref _isShowButtomPlacement, value);
            }
        }
        /// <summary>
        /// The setter fires only when a new list is assigned. Adding to or removing from the
        /// existing `List&lt;T&gt;` raises no change.
        /// </summary>
        public List<KnowledgeBaseItem> FileAddResult
        {
            get
            {
                return _fileAddResult;
            }
            set
            {
                this.SetProperty(ref _fileAddResult, value);
            }
        }

        public bool IsOpenCloudPETemplate
        {
            get { return _isOpenCloudPETemplate; }
            set { SetProperty(ref _isOpenCloudPETemplate, value); }
        }
        public bool IsVideoStatue
        {
            get => _isVideoStatue;
            set
            {
                this.SetProperty(ref _isVideoStatue, value);
            }
        }

        public bool IsEnableInputTB
        {
            get
            {
                return _isEnableInputTB;
            }

            set
            {
                SetProperty(ref _isEnableInputTB, value);
            }
        }



        public string AskServiceAssistant
        { get { return _askServiceAssistant; } set { SetProperty(ref _askServiceAssistant, value); } }

        public string AskServiceAssistantTag
        {
            get { return _askServiceAssistantTag; }
            set
            {
                this.SetProperty(ref _askServiceAssistantTag, value);
            }
        }
        #endregion

        #region 加载

        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// Publishes a device-info request, hooks the chat and network handlers, and only then
        /// starts the add-in connection.
        /// </summary>
        private void OnLoadedCommand()
        {
            Logs.Log("ChatPanelVM OnLoadedCommand");

            EventAggregator.Instance.Publish("Notify_UpdateShowPEToDevice", "get_device_info_internal");
            // Each handler is removed before it is added, so loading the panel twice still leaves
            // one subscription per handler. With a standard event, removing a handler that is not
            // attached does nothing.
            ChatBusiness.LocalChatNormalReceived -= LocalChatNormalReceive;
            ChatBusiness.LocalChatNormalReceived += LocalChatNormalReceive;
            ChatBusiness.CloudChatNormalReceived -= CloudChatNormalReceived;
            ChatBusiness.CloudChatNormalReceived += CloudChatNormalReceived;

            //NetworkAvailabilityChanged
            NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged_Callback;


            ChatBusiness.StartAddInConnection();

        }

        /// <summary>
        /// Only the loss of the network is acted on. It forces the cloud status to `Over`, and
        /// getting the network back changes nothing here.
        /// </summary>
        private void NetworkAvailabilityChanged_Callback(object sender, NetworkAvailabilityEventArgs e)
        {
            if (!e.IsAvailable)
            {
                CloudChatStatus = ChatMessageStatus.Over;
            }
        }

        #endregion

        #region 发送
        public RelayCommand<FlowDocument> SendRequestCommand { get; set; }

        /// <summary>
        /// 发送
        /// </summary>
        private async void OnSendRequestCommand(FlowDocument flowDocument)
        {
            // The gates run in order: login, busy status, conversation limit, input text, then the
            // attachment check. Each one returns before any panel state is changed.
            Logs.Log("ChatPanelVM OnSendRequestCommand Begin");
            if (!AccountManager.IsLogin)
            {
                EventAggregator.Instance.Publish("Notify_ShowLogin", true);
                return;
            }

            // Only the idle states `Wait` and `Over` let a send start. Any in-progress status,
            // `RequestWaiting` among them, makes the click do nothing.
            if (ChatStatus != ChatMessageStatus.Wait && ChatStatus != ChatMessageStatus.Over)
            {

                return;
            }
            // `IsExceedMaxConversations` shows its own toast, so this return needs no message.
            if (IsExceedMaxConversations()) return;//Exceeded the limit on the number of messages in the dialog box

            // `TextRange.Text` joins paragraphs with line breaks. For "hi\r\n" the first trim
            // gives "hi\r" and the second gives "hi". For "hi\r\n\r\n" only the last pair is
            // removed, leaving "hi\r\n".
            _transmitInputText = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).Text;
            _transmitInputText = _transmitInputText.TrimEnd('\n').TrimEnd('\r');
            // When `SetChatInputText` returns false, the send ends here with the status still
            // idle.
            if (!SetChatInputText()) return;

            if (!IsAttechedFileMathPEName())
            {
                Logs.Log("ChatPanelVM OnSendRequestCommand pe not match atteched file type");
                return;
            }

            // The last item is dropped only once every check above has let the send through.
            if (AppConfiguration.Instance.IsDialogueEndsToOOBE == false && Conversations != null && Conversations.Count > 0)
            {
                Conversations?.RemoveAt(Conversations.Count - 1);
            }

            // The status is set to RequestWaiting before the first await. A second click during the
            // send then fails the check above.
            ChatStatus = ChatMessageStatus.RequestWaiting;
            // Clears the flag that `OnStopGenerateCommand` sets, so the new answer does not start
            // out marked as manually stopped.
            _isManualStop = false;
            IsScrollToEnd = true;
            Logs.Log("ChatPanelVM OnSendRequestCommand Video start");

            // Any voice recording and audio playback are stopped before the request goes out.
            WaveInHelper.GetInstance().StopRecording();
            WaveOutHelper.GetInstance().StopWaveOut(true);
            Logs.Log("ChatPanelVM OnSendRequestCommand Video end");
            EventAggregator.Instance.Publish<bool>("Notify_ShowHomepageCard", true);
            // Clears `IsLast` and `IsCheckedPreview` on the current item of the active mode, so
            // the item being replaced no longer shows as the latest one.
            SetCurrentChat(false);
            IsShowAnnex = true;

            Logs.Log("ChatPanelVM OnSendRequestCommand IsAttechedFileMathPEName");
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            ResetIsCheckedPreview();

            //Sending local commands
            if (_transmitInputText == StringResources.InputBox_SetDesktopWallpaperTip ||
                IsShowImage || _isPEDevice)
            {
                // This is the device branch. It is taken when the text equals the wallpaper tip,
                // when an image is showing, or when `_isPEDevice` is set. The input text itself is
                // used as the device name.
                InputText = _transmitInputText;
                _pEDeviceName = _transmitInputText;
                await SendDeviceCommand(_pEDeviceName);
               
                Logs.Log("ChatPanelVM OnSendRequestCommand SendDeviceCommand");
                // Clears the device language and the image so that the next send does not take the
                // device branch again because of them.
                _deviceLanguage = string.Empty;
                BitmapImage = null;
                OnCloseInputBoxTemplateCommand();
                Logs.Log("ChatPanelVM OnSendRequestCommand OnCloseInputBoxTemplateCommand");
            }
            else
            {
                // This is the normal chat branch. The ask model is built from the pending name in
                // `_sendPEName`.
                var model = CreateChatRequestData(_sendPEName);
                BitmapImage = null;

                // Only local mode stores the attachment in the knowledge base first. Cloud mode
                // sends whatever link paths the file list already has.
                if (IsUseCloudMark == false)
                {

                    // Only the first selected file is used. It is either added to the knowledge
                    // base or looked up there.
                    if (LocalFileListData?.Count > 0)
                    {
                        var filePath = "";
                        if (LocalFileListData.Count > 0)
                        {
                            filePath = LocalFileListData[0].Path;
                        }
                        // `IsExistDoc` decides which path is taken: a new file is added with
                        // `AddDocToKB`, and a known file has its stored link path looked up.
                        var hasDoc = await ChatBusiness.IsExistDoc(filePath);

                        var knowledgeDocInfo = new KnowledgeBaseItem();
                        if (!hasDoc)
                        {
                            // A null result means the add failed. `TargetPath` and `FilePath` of
                            // the returned item are read below.
                            knowledgeDocInfo = ChatBusiness.AddDocToKB(filePath);

                            // If adding to the knowledge base fails, a toast is shown and the send
                            // stops with the panel idle again.
                            if (knowledgeDocInfo == null)
                            {
                                ChatStatus = ChatMessageStatus.Wait;
                                var toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Error,
                                    Content = StringResources.Tip_UploadFileFailed
                                };

                                EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
                                return;
                            }
                        }
                        else
                        {
                            var docs = ChatBusiness.GetDocInfo(filePath);//Query the actual path of the file
                            // A null or empty lookup is treated like a failed add: the panel goes
                            // back to `Wait`, a toast is shown and nothing is sent.
                            if (docs == null || docs.Count == 0)
                            {
                                ChatStatus = ChatMessageStatus.Wait;
                                var toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Error,
                                    Content = StringResources.Tip_Failed_ObtainFile_Information
                                };

                                EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
                                return;
                            }
                            // For a known document, `TargetPath` is the selected path and
                            // `FilePath` is the link path of the first stored match.
                            knowledgeDocInfo.TargetPath = filePath;
                            knowledgeDocInfo.FilePath = docs.FirstOrDefault().DocumentLinkPath;
                        }

                        // Writes the knowledge-base link path onto the first `AskFiles` entry of
                        // the model shown in the conversation.
                        model.AskFiles.FirstOrDefault().LinkPath = knowledgeDocInfo?.FilePath;
                        var fileModel = new FileModel
                        {
                            FileName = filePath,
                            Path = knowledgeDocInfo.TargetPath,
                            LinkPath = knowledgeDocInfo?.FilePath,
                        };
                        fileModel.FileType = GetFileExtension(filePath);
                        // Replaces the list with one entry that carries the link path. The
                        // `ChatReq` built below reads its `FileList` from this entry.
                        LocalFileListData?.Clear();
                        LocalFileListData.Add(fileModel);
                    }
                }
                // Each send gets a new GUID as `Lid`. `FileList` holds the link paths of the local
                // file list, or null when that list is null.
                var data = new ChatReq
                {
                    Msg = _transmitInputText,
                    Lid = Guid.NewGuid().ToString(),
                    FileList = LocalFileListData?.Select(p => p.LinkPath)?.ToArray(),
                    Intention = _type,
                    IsUseCloud = IsUseCloudMark
                };

                // The model shown on the page gets the same intention and cloud flag as the
                // request. `PageConversationsAdd` reads `IsUseCloud` to pick the list it goes
                // into.
                model.Intention = _type;
                model.IsUseCloud=IsUseCloudMark;
                PageConversationsAdd(model);
                VMLocator.Instance.OnClearTextFunction(false);
                // Passes false as the second argument, where the add-in path passes true.
                await SendRequestAsync(data, false);
            }

            // The reset below runs after either branch, but only when none of the earlier returns
            // has been hit.
            _isNewChat = true;
            _isPEDevice = false;
            _isPEMeeting = false;
            InputText = string.Empty;
            _sendPEName = string.Empty;
            IsTemplateOperate = false;
            // While the template button is showing in the input box, `_type` and `TemplateName`
            // are kept, so the next send carries the same intention.
            if (!IsShowTemplateBtnToInputBox)
            {
                _type = string.Empty;
                TemplateName = string.Empty;
            }

            TempLocalInputText = string.Empty;
            // Empties the list that the local branch filled, so the attachment is not sent again
            // with the next message.
            LocalFileListData.Clear();
            LudpNativeControl.TrackEvent("Chat", "Send_Local");
            Logs.Log("ChatPanelVM OnSendRequestCommand End");
        }

        public RelayCommand PerformanceModeCommand { get; set; }
        /// <summary>
        /// When `StateManager.IsNeedSetExtremeMode` is false, only a warning toast is shown.
        /// Otherwise the system performance mode is set.
        /// </summary>
        private void OnPerformanceModeCommand()
        {
            Logs.Log("ChatPanelVM OnPerformanceModeCommand");
            if (!StateManager.IsNeedSetExtremeMode)
            {
                var toastModel = new ToastModel
                {
                    ToastType = ToastType.Warm,
                    Content = StringResources.Tip_SettingPerformanceMode1
                };

                EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
                return;
            }
            SetSysPerformance(true);
        }
        /// <summary>
        /// Clear the check status of the preview when switching between Local and Cloud dialog boxes
        /// </summary>
        public void ResetIsCheckedPreview()
        {
            // Both lists are cleared, whichever mode is active.
            foreach (ChatBaseModel item in Conversations)
            {
                item.IsCheckedPreview = false;
            }
            foreach (ChatBaseModel item in CloudConversations)
            {
                item.IsCheckedPreview = false;
            }
        }


        /// <summary>
        /// Builds the cloud chat history as alternating user and assistant messages, going back
        /// from the newest. At most 2 × turns entries are kept. Null is returned when turns stays
        /// at or below zero after the settings lookup, when there are no cloud conversations, or
        /// when an exception occurs.
        /// </summary>
        private async Task<List<historyMessageReq>> SetHistoryMessage()
        {
            try
            {
                Logs.Log("ChatPanelVM SetHistoryMessage Begin");
                var settingBusiness = new SettingsBusiness();
                var history = new List<historyMessageReq>();
                var turns = StateManager.TurnsProperty;
                // A turn count of zero or less in `StateManager` is taken as unset, and the count
                // is then read from the settings.
                if (turns <= 0)
                {
                    turns = await settingBusiness.GetChatTurns();
                }
                if (turns <= 0)
                {
                    return null;
                }

                var name = string.Empty;
                var count = 0;

                if (CloudConversations == null || CloudConversations.Count == 0)
                {
                    return null;
                }

                // The loop walks from the newest item down. It ends through the break, either when
                // `i` drops below zero or when 2 × turns entries have been taken.
                for (var i = CloudConversations.Count - 1; i < CloudConversations.Count; i--)
                {
                    if (i < 0 || count >= turns * 2) break;
                    // Only `ChatAskNormalModel` counts as a user message; every other item type is
                    // an assistant message.
                    name = CloudConversations[i] is ChatAskNormalModel ? "user" : "assistant";
                    // User items at the end of the list are skipped, so the newest entry kept is
                    // an assistant message. A role equal to the earliest entry so far is skipped
                    // too, which keeps the roles alternating. With turns = 1 and the list [user A,
                    // assistant B, user C], C is skipped, then B and A are added, giving [A, B].
                    if (history.Count == 0 && name == "user") continue;
                    if (history.Count > 0 && history.First().Role == name) continue;
                    if (String.IsNullOrEmpty(CloudConversations[i].ChatText)) continue;
                    count++;
                    history.Insert(0, new historyMessageReq { Role = name, Content = CloudConversations[i].ChatText });
                }

                Logs.Log($"history : {history.SerializeByJsonNet()}");
                Logs.Log("ChatPanelVM SetHistoryMessage end");

                return history;
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatPanelVM SetHistoryMessage error:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Exceeding the limit on the number of messages in the dialog box
        /// </summary>
        /// <returns></returns>
        public bool IsExceedMaxConversations()
        {
            // Counts only the list of the active mode. When the count is at
            // `MaxConversationsNumber` or above, a toast with a five-step countdown is shown and
            // true blocks the send.
            if ((IsUseCloudMark ? CloudConversations.Count : Conversations.Count) >= MaxConversationsNumber)
            {
                var toastModel = new ToastModel
                {
                    ToastType = ToastType.Info,
                    Content = StringResources.ExceedMaxConversationsNumber,
                    DownCount = 5,
                    ShowToHome = true
                };
                EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
                return true;
            }

            Logs.Log("ChatPanelVM OnSendRequestCommand IsExceedMaxConversations");
            return false;
        }
        /// <summary>
        /// Record whether the user stopped generating manually
        /// </summary>
        /// <param name="isStop"></param>
        private void SetIsManualStop(bool isStop)
        {
            // Only the flag of the active mode is set: `_isCloudManualStop` for cloud and
            // `_isManualStop` for local.
            if (IsUseCloudMark)
            {
                _isCloudManualStop = isStop;
                return;
            }
            _isManualStop = isStop;
        }

        /// <summary>
        /// Set the voice status of a local answer when the main voice switch is on
        /// </summary>
        /// <param name="model"></param>
        private void SetLocalVoiceStatusModel(ChatBaseModel model)
        {
            // Types are compared for exact equality, so a class derived from one of these six
            // answer types does not match. A matching answer gets `SubSwitch` on and `PlaySwitch`
            // off.
            if (MainSwitch)
            {
                if (typeof(ChatAnswerNormalModel).Equals(model.GetType()) ||
                    typeof(ChatAnswerEmailSummaryModel).Equals(model.GetType()) ||
                    typeof(ChatAnswerMeetingInvitationModel).Equals(model.GetType()) ||
                    typeof(ChatAnswerDocumentSummaryModel).Equals(model.GetType()) ||
                    typeof(ChatAnswerPPTIndexModel).Equals(model.GetType()) ||
                    typeof(ChatAnswerDocumentPolishingModel).Equals(model.GetType()))
                {
                    model.SubSwitch = true;
                    model.PlaySwitch = false;
                }
            }

        }
        public void PageConversationsAdd(ChatBaseModel model)
        {
            // In cloud mode the voice flags depend on the runtime type of `_cloudCurrentChat`, not
            // on the type of the added model, and only `ChatAnswerNormalModel` counts.
            if (model.IsUseCloud)
            {
                if (MainSwitch)
                {
                    if (typeof(ChatAnswerNormalModel).Equals(_cloudCurrentChat.GetType()))
                    {
                        model.SubSwitch = true;
                        model.PlaySwitch = false;
                    }
                }

                CloudConversations.Add(model);
            }
            else
            {
                SetLocalVoiceStatusModel(model);
                Conversations.Add(model);
            }

        }

        /// <summary>
        /// Reads the `_isUseCloudMark` field directly and sets both flags of the current item of
        /// that mode to the same value.
        /// </summary>
        public void SetCurrentChat(bool param)
        {
            if (_isUseCloudMark)
            {
                _cloudCurrentChat.IsLast = param;
                _cloudCurrentChat.IsCheckedPreview = param;
                return;
            }
            _currentChat.IsLast = param;
            _currentChat.IsCheckedPreview = param;
        }

        /// <summary>
        /// Send entry for the add-in. `Item1` is the request and `Item2` is the text shown as the
        /// question. It checks login but not `ChatStatus`, and it passes true to
        /// `SendRequestAsync`.
        /// </summary>
        public async void OnSendRequestAddin(Tuple<ChatReq, string> tuple)
        {
            if (!AccountManager.IsLogin)
            {
                EventAggregator.Instance.Publish("Notify_ShowLogin", true);
                return;
            }
            if (tuple != null)
            {
                Logs.Log("OnSendRequestAddin start");
                PageConversationsAdd(new ChatAskNormalModel { ChatText = tuple.Item2 });
                if (tuple.Item1.FileList != null)
                {
                    // A non-null file list from the add-in replaces `_inviteList`. A null list
                    // leaves the previous value in place.
                    _inviteList = tuple.Item1.FileList;
                }
                IsScrollToEnd = true;
                await SendRequestAsync(tuple.Item1, true);
                EventAggregator.Instance.Publish<bool>("Notify_ShowHomepageCard", true);
                Logs.Log("OnSendRequestAddin end");
                EventAggregator.Instance.Publish<string>("Notify_WindowTopmost", "");
            }
        }

        #endregion

        #region Select my cloud problem into the input box
        public RelayCommand<ChatBaseModel> CopyProblemToCloudCommand { get; set; }
        /// <summary>
        /// Resends a local question to the cloud. The item just before the selected answer in
        /// `Conversations` is taken as the question. That model is marked as cloud and added to
        /// `CloudConversations`, and the request is sent with `IsRegenerate` set. If the answer is
        /// first in the list or not found, the index becomes negative, the indexer throws, and the
        /// error is only logged.
        /// </summary>
        public async void OnCopyProblemToCloudCommand(ChatBaseModel problem)
        {
            try
            {
                Logs.Log($"ChatPanelVM OnCopyProblemToCloudCommand problem:{problem.SerializeByJsonNet()}");
                // Switching to cloud mode first means `PageConversationsAdd` and the request below
                // both follow the cloud path.
                IsUseCloudMark = true;
                var index = Conversations.IndexOf(problem);
                var model = Conversations[index - 1];
                model.IsUseCloud = true;
                PageConversationsAdd(model);
                var data = new ChatReq
                {
                    Msg = model.ChatText,
                    Lid = Guid.NewGuid().ToString(),
                    FileList = model.Files?.Select(p => p.LinkPath)?.ToArray(),
                    Intention = model.Intention,
                    IsRegenerate = true,
                    IsUseCloud = IsUseCloudMark
                };
                EventAggregator.Instance.Publish<bool>("Notify_ShowHomepageCard", false);
                await SendRequestAsync(data, false);
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatPanelVM OnCopyProblemToCloudCommand problem:{ex.Message}");
            }
        }
        #endregion

        #region Select any file for analysis
        public RelayCommand SelectAnnexCommand { get; set; }

        /// <summary>
        /// Call the explore box , Filter filter types, exclude pictures
        /// </summary>
        private void OnSelectAnnexCommand()
        {
            Logs.Log("ChatPanelVM OnSelectAnnexCommand LoadFile Begin");

            if (!IsUseCloudMark && !OfficeCheckManager.Instance.IsAnyOfficeInstalled())
            {
                var toastModel = new ToastModel
                {
                    ToastType = ToastType.Info,
                    Content = StringResources.KnowBaseNoneInstalled
                };

                EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
                return;
            }

            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Multiselect = false;
            // The filter offers only PDF, Word, text, PowerPoint and msg files, so images and
            // spreadsheets cannot be picked here.
            ofd.Filter = "ALL Files|*.pdf;*.docx;*.doc;*.txt;*.ppt;*.pptx;*.msg;";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (IsUseCloudMark)
                {
                    CloudSelectAnnexFile(ofd);
                    return;
                }
                LocalSelectAnnexFile(ofd);
            }
        }

        /// <summary>
        /// Get file suffix type
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private ChatSelectFileIconType GetFileExtension(string FileName)
        {
            ChatSelectFileIconType type = ChatSelectFileIconType.PDF;
            string str = System.IO.Path.GetExtension(FileName);
            if (str == ".pdf")
            {
                type = ChatSelectFileIconType.PDF;
            }
            else if (str == ".doc" || str == ".docx")
            {
                type = ChatSelectFileIconType.DOC;
            }
            else if (str == ".xls" || str == ".xlsx")
            {
                type = ChatSelectFileIconType.XLS;
            }
            else if (str == ".ppt" || str == ".pptx")
            {
                type = ChatSelectFileIconType.PPT;
            }
            else if (str == ".txt")
            {
                type = ChatSelectFileIconType.TXT;
            }
            else if (str == ".msg")
            {
                type = ChatSelectFileIconType.MSG;
            }
            else if (str == ".png" || str == ".jpg")
            {
                type = ChatSelectFileIconType.Image;
            }
            else
            {
                type = ChatSelectFileIconType.PDF;
            } return type;

        }

        #endregion

        #region Stop chatting
        public RelayCommand StopGenerateCommand { get; set; }
        /// <summary>
        /// Stops a local answer only. It returns at once if the current answer has already ended.
        /// The stop request carries the `SentenceId` of the current answer as `Lid`.
        /// </summary>
        private async void OnStopGenerateCommand()
        {
            Logs.Log($"ChatPanelVM OnStopGenerateCommand");
            if (_currentChat.IsEnd) return;

            // Marks the stop as manual and cancels any regenerate state before awaiting the stop
            // call.
            _isManualStop = true;
            _isRegenerate = false;

            var result = await ChatBusiness.StopLocalRespondingAsync(new StopChatReq
            {
                Lid = _currentChat.SentenceId,
            }.SerializeByJsonNet());
            Logs.Log($"ChatPanelVM OnStopGenerateCommand Stop status: {result}");

            // The answer is marked as ended and the status set to `Over` whatever the stop call
            // returned, so the panel is idle again either way.
            _currentChat.IsEnd = true;
            ChatStatus = ChatMessageStatus.Over;
            // When the current item's runtime type is exactly `ChatBaseModel` rather than a
            // derived answer type, the last item of `Conversations` is removed.
            if (typeof(ChatBaseModel).Equals(_currentChat.GetType()))
            {
                var index = Conversations.Count - 1;
                Logs.Log($"ChatPanelVM OnStopGenerateCommand Delete index: {index}");
                if (index >= 0) Conversations.RemoveAt(index);
            }
            LudpNativeControl.TrackEvent("Chat", "Conversation_Local_Stop");
        }
        #endregion



        #region Drag and drop uploads the file
        public RelayCommand<object> DropAddDocCommand { get; set; }
        /// <summary>
        /// Attaches a dropped knowledge-base document or file. Only one file is allowed at a time,
        /// so a drop while the active list already holds a file just shows a toast.
        /// </summary>
        private void OnDropAddDocCommand(object model)
        {
            Logs.Log("ChatPanelVM OnDropAddDocCommand Start");

            ObservableCollection<FileModel> fileModels = new ObservableCollection<FileModel>();
            if (IsUseCloudMark)
            {
                fileModels = CloudFileListData;
            }
            else
            {
                fileModels = LocalFileListData;
            }
            if (fileModels != null && fileModels?.Count > 0)
            {
                var toastModel = new ToastModel
                {
                    ToastType = ToastType.Info,
                    Content = StringResources.Select_Up_To_Document
                };
                EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
                return;
            }

            var fileModel = new FileModel();
            fileModel.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Dropping a knowledge-base document switches the panel to local mode, so such a
            // document always ends up in the local input box. Any object that is neither type
            // leaves the new `FileModel` with only `ModifyTime` set, and it still goes to the
            // input box.
            if (model is KnowledgeModel)
            {
                if (IsUseCloudMark)
                {
                    IsUseCloudMark = false;
                }
                var knowledgeModel = model as KnowledgeModel;
                fileModel.Path = knowledgeModel.DocumentPath;
                fileModel.LinkPath = knowledgeModel.DocumentLinkPath;
                fileModel.FileType = GetFileExtension(knowledgeModel.DocumentPath);
                fileModel.FileName = knowledgeModel.DocumentName;
            }
            else if (model is FileModel)
            {
                var file = model as FileModel;
                fileModel.Path = file.Path;
                fileModel.LinkPath = file.LinkPath;
                fileModel.FileType = GetFileExtension(file.Path);
                fileModel.FileName = file.FileName;
            }

            // Sending is enabled and the max-length warning is hidden before the file is added.
            IsEnableSend = true;
            IsShowMaxLength = false;

            // Skip a file with the same name
            if (fileModels?.FirstOrDefault(i => string.Equals(i.FileName, fileModel.FileName, StringComparison.OrdinalIgnoreCase)) != null)
                return;

            if (IsUseCloudMark)
            {
                SetCloudFileToInputBox(fileModel, true);
            }
            else
            {
                SetLocalFileToInputBox(fileModel, true);
            }

            Logs.Log("ChatPanelVM OnDropAddDocCommand End");
        }

        #endregion

        #region Remove the image sent from the input box


        public RelayCommand CloseInputBoxImageCommand { get; set; }
        /// <summary>
        /// Only hides the image. This also stops `IsShowImage` from sending the next message down
        /// the device branch of `OnSendRequestCommand`.
        /// </summary>
        void OnCloseInputBoxImageCommand()
        {
            IsShowImage = false;
        }

        #endregion

        #region New dialog box

        public RelayCommand CreatNewChatCommand { get; set; }
        /// <summary>
        /// Starting a new chat is passed to `Notify_CreatNewChat`, then a tracking event is
        /// recorded.
        /// </summary>
        public void OnCreatNewChatCommand()
        {
            Logs.Log("ChatPanelVM OnCreatNewChatCommand Start");
            Notify_CreatNewChat();
            LudpNativeControl.TrackEvent("Chat", "Conversation_Local_CreateNew");
            Logs.Log("ChatPanelVM OnCreatNewChatCommand End");
        }

        #endregion

        #region Regenerate
        public RelayCommand RegenerateCommand { get; set; }

        #endregion
    }
}
