/*
 * Keeps the chat panel's UI state in step with user actions and with notifications published on
 * EventAggregator. The state involved is the answer preview toggle, the attached local and cloud
 * file lists, the numbering of regenerated answer groups, and the template selection.
 * IsUseCloudMark decides which of the two parallel sets is touched: LocalFileListData or
 * CloudFileListData, Conversations or CloudConversations, and the two temp input texts. _type
 * holds the chat intention string, and it gates whether sending needs a file and whether the
 * max-length indicator shows. Starting a new chat resets local state right away, then publishes
 * Notify_CreateConverFunction from a thread-pool task; that handler creates and switches the
 * history session on the dispatcher.
 */
using DravoVel.Assist.FeatureConfig;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.LocalFile;
using DravoVel.Assist.LocalPlayer;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class ChatPanelVM : VMBase
    {
        #region property

        #region Do Checked Preview

        /// <summary>
        /// 选中回答并预览
        /// </summary>
        public void CheckedPreview()
        {
            // Closing the input-box template comes first in every call, even when there is no
            // answer to preview. It hides the side panel, re-enables sending and resets the
            // placeholder tip.
            OnCloseInputBoxTemplateCommand();

            // Without an answer detail model there is nothing to toggle, but the template has
            // already been closed above.
            if (AnswerDetailModel == null)
            {
                return;
            }

            // This toggles the preview state: a second call undoes the first.
            if (AnswerDetailModel.IsCheckedPreview == true)
            {
                // Both branches keep IsCheckedPreview and FreeChatBackGround paired: unchecked
                // goes with white, checked goes with the opaque ARGB colour (255, 240, 250, 255).
                AnswerDetailModel.IsCheckedPreview = false;

                AnswerDetailModel.FreeChatBackGround = Colors.White; //缺省颜色
            }
            else
            {
                AnswerDetailModel.IsCheckedPreview = true;

                AnswerDetailModel.FreeChatBackGround = Color.FromArgb(255, 240, 250, 255); //超链接背景色协议配置
            }

            // Records the side panel mode in the log whenever it is anything other than Hide.
            if (StateManager.CurrentSideExtend != SideExtendMode.Hide)
            {
                Logs.Log("ChatPanelVM CheckedPreview CurrentSideExtend: " + StateManager.CurrentSideExtend.ToString());
                return;
            }
        }

        #endregion Do Checked Preview

        #region Local file

        /// <summary>
        /// 关闭选中文档列表
        /// </summary>
        /// <param name="fileName"></param>
        public void CloseLocalFileCommand(string fileName)
        {
            Logs.Log("ChatPanelVM CloseLocalFileCommand Start");
            // The local list is hidden on every call, even when other files stay in the
            // collection.
            IsShowLocalFileList = false;
            // Checked before removal: the cloud template is hidden only when the list holds
            // exactly one entry. A null list gives null == 1, which is false, so nothing is
            // hidden.
            if (LocalFileListData?.Count == 1)
            {
                IsShowCloudTemplate = false;
            }

            // Names match ignoring case, and only the first match is removed, so two entries with
            // the same name need two calls. An unknown name leaves the list unchanged.
            FileModel file = LocalFileListData?.FirstOrDefault(i => string.Equals(i.FileName, fileName, StringComparison.OrdinalIgnoreCase));
            if (file != null)
            {
                LocalFileListData.Remove(file);
            }

            // These intentions and the email-summary tip need an attached file, so an empty list
            // turns sending off. This method never turns it back on.
            if (this.InputTextTip == StringResources.TextInputTip_Email_Summary || this._type == ChatIntention.BullFromFile.ToString() || this._type == ChatIntention.TransFromFileToMindMap.ToString())
            {
                if (this.LocalFileListData.Count == 0)
                {
                    IsEnableSend = false;
                }
            }

            // For SelfContainQA the max-length indicator comes back once a file is closed, whether
            // or not any file remains.
            if (_type == ChatIntention.SelfContainQA.ToString())
            {
                IsShowMaxLength = true;
            }

            Logs.Log("ChatPanelVM CloseLocalFileCommand End");
        }

        /// <summary>
        /// 关闭选中文档列表
        /// </summary>
        /// <param name="fileName"></param>
        public void CloseCloudFileCommand(string fileName)
        {
            Logs.Log("ChatPanelVM CloseCloudFileCommand Start");
            IsShowCloudFileList = false;
            // Uses the same case-insensitive first-match removal as the local version. Here,
            // however, the cloud template is hidden only when a matching file was actually
            // removed.
            FileModel file = CloudFileListData?.FirstOrDefault(i => string.Equals(i.FileName, fileName, StringComparison.OrdinalIgnoreCase));
            if (file != null)
            {
                CloudFileListData.Remove(file);
                IsShowCloudTemplate = false;
            }

            // Follows the same file-required rule as the local list, judged on the cloud list's
            // count.
            if (this.InputTextTip == StringResources.TextInputTip_Email_Summary || this._type == ChatIntention.BullFromFile.ToString() || this._type == ChatIntention.TransFromFileToMindMap.ToString())
            {
                if (this.CloudFileListData.Count == 0)
                {
                    IsEnableSend = false;
                }
            }

            if (_type == ChatIntention.SelfContainQA.ToString())
            {
                IsShowMaxLength = true;
            }

            Logs.Log("ChatPanelVM CloseCloudFileCommand End");
        }

        #endregion Local File

        #region chat

        /// <summary>
        ///  更新会话【> 1】缓存字典数据（set ChatTotalCount、ChatNoInGroup）
        /// </summary>
        private void UpdateRegenerateConversationsInfo()
        {
            Logs.Log("ChatPanelVM UpdateRegenerateConversationsInfo");
            // Renumbers every group from scratch: each chat gets the group size as its total and a
            // 1-based position. For example, a group of three becomes 1/3, 2/3 and 3/3.
            foreach (KeyValuePair<string, List<ChatBaseModel>> kvp in _multipleConversations)
            {
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    ChatBaseModel chat = kvp.Value[i];
                    chat.ChatTotalCount = kvp.Value.Count;
                    chat.ChatNoInGroup = i + 1;
                }
            }
        }

        /// <summary>
        /// 查找chatGroupId对应EntityList,并Add
        /// </summary>
        /// <param name="chat">需要被添加的chat</param>
        private void AddRegenerateConversation(ChatBaseModel chat)
        {
            Logs.Log("ChatPanelVM AddRegenerateConversation");
            // Chats without a group id are ignored. A chat with an id is added only when that
            // group was already registered, for example by AddHistoryToConversations; otherwise
            // nothing happens.
            if (chat.ChatGroupID == null)
            {
                return;
            }

            if (_multipleConversations.TryGetValue(chat.ChatGroupID, out var value))
            {
                Logs.Log("ChatPanelVM AddRegenerateConversation Added");
                // Set before Add, so it equals the chat's zero-based index. For a group of 2 the
                // new chat gets 2 until UpdateRegenerateConversationsInfo rewrites it as index +
                // 1, which is 3.
                chat.ChatNoInGroup = value.Count;
                value.Add(chat);
            }
        }

        /// <summary>
        /// 检查附件类型是否匹配当前模板
        /// </summary>
        /// <returns></returns>
        private bool IsAttechedFileMathPEName()
        {
            // Only the first local file is examined, and only under the mail digest template. Any
            // type other than MSG shows an error toast and returns false. No file, or any other
            // template, returns true.
            FileModel fileModel = LocalFileListData?.FirstOrDefault();
            if (fileModel != null && TemplateName == StringResources.ChatTemplate_MailDigest)
            {
                if (fileModel?.FileType != ChatSelectFileIconType.MSG)
                {
                    EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", new ToastModel() { ToastType = ToastType.Error, Content = StringResources.Tip_EmailPEFailed });
                    return false;
                }
            }

            return true;
        }

        private void AddHistoryToConversations(string currentChatGuid, List<ChatBaseModel> systemChatsList)
        {
            // An existing key keeps its list, and the passed systemChatsList is then not stored. A
            // new key stores that list object itself, so later AddRegenerateConversation calls
            // append to the caller's list.
            if (!_multipleConversations.TryGetValue(currentChatGuid, out var _))
            {
                _multipleConversations.Add(currentChatGuid, systemChatsList);
            }

            //更新Index
            UpdateRegenerateConversationsInfo();

            //根据chatGroupId获取对应的EntityList缓存,取最后一条(之前 + ChatNoInGroup -1),此处赋值，并添加至切换页
            List<ChatBaseModel> content = _multipleConversations.FirstOrDefault(kvp => kvp.Key == currentChatGuid).Value;
            // Requires a non-empty list for this group. After renumbering, the last entry has
            // ChatNoInGroup equal to the count; it is marked IsLast = false and pushed onto the
            // page.
            content[content.Count - 1].IsLast = false;//设置非最后一个
            PageConversationsAdd(content[content.Count - 1]);
        }

        #endregion chat

        #endregion property

        #region local file control logic

        #region upload local file

        /// <summary>
        /// 选择本地文档
        /// </summary>
        /// <param name="openFileDialog"></param>
        private void LocalSelectAnnexFile(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            // Only one local file is allowed. If any file is already attached, an error toast is
            // shown and the dialog's choice is dropped.
            Logs.Log("ChatPanelVM LocalSelectAnnexFile Start");
            //打开文件
            if (LocalFileListData?.Count > 0)
            {
                ToastModel toast = new()
                {
                    ToastType = ToastType.Error,
                    Content = DravoVel.Localization.StringResources.Select_Up_To_Document
                };
                EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                return;
            }

            Logs.Log("ChatPanelVM LocalSelectAnnexFile LoadFile File Name: " + openFileDialog.FileName);

            // The comparison uses SafeFileName, the name without its directory, ignoring case.
            bool isExit = LocalFileListData?.FirstOrDefault(i => string.Equals(i.FileName, openFileDialog.SafeFileName, StringComparison.OrdinalIgnoreCase)) != null;
            if (isExit)
            {
                return;
            }

            // The knowledge-base tip runs before the size check, so a file that is then rejected
            // as too large can still raise the tip.
            ShowAboutKBTip(openFileDialog.FileName);

            // An oversized file only produces an error toast; it is not added and no visibility
            // flags change.
            if (FileHelper.IsFileSizeGreaterThan100MB(openFileDialog.FileName))
            {
                ToastModel toast = new() { ToastType = ToastType.Error, Content = DravoVel.Localization.StringResources.Tip_FileSize_Tip };
                EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                return;
            }

            // FileName keeps the short name, while Path and LinkPath both hold the full path
            // chosen in the dialog.
            FileModel fileModel = new()
            {
                FileName = openFileDialog.SafeFileName,
                Path = openFileDialog.FileName,
                LinkPath = openFileDialog.FileName,
            };


            fileModel.FileType = GetFileExtension(openFileDialog.FileName);

            LocalFileListData.Add(fileModel);

            // Switches the panel to the local view: the cloud template and cloud list are hidden,
            // the local list is shown, and the cloud PE template flag is set.
            IsShowCloudTemplate = false;
            IsOpenCloudPETemplate = true;
            IsShowLocalFileList = true;
            IsShowCloudFileList = false;
            // The max-length indicator stays only for SelfContainQA while the template button is
            // in the input box. Every other case hides it.
            if (LocalFileListData.Count > 0)
            {
                IsEnableSend = true;
                if (_type == ChatIntention.SelfContainQA.ToString() && IsShowTemplateBtnToInputBox)
                {
                    IsShowMaxLength = true;
                }
                else
                {
                    IsShowMaxLength = false;
                }
            }

            Logs.Log("ChatPanelVM LocalSelectAnnexFile End");
        }

        public void ShowAboutKBTip(string fileName)
        {
            // The tip appears only when ChatBusiness has no doc info for this path and the app
            // configuration allows it.
            if (ChatBusiness.GetDocInfo(fileName) == null && AppConfiguration.Instance.IsShowAboutKB)
            {
                VMLocator.Instance.OnShowTipFunction(true);
            }
        }

        /// <summary>
        /// dragFileUploaded
        /// </summary>
        /// <param name="file">File</param>
        public void LocalUploadFiles(FileModel file)
        {
            // Used for dropped files. It keeps the same one-file limit as the dialog path but runs
            // no size, duplicate-name or knowledge-base-tip checks, and leaves the cloud template
            // flags alone.
            Logs.Log("ChatPanelVM LocalUploadFiles Begin");
            if (LocalFileListData?.Count > 0)
            {
                ToastModel toast = new()
                {
                    ToastType = ToastType.Error,
                    Content = DravoVel.Localization.StringResources.Select_Up_To_Document
                };
                EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                return;
            }

            LocalFileListData?.Add(file);

            if (LocalFileListData.Count > 0)
            {
                IsEnableSend = true;
                if (_type == ChatIntention.SelfContainQA.ToString() && IsShowTemplateBtnToInputBox)
                {
                    IsShowMaxLength = true;
                }
                else
                {
                    IsShowMaxLength = false;
                }

                IsShowLocalFileList = true;
                IsShowCloudFileList = false;
            }

            Logs.Log("ChatPanelVM LocalUploadFiles End");
        }

        #endregion upload local file

        #endregion local file control logic

        #region init setting

        /// <summary>
        /// Being async void, it cannot report failure to its caller. Every exception inside the try
        /// ends in the log, and an empty reply returns silently with no toast.
        /// </summary>
        public async void SetSysPerformance(bool isHigh)
        {
            bool result = false;
            try
            {
                Logs.Log($"MainVM SetPerformance {isHigh}");

                PerformanceResp resp = new();
                // The request body is a PerformanceResp whose Action is "enable" for high
                // performance and "disable" otherwise, sent as JSON.
                if (isHigh)
                {
                    resp.Action = "enable";
                }
                else
                {
                    resp.Action = "disable";
                }

                string str = await MainServiceCommandControl.SetSysPerformanceAsync(JsonSerializer.Serialize(resp));
                if (string.IsNullOrEmpty(str))
                {
                    return;
                }

                // A reply without Data makes the property access throw. That exception lands in
                // the catch below, so the failure is only logged.
                var respResult = JsonSerializer.Deserialize<Model.Data.BaseResp<ResultResp>>(str);
                if (respResult.Data.Result)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }

                if (result)
                {
                    // On success the extreme-mode flag is cleared and an info toast shown. Then
                    // the first conversation marked IsFirstSession is unmarked, and the return
                    // ends both the loop and the method after that single item.
                    StateManager.IsNeedSetExtremeMode = false;
                    ToastModel toast = new()
                    {
                        ToastType = ToastType.Info,
                        Content = DravoVel.Localization.StringResources.Tip_SettingPerformanceMode
                    };
                    EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                    foreach (var item in Conversations)
                    {
                        if (item.IsFirstSession)
                        {
                            item.IsFirstSession = false;
                            return;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logs.Log("MainVM SetPerformance exception:" + ex.Message);
            }
        }

        #endregion init setting

        #region event-Notify

        private async void Notify_OnSendRequestAddin(Tuple<ChatReq, string> tuple)//为了方便PPT、OUTlOOK传文档的dbid
        {
            // Add-in requests need a logged-in account; otherwise the login view is requested and
            // nothing is sent. Requests beyond the conversation limit are dropped as well.
            if (!AccountManager.IsLogin)
            {
                EventAggregator.Instance.Publish("Notify_ShowLogin", true);
                return;
            }

            if (this.IsExceedMaxConversations())
            {
                return;
            }

            if (null != tuple)
            {
                Logs.Log("OnSendRequestAddin start");
                // Item2 is shown as the user's question bubble, while Item1 is the request
                // actually sent.
                PageConversationsAdd(new ChatAskNormalModel() { ChatText = tuple.Item2 });
                if (tuple.Item1.FileList != null)
                {
                    // The invite list is replaced only when the request carries files, so a null
                    // FileList leaves the previous _inviteList in place.
                    _inviteList = tuple.Item1.FileList;
                }

                this.IsScrollToEnd = true;
                this.IsUseCloudMark = false;

                await SendRequestAsync(tuple.Item1, true);

                // Published only after the send completes, followed by a request to bring the
                // window to the top.
                EventAggregator.Instance.Publish("Notify_ShowHomepageCard", true);
                Logs.Log("OnSendRequestAddin end");
                EventAggregator.Instance.Publish("Notify_WindowTopmost", "");
            }
        }

        private void Notify_PPTAskToDravoVel(string mes)
        {
            try
            {
                Logs.Log("ChatPanelVM PPTAskToDravoVel mes : " + mes);
                // Only fills the input box and switches to local mode; nothing is sent until the
                // user acts.
                this.InputText = mes;
                this.IsUseCloudMark = false;

                VMLocator.Instance.OnSetInputTextFunction(true);
                EventAggregator.Instance.Publish("Notify_WindowTopmost", "");
            }
            catch (System.Exception ex)
            {
                Logs.Log("ChatPanelVM PPTAskToDravoVel error:" + ex.Message);
            }
        }

        private void Notify_OutLookAsk(FileModel fileModel)
        {
            try
            {
                Logs.Log("ChatPanelVM OutLookAsk fileModel :" + JsonSerializeAssist.SerializeByJsonNet(fileModel));
                // Unlike the dialog and drop paths, there is no one-file limit here. Each accepted
                // file is appended and forces local mode. Any exception, including one from a null
                // model, is logged and swallowed.
                if (!FileHelper.IsFileSizeGreaterThan100MB(fileModel.Path))
                {
                    LocalFileListData.Add(fileModel);
                    IsUseCloudMark = false;
                }
                else
                {
                    ToastModel toast = new() { ToastType = ToastType.Error, Content = DravoVel.Localization.StringResources.Tip_FileSize_Tip };
                    EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                    return;
                }

                // Any attached file enables sending and hides the max-length indicator, whatever
                // the current intention.
                if (LocalFileListData.Count > 0)
                {
                    this.IsEnableSend = true;
                    this.IsShowMaxLength = false;
                }

                if (this.IsUseCloudMark)
                {
                    this.IsOpenCloudPETemplate = true;
                    this.IsShowCloudFileList = true;
                    this.IsShowLocalFileList = false;
                }
                else
                {
                    this.IsShowLocalFileList = true;
                    this.IsShowCloudFileList = false;
                }

                EventAggregator.Instance.Publish("Notify_WindowTopmost", "");
            }
            catch (System.Exception ex)
            {
                Logs.Log("ChatPanelVM OutLookAsk error :" + ex.Message);
            }
        }

        private void Notify_KBToChatAsk(KnowledgeModel model)
        {
            Logs.Log("ChatPanelVM KBToChatAsk");
            if (model != null)
            {
                // The knowledge-base document always goes into local mode before
                // OnDropAddDocCommand adds it. The input-changed event is raised only if someone
                // subscribed.
                if (IsUseCloudMark)
                {
                    IsUseCloudMark = false;
                }

                OnDropAddDocCommand(model);
                AskToInputChanged?.Invoke();
            }
        }

        private void Notify_KBGetInputFiles(Action<ObservableCollection<FileModel>> action)
        {
            Logs.Log("ChatPanelVM KBGetInputFiles");
            if (action != null)
            {
                // The callback receives the panel's collection itself, not a copy, so anything it
                // adds or removes changes the attached files directly.
                action.Invoke(LocalFileListData);
            }
        }

        private void Notify_CheckPreview()
        {
            Logs.Log("ChatPanelVM CheckPreview");
            // The same toggle as CheckedPreview, so each notification flips the preview state.
            CheckedPreview();
        }


        /// <summary>
        /// 响应FollowMe回传
        /// </summary>
        /// <param name="tuple"></param>
        private void Notify_ExportFile(Tuple<ChatSelectFileIconType, string> tuple)
        {
            Logs.Log("ChatPanelVM Notify_ExportFile");
            // Item1 gives the file type and Item2 the second export argument; the call always
            // passes true as the third.
            ExportFile(tuple.Item1, tuple.Item2, true);
        }

        private async void Notify_AccountStatus(bool isLogin)
        {
            // On logout both conversation collections are emptied and the homepage card hidden. In
            // both cases the login view is closed and the LID request is awaited before the seal
            // check.
            if (!isLogin)
            {
                Conversations.Clear();
                CloudConversations.Clear();
                EventAggregator.Instance.Publish("Notify_ShowHomepageCard", false);
            }

            EventAggregator.Instance.Publish("Notify_ShowLogin", false);
            await ChatBusiness.SendSetLIDRequestAsync(isLogin);

            // The seal check runs only after a login, not after a logout.
            if (isLogin)
            {
                Logs.Log("ChatPanelVM  Notify_AccountStatus to get IfSealAccount.");
                try
                {
                    bool IfSealAccount = false;
                    string resp = await MainServiceCommandControl.GetIfSealAccount();
                    Logs.Log("ChatPanelVM  Notify_AccountStatus IfSealAccount response str : " + resp + ".");
                    if (!string.IsNullOrEmpty(resp))
                    {
                        var result = JsonSerializeAssist.DeserializeByJsonNet<Model.Data.BaseResp<Model.Data.Resp.AppealResp>>(resp);
                        if (result != null)
                        {
                            // HandleResult matches both the bare word BLOCK and the word wrapped
                            // in literal double-quote characters. PROCESSING is matched the same
                            // way and marks an appeal as pending only for a blocked account.
                            if (result.Data?.HandleResult == "BLOCK" || result.Data?.HandleResult == "\"BLOCK\"")
                            {
                                IfSealAccount = true;
                                Logs.Log("ChatPanelVM  Notify_AccountStatus set IfSealAccount true.");
                                if (result.Data?.HandleProgress == "PROCESSING" || result.Data?.HandleProgress == "\"PROCESSING\"")
                                {
                                    VMLocator.Instance.MainVM.IsHasAppealed = true;
                                    Logs.Log("ChatPanelVM  Notify_AccountStatus set MainVM IsHasAppealed true.");
                                }
                            }
                        }

                        // The appeal window is requested only when the account was found blocked.
                        // A null result or any other HandleResult leaves the flag false.
                        if (IfSealAccount)
                        {
                            Logs.Log("ChatPanelVM  Notify_AccountStatus show appeal window.");
                            EventAggregator.Instance.Publish("Notify_ToSealAccount", true);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors are only logged, and the completion line below is written in either
                    // case.
                    Logs.Log("ChatPanelVM  Notify_AccountStatus exception msg " + ex.Message);
                }

                Logs.Log("ChatPanelVM  Notify_AccountStatus seal account check completed.");
            }
        }

        private void Notify_LocalHideFielStatusBar()
        {
        }

        #region chat

        /// <summary>
        /// 新建会话
        /// </summary>
        private void Notify_CreatNewChat()
        {
            Logs.Log("ChatPanelVM Notify_CreatNewChat Start");
            //新建会话，停止语音播放
            WaveInHelper.GetInstance().StopRecording();
            WaveOutHelper.GetInstance().StopWaveOut(true);
            AppConfiguration.Instance.IsOperationCompletedToOOBE = true;
            AppConfiguration.Instance.IsDialogueEndsToOOBE = true;

            //设置一些标志和变量
            this._type = string.Empty;
            // Resetting _type drops any intention tied to the previous chat, and fresh
            // ChatBaseModel instances replace the current and last-video models.
            _isRegenerate = false;
            _currentChat = new ChatBaseModel();
            _lastVideoPlayChatBaseModel = new ChatBaseModel();

            //取消预览
            if (AnswerDetailModel?.IsCheckedPreview == true)
            {
                // CheckedPreview itself closes the input-box template before unchecking, so the
                // template is closed on both branches.
                CheckedPreview();
            }
            else
            {
                OnCloseInputBoxTemplateCommand();
            }
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);

            //清理上传的文件
            if (IsUseCloudMark)
            {
                // Only the active mode's file list is cleared; the other mode's attachments
                // survive the new chat.
                CloudFileListData?.Clear();
            }
            else
            {
                LocalFileListData?.Clear();
            }

            //通知聊天业务，建立新会话
            Task.Run(() =>
            {
                // Published from a thread-pool task, so this method does not wait for it. The
                // flags set below may change before the new session exists.
                EventAggregator.Instance.Publish("Notify_CreateConverFunction", false);
            });

            IsEnableSend = true;
            IsInitChat = true;

            //删除聚合会话
            RemoveConversationFusion();

            // A new list replaces the old ask files instead of clearing the old one in place.
            _askFileListData = new();
            VMLocator.Instance.OnClearTextFunction(false);

            if (IsUseCloudMark)
            {
                // Only the active mode's saved input text is reset, the same as with the file
                // lists above.
                TempCloudInputText = string.Empty;
            }
            else
            {
                TempLocalInputText = string.Empty;
            }
            Logs.Log("ChatPanelVM Notify_CreatNewChat End");
        }

        /// <summary>
        /// 响应新建对话通知
        /// </summary>
        /// <param name="isShow"></param>
        private async void Notify_CreateConverFunction(bool isShow)
        {
            Logs.Log("ChatPanelVM Notify_CreateConverFunction Start");
            // Dispatcher.Invoke with an async lambda returns that lambda's Task. Awaiting it waits
            // for the whole create, list and switch sequence, not just its start.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await ChatHistoryBusiness.CreateChatSessionAsync();
                ObservableCollection<HistoryTalkModel> his = await ChatHistoryBusiness.GetAllChatSessionsAsync();
                if (his != null && his.Count > 0)
                {
                    // The last entry of the returned list is the session that is switched to and
                    // announced. A null or empty list skips the switch, but the conversations are
                    // still cleared.
                    int index = his.Count - 1;
                    await ChatHistoryBusiness.SwitchChatSessionAsync(his[index].Sid);
                    EventAggregator.Instance.Publish("Notify_SwitchHistorySid", his[index].Sid);
                    Logs.Log("ChatPanelVM Notify_CreateConverFunction sid=" + his[index].Sid);
                }

                if (IsUseCloudMark)
                {
                    // Only the active mode's conversation collection is emptied.
                    CloudConversations.Clear();
                }
                else
                {
                    Conversations.Clear();
                }

                EventAggregator.Instance.Publish("Notify_ShowHomepageCard", false);
            });
        }

        private void Notify_ClearConversation()
        {
            // Only the local Conversations collection is emptied; CloudConversations is untouched.
            Conversations.Clear();
        }

        private void Notify_InputTBEnable(bool enable)
        {
            IsEnableInputTB = enable;
        }

        #endregion chat

        #region template

        /// <summary>
        /// The template lists are backing-field properties assigned through SetProperty. Calling
        /// Add on a list returned here goes through no setter.
        /// </summary>
        public List<TemplateTypeModel> TemplateTypeDataList
        {
            get
            {
                return _templateTypeDataList;
            }
            set
            {
                SetProperty(ref _templateTypeDataList, value);
            }
        }

        public List<AssistantClassModel> PopularTemplateDataList
        {
            get
            {
                return _popularTemplateDataList;
            }
            set
            {
                SetProperty(ref _popularTemplateDataList, value);
            }
        }

        public List<AssistantClassModel> WorkTemplateDataList
        {
            get
            {
                return _workTemplateDataList;
            }
            set
            {
                SetProperty(ref _workTemplateDataList, value);
            }
        }

        public List<AssistantClassModel> MeetingTemplateDataList
        {
            get
            {
                return _meetingTemplateDataList;
            }
            set
            {
                SetProperty(ref _meetingTemplateDataList, value);
            }
        }

        public List<AssistantClassModel> DeviceTemplateDataList
        {
            get
            {
                return _deviceTemplateDataList;
            }
            set
            {
                SetProperty(ref _deviceTemplateDataList, value);
            }
        }


        /// <summary>
        /// Read by OnCloseInputBoxTemplateCommand together with _isPEMeeting to decide whether
        /// _type survives a template close.
        /// </summary>
        public bool IsTemplateOperate
        {
            get
            {
                return _isTemplateOperate;
            }
            set
            {
                SetProperty(ref _isTemplateOperate, value);
            }
        }

        public bool IsShowTemplateBtnToInputBox
        {
            get
            {
                return _isShowTemplateBtnToInputBox;
            }
            set
            {
                SetProperty(ref _isShowTemplateBtnToInputBox, value);
            }
        }

        public string TemplateName
        {
            get
            {
                return _templateName;
            }
            set
            {
                SetProperty(ref _templateName, value);
            }
        }

        /// <summary>
        /// 服务
        /// </summary>
        public List<AssistantClassModel> ServiceTemplateDataList
        {
            get
            {
                return _serviceTemplateDataList;
            }
            set
            {
                SetProperty(ref _serviceTemplateDataList, value);
            }
        }

        /// <summary>
        /// 关闭输入框中调出的模板
        /// </summary>
        public RelayCommand CloseInputBoxTemplateCommand { get; set; }

        /// <summary>
        /// Resets every template-related input setting, so callers use it before toggling preview
        /// and when starting a new chat.
        /// </summary>
        private void OnCloseInputBoxTemplateCommand()
        {
            Logs.Log("ChatTemplateVM OnCloseInputBoxTemplateCommand Start");

            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);

            IsShowTemplateBtnToInputBox = false;
            IsShowImage = false;
            IsShowMaxLength = false;
            IsShowAnnex = true;
            IsEnableSend = true;
            BitmapImage = null;

            // _type is kept only when _isPEMeeting and IsTemplateOperate are both true. Because
            // IsTemplateOperate is cleared next, a second close always clears _type.
            if (!_isPEMeeting || !IsTemplateOperate)
            {
                _type = string.Empty;
            }

            // Must follow the _type check above, since that check reads the value this line
            // clears.
            IsTemplateOperate = false;
            TemplateName = string.Empty;
            _sendPEName = string.Empty;

            InputTextTip = StringResources.Text_PlaceHolder;

            CancelSelectImage();

            Logs.Log("ChatTemplateVM OnCloseInputBoxTemplateCommand End");
        }

        private void InitializeTemplateCommand()
        {
            // The cloud template data is set before the close command is created.
            SetCloudTemplateDataList();
            CloseInputBoxTemplateCommand = new RelayCommand(OnCloseInputBoxTemplateCommand);
        }

        /// <summary>
        /// 设置模板分类
        /// </summary>
        public void SetTemplateTypeData()
        {
            Logs.Log("ChatTemplateVM SetTemplateTypeData Start");
            // Fills the categories only when the list exists and is empty. A null list gives null
            // == 0, which is false, so it stays null. A filled list is never rebuilt.
            if (TemplateTypeDataList?.Count == 0)
            {
                TemplateTypeDataList = new()
                {
                    new TemplateTypeModel()
                    {
                        // Common use is the only category checked at start, so it is the one
                        // selected by default.
                        TemplateTypeName = DravoVel.Localization.StringResources.ChatTemplate_CommonUse,
                        IsChecked = true
                    },
                    new TemplateTypeModel()
                    {
                        TemplateTypeName = DravoVel.Localization.StringResources.ChatTemplate_WorkAssitant,
                        IsChecked = false
                    },
                    new TemplateTypeModel()
                    {
                        TemplateTypeName = DravoVel.Localization.StringResources.ChatTemplate_DeviceControl,
                        IsChecked = false
                    },
                    new TemplateTypeModel()
                    {
                        TemplateTypeName = DravoVel.Localization.StringResources.ChatTemplate_Meeting_Tools,
                        IsChecked = false
                    },
                };

                // The service category is appended fifth only when InitPE returns false for the
                // service template name. It is added with Add on the list already assigned above.
                if (!FeatureConfigHelper.GetInstance().InitPE(StringResources.ChatTemplate_Service))
                {
                    TemplateTypeDataList.Add(new TemplateTypeModel()
                    {
                        TemplateTypeName = DravoVel.Localization.StringResources.ChatTemplate_Service,
                        IsChecked = false
                    });
                }
            }

            Logs.Log("ChatTemplateVM SetTemplateTypeData End");
        }

        #endregion template

        #endregion event-Notify
    }
}
