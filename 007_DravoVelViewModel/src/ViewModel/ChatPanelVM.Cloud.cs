/*
 * Cloud half of the chat panel's view model: bindable state for the cloud conversation, its
 * selected files, status and templates, plus the cloud send command. OnCloudSendRequestCommand
 * reads the text from the FlowDocument and checks login, status and the conversation limit. It
 * then stops voice input and playback, resets the UI, builds a ChatReq carrying either the
 * selected files or recent history, awaits SendRequestAsync and clears the inputs. The template
 * section builds the cloud list and five local lists through the Assistant factory. Choosing an
 * assistant fills the input box and sets _type, which the next send carries as its intention.
 */
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.LocalPlayer;
using DravoVel.Assist.Ludp;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Documents;

namespace DravoVel.ViewModel.ViewModel
{
    /// <summary>
    /// 云端对话：属性、发送命令与模板
    /// </summary>
    public partial class ChatPanelVM : VMBase
    {
        #region 云端属性
        /// <summary>
        /// 云端聊天集合
        /// </summary>
        public ObservableCollection<ChatBaseModel> CloudConversations
        {
            get { return _cloudConversations; }
            set { SetProperty(ref _cloudConversations, value); }
        }
        /// <summary>
        /// 云端已选择文档
        /// </summary>
        public ObservableCollection<FileModel> CloudFileListData
        {
            get { return _cloudFileListData; }
            set { SetProperty(ref _cloudFileListData, value); }
        }
        /// <summary>
        /// 云端聊天状态
        /// </summary>
        public ChatMessageStatus CloudChatStatus
        {
            get { return _cloudChatStatus; }
            set { SetProperty(ref _cloudChatStatus, value); }
        }
        /// <summary>
        /// 云端模板列表
        /// </summary>
        public List<AssistantClassModel> CloudTemplateDataList
        {
            get { return _cloudTemplateDataList; }
            set { SetProperty(ref _cloudTemplateDataList, value); }
        }
        /// <summary>
        /// 当前云端模板名
        /// </summary>
        public string CloudTemplateName
        {
            get { return _cloudTemplateName; }
            set { SetProperty(ref _cloudTemplateName, value); }
        }
        public bool IsShowCloudTemplate
        {
            get { return _isShowCloudTemplate; }
            set { SetProperty(ref _isShowCloudTemplate, value); }
        }
        public bool IsShowCloudFileList
        {
            get { return _isShowCloudFileList; }
            set { SetProperty(ref _isShowCloudFileList, value); }
        }
        /// <summary>
        /// 云端底部回到最新按钮
        /// </summary>
        public bool IsCloudShowButtomPlacement
        {
            get { return _isCloudShowButtomPlacement; }
            set { SetProperty(ref _isCloudShowButtomPlacement, value); }
        }

        /// <summary>
        /// 本次发送走云端
        /// </summary>
        private bool RouteCloud => IsUseCloudMark;
        #endregion

        #region 云端发送
        /// <summary>
        /// Null until InitializeCloudChatCommand runs, so that call has to come before the view
        /// uses the command.
        /// </summary>
        public RelayCommand<FlowDocument> CloudSendRequestCommand { get; set; }

        private void InitializeCloudChatCommand()
        {
            CloudSendRequestCommand = new RelayCommand<FlowDocument>(OnCloudSendRequestCommand);
        }

        /// <summary>
        /// 云端发送：带所选文档或最近的对话轮次
        /// </summary>
        private async void OnCloudSendRequestCommand(FlowDocument flowDocument)
        {
            Logs.Log("ChatPanelVM OnCloudSendRequestCommand Begin");
            // When the user is not signed in, this asks for the login prompt and sends nothing.
            if (!AccountManager.IsLogin)
            {
                EventAggregator.Instance.Publish("Notify_ShowLogin", true);
                return;
            }
            // Sends only when no cloud request is in progress (status Wait or Over); a click
            // during a request or answer does nothing.
            if (CloudChatStatus != ChatMessageStatus.Wait && CloudChatStatus != ChatMessageStatus.Over)
            {
                return;
            }
            // Nothing is sent once IsExceedMaxConversations reports that the limit is reached.
            if (IsExceedMaxConversations()) return;

            // Takes the document's plain text and trims trailing line breaks, first '\n' and then
            // '\r'. "hi\r\n" becomes "hi", but "hi\r\n\r\n" becomes only "hi\r\n", because each
            // trim runs once in that order.
            _transmitInputText = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).Text.TrimEnd('\n').TrimEnd('\r');
            // A false result from SetChatInputText ends the send before any status or UI changes.
            if (!SetChatInputText()) return;

            // Leaving Wait/Over here makes the guard above reject further sends until the status
            // is set back.
            CloudChatStatus = ChatMessageStatus.RequestWaiting;
            // Clears any manual stop left over from the previous answer.
            _isCloudManualStop = false;
            IsScrollToEnd = true;
            // Stops recording and playback so that voice input or a spoken answer does not run
            // alongside the new request.
            WaveInHelper.GetInstance().StopRecording();
            WaveOutHelper.GetInstance().StopWaveOut(true);
            EventAggregator.Instance.Publish<bool>("Notify_ShowHomepageCard", true);
            SetCurrentChat(false);
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            ResetIsCheckedPreview();

            // model is the entry added to the conversation via PageConversationsAdd, and data is
            // what SendRequestAsync sends; both carry _type as the intention and the cloud flag.
            var model = CreateChatRequestData(_sendPEName);
            model.Intention = _type;
            model.IsUseCloud = true;
            // Each send gets a fresh Guid as Lid; FileList holds the paths of the selected cloud
            // documents.
            var data = new ChatReq
            {
                Msg = _transmitInputText,
                Lid = Guid.NewGuid().ToString(),
                FileList = CloudFileListData.Select(p => p.Path).ToArray(),
                Intention = _type,
                IsUseCloud = true
            };
            // History goes along only when no document is selected; a request with files carries
            // no earlier turns.
            if (data.FileList.Length == 0)
            {
                data.HistoryMessageList = await SetHistoryMessage();
            }
            // The entry is shown before the send is awaited, so it appears while the request runs.
            PageConversationsAdd(model);
            VMLocator.Instance.OnClearTextFunction(false);
            // The cleanup below waits until SendRequestAsync completes.
            await SendRequestAsync(data, false);

            // Resets the input, the pending assistant name and the file selection for the next
            // message. CloudFileListData is cleared in place, not replaced, so anything bound to
            // it keeps the same collection.
            _isNewChat = true;
            InputText = string.Empty;
            _sendPEName = string.Empty;
            TempCloudInputText = string.Empty;
            CloudFileListData.Clear();
            LudpNativeControl.TrackEvent("Chat", "Send_Cloud");
            Logs.Log("ChatPanelVM OnCloudSendRequestCommand End");
        }

        /// <summary>
        /// 发送后收起输入框上方的文件列表
        /// </summary>
        private void RefreshFileList()
        {
            // Hides both file lists, whichever side was used.
            IsShowLocalFileList = false;
            IsShowCloudFileList = false;
        }

        /// <summary>
        /// 切换了本地/云端后，另一侧最后的回答不再是当前回答
        /// </summary>
        private void InValidHistoryWhenCloudChanged(bool isCloud, int count)
        {
            // isCloud true means the cloud side is current, so the local Conversations list is the
            // other side. Reverse().Take(count) clears IsLast on the last count entries: count 2
            // on five entries touches the fourth and fifth, and count 0 touches none.
            var other = isCloud ? Conversations : CloudConversations;
            foreach (var chat in other.Reverse().Take(count))
            {
                chat.IsLast = false;
            }
        }

        /// <summary>
        /// 取消选中的图片
        /// </summary>
        private void CancelSelectImage()
        {
            // Clears selection on every thumbnail of every image answer in the cloud list; answers
            // whose ThumbImages is null are skipped.
            foreach (var image in CloudConversations.OfType<ChatAnswerImageModel>())
            {
                foreach (var item in image.ThumbImages ?? new ObservableCollection<ImageInfo>())
                {
                    item.IsSelect = false;
                }
            }
            // Thumb is cleared as well, so no selected image is left.
            Thumb = null;
        }
        /// <summary>
        /// 把正在使用的文档移出对话
        /// </summary>
        private void RemoveConversationFusion(bool isClearInputFiles)
        {
            // Replaces the collection with a new empty one instead of clearing it, so any holder
            // of the old collection keeps its items.
            _askFileListData = new ObservableCollection<FileModel>();
            // The input box's local files are emptied only when the caller asks for it.
            if (isClearInputFiles)
            {
                LocalFileListData.Clear();
                IsShowLocalFileList = false;
            }
        }
        #endregion

        #region 模板
        /// <summary>
        /// Builds one template entry. The input text is the name in corner brackets, so "Summary"
        /// gives "「Summary」". Intention is the enum member's name, or null when none is given.
        /// </summary>
        private static AssistantClassModel Assistant(string name, string describe = null, ChatIntention? intention = null)
        {
            return new AssistantClassModel
            {
                AssistantName = name,
                AssistantDescribe = describe,
                AskAboutLangue = $"「{name}」",
                Intention = intention?.ToString()
            };
        }

        /// <summary>
        /// 云端模板
        /// </summary>
        private void SetCloudTemplateDataList()
        {
            // Rebuilt on every call, unlike the local lists; none of these entries carries an
            // intention.
            CloudTemplateDataList = new List<AssistantClassModel>
            {
                Assistant(StringResources.ChatTemplate_DocumentSummary, StringResources.ChatTemplate_DocumentSummary_Describe),
                Assistant(StringResources.ChatTemplate_DocumentPolishing, StringResources.ChatTemplate_DocumentPolishing_Describe),
                Assistant(StringResources.ChatTemplate_CommercialTranslation, StringResources.ChatTemplate_CommercialTranslation_Describe),
                Assistant(StringResources.ChatTemplate_DocumentContinuation),
            };
        }

        /// <summary>
        /// 本地模板（常用、工作、会议、设备、服务）
        /// </summary>
        public void SetLocalTemplateDataList()
        {
            Logs.Log("ChatPanelVM SetLocalTemplateDataList");
            // The local lists are built only once: if the popular list already has entries,
            // nothing is rebuilt and the texts stay as first read.
            if (PopularTemplateDataList?.Count > 0)
            {
                return;
            }
            // The document summary entry also appears in the work list with the same intention, so
            // a lookup by name gets the same result from either list.
            PopularTemplateDataList = new List<AssistantClassModel>
            {
                Assistant(StringResources.ChatTemplate_Painter_Master, StringResources.ChatTemplate_Painter_Master__Describe),
                Assistant(StringResources.ChatTemplate_DocumentSummary, StringResources.ChatTemplate_DocumentSummary_Describe, ChatIntention.FileSummary),
                Assistant(StringResources.ChatTemplate_DualFusionScreen, StringResources.ChatTemplate_DualFusionScreen_Describe, ChatIntention.DualFusion),
            };
            WorkTemplateDataList = new List<AssistantClassModel>
            {
                Assistant(StringResources.ChatTemplate_DocumentSummary, StringResources.ChatTemplate_DocumentSummary_Describe, ChatIntention.FileSummary),
                Assistant(StringResources.ChatTemplate_DocumentPolishing, StringResources.ChatTemplate_DocumentPolishing_Describe, ChatIntention.AiPolish),
                Assistant(StringResources.ChatTemplate_CommercialTranslation, StringResources.ChatTemplate_CommercialTranslation_Describe, ChatIntention.AiTranslate),
                Assistant(StringResources.ChatTemplate_MailDigest, StringResources.ChatTemplate_MailDigest_Describe, ChatIntention.EmailSummary),
            };
            MeetingTemplateDataList = new List<AssistantClassModel>
            {
                Assistant(StringResources.ChatTemplate_ConferenceSummary, StringResources.ChatTemplate_ConferenceSummary_Describe),
                Assistant(StringResources.ChatTemplate_ConferenceTranslation, StringResources.ChatTemplate_ConferenceTranslation_Describe),
                Assistant(StringResources.ChatTemplate_DualFusionScreen, StringResources.ChatTemplate_DualFusionScreen_Describe, ChatIntention.DualFusion),
                Assistant(StringResources.ChatTemplate_TemporaryDeparture, StringResources.ChatTemplate_TemporaryDeparture_Describe, ChatIntention.TemporaryAvatar),
            };
            DeviceTemplateDataList = new List<AssistantClassModel>
            {
                Assistant(StringResources.ChatTemplate_Ultimate_Performance, StringResources.ChatTemplate_Ultimate_Performance_Describe),
                Assistant(StringResources.ChatTemplate_Ultimate_Performance_BatteryEnergy, StringResources.ChatTemplate_Ultimate_Performance_BatteryEnergy_Des),
                Assistant(StringResources.ChatTemplate_Ultimate_Performance_BatteryFastCharging, StringResources.ChatTemplate_Ultimate_Performance_BatteryFastCharging_Des),
                Assistant(StringResources.ChatTemplate_Open_Machine, StringResources.ChatTemplate_Open_Machine_Des),
                Assistant(StringResources.ChatTemplate_SoftEyeProtection, StringResources.ChatTemplate_SoftEyeProtection_Des),
            };
            ServiceTemplateDataList = new List<AssistantClassModel>
            {
                Assistant(StringResources.ChatTemplate_Service_BaiyingService, StringResources.ChatTemplate_Service_BaiyingService_Describe),
                Assistant(StringResources.ChatTemplate_Service_DiskUpgrade, StringResources.ChatTemplate_Service_DiskUpgrade_Describe),
                Assistant(StringResources.ChatTemplate_Service_Online, StringResources.ChatTemplate_Service_Online_Describe),
            };
        }

        /// <summary>
        /// 选中本地助理：模板按钮放进输入框
        /// </summary>
        public void SetSelectAssistantToInputBox(string name)
        {
            Logs.Log("ChatPanelVM SetSelectAssistantToInputBox Start");
            // SetLocalTemplateDataList must have run first, because Concat throws on a null list.
            // Only the popular, work and meeting lists are searched, and the first match wins.
            // Device and service names find nothing, so the fallbacks apply: empty _type, the
            // default placeholder and empty input text.
            var assistant = PopularTemplateDataList.Concat(WorkTemplateDataList).Concat(MeetingTemplateDataList)
                .FirstOrDefault(item => item.AssistantName == name);
            // Clears any pending device command and its name, so the next send is a normal
            // template request.
            _sendPEName = string.Empty;
            _isPEDevice = false;
            TemplateName = name;
            // _type becomes the intention string, for example "FileSummary" for document summary;
            // the next send copies it into the request.
            _type = assistant?.Intention ?? string.Empty;
            IsShowTemplateBtnToInputBox = true;
            IsTemplateOperate = true;
            IsShowAnnex = true;
            IsShowImage = false;
            IsEnableSend = true;
            // The placeholder shows the template's description, and the input starts with the
            // bracketed name.
            InputTextTip = assistant?.AssistantDescribe ?? StringResources.Text_PlaceHolder;
            InputText = assistant?.AskAboutLangue ?? string.Empty;
            Logs.Log("ChatPanelVM SetSelectAssistantToInputBox End");
        }

        /// <summary>
        /// 选中设备或会议助理：文案放进输入框，设备助理按设备指令发送
        /// </summary>
        public void SetDeviceAndMeetingInputBox(string text)
        {
            Logs.Log("ChatPanelVM SetDeviceAndMeetingInputBox Start");
            // MeetingTemplateDataList and DeviceTemplateDataList must already exist. A meeting
            // match sets _isPEMeeting and the intention, while a device match only sets
            // _isPEDevice. Text found in neither list clears both flags and _type but still goes
            // into the input box.
            var meeting = MeetingTemplateDataList.FirstOrDefault(item => item.AssistantName == text);
            _isPEDevice = DeviceTemplateDataList.Any(item => item.AssistantName == text);
            _isPEMeeting = meeting != null;
            _type = meeting?.Intention ?? string.Empty;
            // Hides the template button, so the text goes in as plain input rather than as the
            // template set by SetSelectAssistantToInputBox.
            TemplateName = string.Empty;
            IsShowTemplateBtnToInputBox = false;
            IsEnableSend = true;
            InputText = text;
            VMLocator.Instance.OnSetInputTextFunction(true);
            Logs.Log("ChatPanelVM SetDeviceAndMeetingInputBox End");
        }
        #endregion
    }
}
