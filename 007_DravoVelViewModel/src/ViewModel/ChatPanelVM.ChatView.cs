/*
 * Part of the chat panel view model that turns incoming answers into conversation cards, drives
 * spoken playback of streamed answers, and handles the input box, attachments, templates, export
 * and history replay. Incoming answers are marshalled onto the UI dispatcher under
 * _ChatReciveLock. Card builders write the shared _currentChat and append it to Conversations. The
 * mode cards gate on the LSM app being installed and recent enough, and flip the StateManager mode
 * flags. SetSelectCloudAssistantBox and SetChatInputText together fill _sendPEName,
 * _transmitInputText and _chatIntention, which CreateChatLocalAnswerData later reads to build the
 * question card.
 */
using DravoVel.Assist.LocalFile;
using DravoVel.Assist.LocalPlayer;
using DravoVel.Assist.Network;
using DravoVel.Communication.LSM;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Office;
using DravoVel.Localization;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.ExtendFields;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Forms;
using DravoVel.Communication;
using DravoVel.Framework;
using System.Runtime.InteropServices;
using static Microsoft.Win32.SystemEvents;
using System.Xml.Linq;
using System.Windows.Shapes;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Windows.System.Profile;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class ChatPanelVM : VMBase
    {
        #region ShowChatView
        private void ChatPanelVM_OnFinishEvent1()
        {
            // Finishing the video is delegated to VideoFinish, the same routine AutoPlayVidoe
            // calls when it cannot start speech because the machine is offline.
            VideoFinish();
        }

        /// <summary>
        /// Streams an answer's text to speech chunk by chunk, using SentenceId to tell a new answer
        /// from a continuation. For example, three chunks of one sentence call RealTimePlay for the
        /// first, AddRealTimeTextContent for the next two, and StopRealTimeWaveOut once the chunk
        /// with IsEnd arrives. A chunk that is both first and final starts playback and then ends
        /// it at once.
        /// </summary>
        private async void AutoPlayVidoe(ChatBaseModel chat)
        {
            if (StateManager.VideoMainSwitch)
            {
                // The card's flags are set before any audio decision, so they change even when no
                // speech is produced.
                chat.SubSwitch = false;
                chat.PlaySwitch = true;

                // A card carrying Safety data is not spoken; any playback already running is
                // stopped.
                if (chat.Safety != null)
                {
                    WaveOutHelper.GetInstance().StopWaveOut();
                }
                else if (!string.IsNullOrEmpty(chat.ChatText) || chat.IsEnd)
                {
                    // A SentenceId that differs from the last played card marks the start of a new
                    // answer, so playback restarts instead of appending.
                    if (_lastVideoPlayChatBaseModel?.SentenceId != chat.SentenceId)
                    {
                        _lastVideoPlayChatBaseModel = chat;
                        _currentVideoSelectModel = chat;

                        WaveOutHelper.GetInstance().StopWaveOut();

                        // With no internet connection the method ends the video and returns before
                        // the IsEnd check below, so StopRealTimeWaveOut is not called on this
                        // path.
                        if (!NetworkTool.IsConnectedToInternet())
                        {
                            VideoFinish();
                            return;
                        }

                        WaveOutHelper.GetInstance().RealTimePlay(chat.ChatText);
                    }
                    else
                    {
                        WaveOutHelper.GetInstance().AddRealTimeTextContent(chat.ChatText);
                    }

                    if (chat.IsEnd)
                    {
                        WaveOutHelper.GetInstance().StopRealTimeWaveOut();
                    }
                }
            }
            else
            {
                // When the main video switch is off, any running audio is stopped whatever the
                // card holds.
                WaveOutHelper.GetInstance().StopWaveOut();
            }
        }

        /// <summary>
        /// Entry point for answers that may arrive on several threads; each is handed to
        /// ChatNormalReceive on the UI thread, and any exception raised while dispatching is logged
        /// rather than rethrown.
        /// </summary>
        private void LocalChatNormalReceive(EntityResult<ChatBaseModel> result)
        {
            Logs.Log($"ChatPanelVM ChatNormalReceive Begin");

            try
            {
                // The lock covers only the synchronous Invoke; the awaited ChatNormalReceive may
                // still be running after the lock is released.
                lock (_ChatReciveLock)//由于同时会被多个线程调用，加锁处理，防止出现错误
                {
                    // DispatcherPriority.Send runs the delegate ahead of other queued UI work.
                    System.Windows.Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ChatNormalReceive(result);
                    }, DispatcherPriority.Send);
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatPanelVM ChatNormalReceive Exception: {ex.Message}");
            }

            Logs.Log($"ChatPanelVM ChatNormalReceive End");
        }

        /// <summary>
        /// 处理双融合模式卡片数据
        /// </summary>
        /// <param name="dualFusionModel"></param>
        private void CreateDualFusionCard(ChatAnswerDualFusionModel dualFusionModel)
        {
            // Shows the dual fusion card and enters dual fusion mode, unless that mode is already
            // on. When the LSM app is missing or older than 2.7, a store download card is shown
            // instead.
            Logs.Log($"ChatPanelVM CreateDualFusionCard Begin");

            // A null model or an already active dual fusion mode returns silently, with no card
            // added.
            if (dualFusionModel == null || StateManager.IsDualFusionMode)
            {
                return;
            }

            if (!LSMCommandControl.IsInstalled())
            {
                ChatAnswerStoreModel store = new ChatAnswerStoreModel()
                {
                    Url = "ms-windows-store://pdp/?productid=9MX16NZ08581",
                };
                CreateStoreDownloadCard(store);
                return;
            }

            Version version = LSMCommandControl.GetVersion();
            // Accepts only versions 2.7 and above. For example, 1.9 and 2.6 fail, while 2.7 and
            // 3.0 pass, because any major of 3 or more skips the minor check.
            if (version.Major < 2 || (version.Major < 3 && version.Minor < 7))
            {
                ChatAnswerStoreModel store = new ChatAnswerStoreModel()
                {
                    Url = "ms-windows-store://pdp/?productid=9MX16NZ08581",
                };
                CreateStoreDownloadCard(store);
                return;
            }

            _currentChat = dualFusionModel;
            _currentChat.IsValidResp = true;
            // The card is added only if the last card is not already a dual fusion card, so
            // repeated requests do not stack identical cards.
            if (ChatType.DualFusion != Conversations?.LastOrDefault()?.ChatType)
            {
                Conversations.Add(_currentChat);
            }
            // The mode flag is set before OnOpenDualFusionCommand runs, so code reached from that
            // command already sees the mode as active.
            StateManager.IsDualFusionMode = true;
            OnOpenDualFusionCommand();

            Logs.Log($"ChatPanelVM CreateDualFusionCard End");
        }

        /// <summary>
        /// 处理退出双融合模式卡片数据
        /// </summary>
        /// <param name="exitDualFusionModel"></param>
        private void CreateExitDualFusionCard(ChatAnswerExitDualFusionModel exitDualFusionModel)
        {
            Logs.Log($"ChatPanelVM CreateExitDualFusionCard Begin");

            // When no dual fusion session is active, the user gets a no-result card with the exit
            // tip instead of an exit card.
            if (exitDualFusionModel == null || !StateManager.IsDualFusionMode)
            {
                CreateNoResultCard(new ChatAnswerNullModel()
                {
                    ChatText = StringResources.DualFusion_ExitTip
                });
                return;
            }

            // Listeners are notified through the aggregator first; the mode flag is cleared
            // afterwards.
            EventAggregator.Instance.Publish("Notify_ExitDualFusion", true);
            StateManager.IsDualFusionMode = false;

            _currentChat = exitDualFusionModel;
            _currentChat.IsValidResp = true;
            if (ChatType.ExitDualFusion != Conversations?.LastOrDefault()?.ChatType)
            {
                Conversations.Add(_currentChat);
            }

            Logs.Log($"ChatPanelVM CreateExitDualFusionCard End");
        }

        /// <summary>
        /// 处理临时分身模式卡片数据
        /// </summary>
        /// <param name="temporaryAvatarModel"></param>
        private void CreateTemporaryAvatarCard(ChatTemporaryAvatarModel temporaryAvatarModel)
        {
            // Shows the temporary avatar card after the same LSM install and 2.7 version checks as
            // the dual fusion card. Unlike that card, it does not set any StateManager mode flag
            // here.
            Logs.Log($"ChatPanelVM CreateTemporaryAvatarCard Begin");

            if (temporaryAvatarModel == null)
            {
                return;
            }

            if (!LSMCommandControl.IsInstalled())
            {
                ChatAnswerStoreModel store = new ChatAnswerStoreModel()
                {
                    Url = "ms-windows-store://pdp/?productid=9MX16NZ08581",
                };
                CreateStoreDownloadCard(store);
                return;
            }

            Version version = LSMCommandControl.GetVersion();
            if (version.Major < 2 || (version.Major < 3 && version.Minor < 7))
            {
                ChatAnswerStoreModel store = new ChatAnswerStoreModel()
                {
                    Url = "ms-windows-store://pdp/?productid=9MX16NZ08581",
                };
                CreateStoreDownloadCard(store);
                return;
            }

            _currentChat = temporaryAvatarModel;
            _currentChat.IsValidResp = true;
            if (ChatType.TemporaryAvatar != Conversations?.LastOrDefault()?.ChatType)
            {
                Conversations.Add(_currentChat);
            }
            Logs.Log($"ChatPanelVM CreateTemporaryAvatarCard End");
        }

        /// <summary>
        /// 处理退出临时分身模式卡片数据
        /// </summary>
        /// <param name="exitTemporaryAvatarModel"></param>
        private void CreateExitTemporaryAvatarCard(ChatAnswerExitTemporaryAvatarModel exitTemporaryAvatarModel)
        {
            Logs.Log($"ChatPanelVM CreateExitTemporaryAvatarCard Begin");

            // The exit is only honoured while IsTempAvatarActive is set; otherwise a no-result
            // card with the temporary avatar exit tip is shown.
            if (exitTemporaryAvatarModel == null || !StateManager.IsTempAvatarActive)
            {
                CreateNoResultCard(new ChatAnswerNullModel()
                {
                    ChatText = StringResources.TemporaryAvatar_ExitTip
                });
                return;
            }

            // OnComeBackNowCommand runs before the active flag is cleared.
            OnComeBackNowCommand(null);
            StateManager.IsTempAvatarActive = false;

            _currentChat = exitTemporaryAvatarModel;
            _currentChat.IsValidResp = true;
            if (ChatType.ExitTemporaryAvatar != Conversations?.LastOrDefault()?.ChatType)
            {
                Conversations.Add(_currentChat);
            }

            Logs.Log($"ChatPanelVM CreateExitTemporaryAvatarCard End");
        }

            /// <summary>
            /// 返回暂无结果时的卡片
            /// </summary>
            /// <param name="answerNullModel">返回暂无结果时的卡片模型类</param>
            private void CreateNoResultCard(ChatAnswerNullModel answerNullModel)
        {
            // The cloud flag is read at call time.
            if (IsUseCloudMark)
            {
                CloudCreateNoResultCard(answerNullModel);

            }
            else
            {
                LocalCreateNoResultCard(answerNullModel);

            }
        }
        /// <summary>
        /// 返回暂无结果时的卡片
        /// </summary>
        /// <param name="answerNullModel">返回暂无结果时的卡片模型类</param>
        private void LocalCreateNoResultCard(ChatAnswerNullModel answerNullModel)
        {

            // Local form of the no-result card: the type is forced to Null, and a blank text is
            // replaced with the default no-result tip.
            Logs.Log($"ChatPanelVM LocalCreateNoResultCard Begin");

            if (answerNullModel == null)
            {
                return;
            }

            _currentChat = answerNullModel;
            _currentChat.ChatType = ChatType.Null;

            if (string.IsNullOrWhiteSpace(_currentChat.ChatText))
            {
                _currentChat.ChatText = StringResources.ChatAnswer_NoResultTip;
            }

            _currentChat.IsValidResp = true;

            // The append runs through Dispatcher.Invoke because Conversations is bound to the UI.
            // It is skipped when the last card is already a no-result card, so consecutive empty
            // answers show one card.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                //防止EnterStreamResChat事件中出现问题
                if (ChatType.Null != Conversations?.LastOrDefault()?.ChatType)
                {
                    Conversations.Add(_currentChat);
                }
            });

            Logs.Log($"ChatPanelVM LocalCreateNoResultCard End");
        }

        /// <summary>
        /// 处理需要前往AI助理与知识库下载页面时的卡片数据
        /// </summary>
        /// <param name="answerStoreModel"></param>
        private void CreateStoreDownloadCard(ChatAnswerStoreModel answerStoreModel)
        {
            Logs.Log($"ChatPanelVM CreateStoreDownloadCard Begin");

            if (answerStoreModel == null)
            {
                return;
            }

            // The store card replaces _currentChat and is always typed StoreDownload. Like the
            // other builders, it is not appended when the last card already has the same type.
            _currentChat = answerStoreModel;
            _currentChat.ChatType = ChatType.StoreDownload;
            _currentChat.IsValidResp = true;
            // 防止EnterStreamResChat事件中出现问题
            if (ChatType.StoreDownload != Conversations?.LastOrDefault()?.ChatType)
            {
                Conversations.Add(_currentChat);
            }

            Logs.Log($"ChatPanelVM CreateStoreDownloadCard End");
        }
        #endregion

        #region Chat模块方法

        /// <summary>
        /// 设置需要发送的附件
        /// </summary>
        /// <param name="fileModel">文件数据</param>
        /// <param name="isCheck">文件的设备类型</param>
        public void SetLocalFileToInputBox(FileModel fileModel, bool isCheck = true)
        {
            // Keeps at most one local attachment. With isCheck false, the file is removed from the
            // list, which is how unchecking works. Otherwise a file is refused with a warning
            // toast when one is already selected or when FileHelper reports it larger than 100 MB.
            Logs.Log($"ChatPanelVM SetLocalFileToInputBox Begin");
            // The unchecking path runs only when the list is non-empty; unchecking with an empty
            // list falls through to the checks below.
            if (!isCheck && LocalFileListData.Count > 0)
            {
                // 在已选择文件列表查找相同文件，存在则删除，不存在则保留
                LocalFileListData.Remove(fileModel);
                return;
            }

            if (LocalFileListData?.Count > 0)
            {
                ToastModel toast = new ToastModel()
                {
                    ToastType = ToastType.Warm,
                    Content = StringResources.Select_Up_To_Document,
                };
                EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                // The rejected file is unchecked so the picker does not show it as selected.
                fileModel.IsChecked = false;
                return;
            }
            if (LocalFileListData != null && LocalFileListData.Count > 0)
            {
                var existingFile = LocalFileListData?.FirstOrDefault(item => string.Equals(item.FileName, fileModel.FileName, StringComparison.OrdinalIgnoreCase));
                if (existingFile != null)
                {
                    // 如果存在相同类型的文件，先进行删除操作
                    LocalFileListData.Remove(existingFile);

                    if (LocalFileListData == null && LocalFileListData.Count == 0)
                    {
                        IsShowLocalFileList = true;
                        IsShowCloudFileList = false;
                    }

                    return;
                }
            }

            // Selecting a local file switches the intent to cloud document chat.
            _chatIntention = ChatIntention.CLOUD_DOC_CHAT;
            fileModel.IsChecked = true;

            if (!FileHelper.IsFileSizeGreaterThan100MB(fileModel.Path))
            {
                LocalFileListData.Add(fileModel);
            }
            else
            {
                ToastModel toast = new ToastModel()
                {
                    ToastType = ToastType.Warm,
                    Content = StringResources.Tip_FileSize_Tip,
                };
                EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                return;
            }

            // Sending is enabled once a file is attached, and the max-length hint is hidden, since
            // the attachment can be sent without typed text.
            if (LocalFileListData != null && LocalFileListData.Count > 0)
            {
                IsEnableSend = true;
                IsShowMaxLength = false;
            }
            IsShowLocalFileList = true;
            IsShowCloudFileList = false;
            Logs.Log($"ChatPanelVM SetLocalFileToInputBox End");
        }
        /// <summary>
        /// 处理问答消息的文案
        /// </summary>
        /// <returns>拼接后的文案数据</returns>
        private ChatAnswerLocalModedl CreateChatLocalAnswerData()
        {
            // Builds the question card from the prepared _sendPEName and the current BitmapImage,
            // recording whether cloud mode was on at build time. IsShowChatAskImage is true
            // exactly when an image is present.
            ChatAnswerLocalModedl resultModel = new ChatAnswerLocalModedl()
            {
                ChatText = _sendPEName,
                ImageData = BitmapImage,
                Image = BitmapImage,
                IsUseCloud = IsUseCloudMark,
            };

            //用于判断pe选中状态
            if (BitmapImage is not null)
            {
                resultModel.IsShowChatAskImage = true;
            }
            else
            {
                resultModel.IsShowChatAskImage = false;
            }

            //为了规避在输入框输入文字显示/关闭问题
            InputTextTip = StringResources.Text_PlaceHolder;

            return resultModel;
        }
        /// <summary>
        /// Returns a JSON string of AIGC metadata used as the export attribute. ContentID is the
        /// SentenceId of the first conversation card whose text exactly equals info, or an empty
        /// string if none matches. Time is the local clock formatted to milliseconds.
        /// </summary>
        public string GenerateAttribute(string info)
        {
            string id = string.Empty;
            var model = Conversations.Where(f => f.ChatText == info).FirstOrDefault();
            if (model is not null)
            {
                id = model.SentenceId;
            }
            ExtendFiledEntity extendFields = new ExtendFiledEntity()
            {
                Notify = "Content may be edited by user",
                AIGC = new ExtendFieldDetail()
                {
                    ServiceProvider = "Sample Assistant",
                    Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    ContentID = id,
                }
            };
            return JsonSerializeAssist.SerializeByJsonNet(extendFields);
        }
        /// <summary>
        /// 导出功能
        /// </summary>
        /// <param name="chatSelectFile"></param>
        /// <param name="chatBase"></param>
        /// <param name="isDetailPage"></param>
        private void ExportFile(ChatSelectFileIconType chatSelectFile, string chatBase, bool isDetailPage = false)
        {
            Logs.Log($"ChatPanelVM ExportFile Start");
            // The folder dialog is modal and is disposed by the using block. Cancelling it skips
            // the export and the tip entirely.
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = $"{StringResources.Select_Export_Folder}";
                dialog.ShowNewFolderButton = true;

                // 显示文件夹选择对话框
                DialogResult result = dialog.ShowDialog();

                // 检查是否点击了确定
                if (result == DialogResult.OK)
                {
                    // 获取选择的文件夹路径
                    string folderPath = dialog.SelectedPath;

                    var attributeValue = GenerateAttribute(chatBase);
                    // Only PDF is exported as PDF; every other icon type goes to Word.
                    if (chatSelectFile == ChatSelectFileIconType.PDF)
                    {
                        ExportTextToPdf(folderPath, chatBase, attributeValue);
                    }
                    else
                    {
                        // ExportTextToWord is async void, so failures are logged inside it and
                        // never reach this method.
                        ExportTextToWord(chatBase, folderPath, attributeValue);
                    }
                    // On the detail page, success is shown through the main window toast; in the
                    // chat panel, the inline tip is used instead.
                    if (isDetailPage)
                    {
                        VMLocator.Instance.MainVM.ShowToastControl(ToastType.Success, StringResources.Tip_Export_Successful);
                    }
                    else
                    {
                        ShowTxtTipFunction?.Invoke(this, ChatTipInfoType.Export);
                        IsShowTextTip = true;
                    }
                }
            }
            Logs.Log($"ChatPanelVM ExportFile End");
        }
        private async void ExportTextToWord(string text, string outputPath1, string attributeValue)
        {
            try
            {
                await DravoVel.Framework.Office.PDFMaster.ExportToWord(text, outputPath1, attributeValue);
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatPanelVM ExportTextToWord" + ex.ToString());
            }
        }
        /// <summary>
        /// 设置输入框的文案
        /// </summary>
        private bool SetChatInputText()
        {
            // Prepares _sendPEName, the text shown on the question card, from the template name,
            // _transmitInputText and InputText. Returns false only when no template button is
            // shown and both the transmit text and InputText are blank.
            Logs.Log($"ChatPanelVM SetChatInputText Start");
            if (string.IsNullOrWhiteSpace(_transmitInputText))
            {
                // An empty transmit text falls back to the template name, except for the painter
                // template, which uses the wallpaper tip.
                if (TemplateName == StringResources.ChatTemplate_Painter_Master)
                {
                    _transmitInputText = StringResources.InputBox_SetDesktopWallpaperTip;
                }
                else
                {
                    _transmitInputText = TemplateName;
                }
            }

            // A non-empty _sendPEName left from an earlier step overrides the transmit text.
            if (!string.IsNullOrEmpty(_sendPEName))
            {
                _transmitInputText = _sendPEName;
            }

            if (!IsShowTemplateBtnToInputBox)
            {
                _sendPEName = _transmitInputText;
                if (string.IsNullOrWhiteSpace(_transmitInputText) && string.IsNullOrWhiteSpace(InputText))
                {
                    return false;
                }
            }
            else
            {
                // With the template button shown, the card text combines template and input. For
                // example, template Translate with input hello gives "Translate : hello", while
                // input equal to the template name, ignoring case, gives just the template name.
                if (!string.IsNullOrEmpty(_transmitInputText))
                {
                    if (string.Equals(TemplateName, _transmitInputText, StringComparison.OrdinalIgnoreCase))
                    {
                        _sendPEName = TemplateName;
                    }
                    else
                    {
                        _sendPEName = $"{TemplateName} : {_transmitInputText}";
                    }
                }
                else
                {
                    _sendPEName = TemplateName;
                }
            }

            if(TemplateName == StringResources.ChatTemplate_DocumentPolishing || TemplateName == StringResources.ChatTemplate_CommercialTranslation)
            {
                InputTextTip = StringResources.TextInputTip_DocumentPolishing;
            }

            // Outside the polishing and translation templates, an empty card text falls back to
            // the raw InputText for both fields.
            if (TemplateName != StringResources.ChatTemplate_DocumentPolishing && TemplateName != StringResources.ChatTemplate_CommercialTranslation && string.IsNullOrEmpty(_sendPEName))
            {
                _sendPEName = InputText;
                _transmitInputText = InputText;
            }

            Logs.Log($"ChatPanelVM SetChatInputText End");
            return true;
        }
        /// <summary>
        /// 设置选中推荐文案
        /// </summary>
        public void SetSelectCloudAssistantBox(string name)
        {
            // Marks the named cloud assistant as the only checked one and resets the input box for
            // it. Four known template names each set their own intent, type string and input tip.
            // Any other name keeps the previous _chatIntention and _type.
            Logs.Log($"ChatPanelVM SetSelectCloudAssistantBox Start");

            // The Select calls are used only for their side effects; ToList forces them to run
            // over every item.
            CloudTemplateDataList.Select(item =>
            {
                item.IsChecked = false;
                return item;
            }).ToList();
            CloudTemplateDataList.Where(item => item.AssistantName == name).Select(item =>
            {
                item.IsChecked = true;
                return item;
            }).ToList();

            _sendPEName = string.Empty;
            TemplateName = name;
            IsShowTemplateBtnToInputBox = false;
            InputText = string.Empty;
            IsShowMaxLength = false;
            IsEnableSend = true;
            _isPEDevice = false;
            CloudTemplateName = name;
            if (name == StringResources.ChatTemplate_DocumentSummary)
            {
                _chatIntention = ChatIntention.CLOUD_DOC_CHAT;
                _type = ChatIntention.CLOUD_DOC_CHAT.ToString();
                IsShowAnnex = true;
                IsShowImage = false;
                IsTemplateOperate = true;
                InputTextTip = StringResources.TextInputTip_Document;
            }
            else if (name == StringResources.ChatTemplate_DocumentPolishing)
            {
                IsTemplateOperate = true;
                _chatIntention = ChatIntention.RETOUCH_SUGGESTION;
                _type = ChatIntention.RETOUCH_SUGGESTION.ToString();
                IsShowAnnex = true;
                IsShowImage = false;
                IsTemplateOperate = true;
                InputTextTip = StringResources.TextInputTip_DocumentPolishing;
            }
            else if (name == StringResources.ChatTemplate_CommercialTranslation)
            {
                IsTemplateOperate = true;
                _chatIntention = ChatIntention.BUSINESS_TRANSLATION;
                _type = ChatIntention.BUSINESS_TRANSLATION.ToString();
                IsShowAnnex = true;
                IsShowImage = false;
                IsTemplateOperate = true;
                InputTextTip = StringResources.TextInputTip_DocumentPolishing;
            }
            else if (name == StringResources.ChatTemplate_DocumentContinuation)
            {
                _chatIntention = ChatIntention.TEXT_GENERATOR;
                _type = ChatIntention.TEXT_GENERATOR.ToString();
                IsTemplateOperate = true;
                IsShowAnnex = true;
                IsShowImage = false;
                IsTemplateOperate = true;
                InputTextTip = StringResources.TextInputTip_DocumentPolishing;
            }

            // Even after the reset above enables sending, it is turned back off while no cloud
            // file is attached.
            if (CloudFileListData.Count == 0)
            {
                IsEnableSend = false;
            }
            VMLocator.Instance.OnClearTextFunction(true);
            Logs.Log($"ChatPanelVM SetSelectCloudAssistantBox End");
        }

        #endregion

        #region Chat Detail模块
        /// <summary>
        /// 处理历史记录卡片的内容和信息
        /// </summary>
        /// <param name="talkModel"></param>
        public void ShowHistoryFunction(HistoryTalkModel talkModel)
        {
            // Rebuilds the conversation from a saved session. Replies to one question are grouped;
            // a group of two or more goes through AddHistoryToConversations with a shared
            // ChatGroupID and IsRegenerate set, while a lone reply is added directly. For example,
            // Q1 A1 A2 Q2 A3 groups A1 and A2, then adds Q2, then adds A3 as the last card.
            Logs.Log($"ChatPanelVM ShowHistoryFunction Start");
            // The current cards, the multi-answer map and the asked-file list are replaced, so
            // nothing from the previous chat survives.
            Conversations.Clear();
            _multipleConversations = new Dictionary<string, List<ChatBaseModel>>();
            _askFileListData = new ObservableCollection<FileModel>();
            //记录系统消息集合
            List<SentenceList> systemList = new List<SentenceList>();

            //记录所有消息的数据集合
            List<SentenceList> allChatList = new List<SentenceList>();

            //将系统消息卡片追加至卡片显示集合
            void AddSystemCardToConversation()
            {
                allChatList.AddRange(systemList);
                systemList.Clear();
            }

            try
            {
                // 问答记录数量
                int chatRecordNum = 0;
                // 分组唯一标识
                var chatGroupID = string.Empty;
                
                List<ChatBaseModel> chatBases = new List<ChatBaseModel>();
                // System messages are buffered and flushed when the next user message arrives or
                // the loop ends, so allChatList keeps the session order.
                foreach (var item in talkModel.SessionList)
                {
                    if (item.Type == InterlocutorType.USER)
                    {
                        //将系统消息卡片追加至卡片显示集合
                        if (systemList.Count > 0)
                        {
                            AddSystemCardToConversation();
                        }
                        allChatList.Add(item);
                    }
                    else
                    {
                        systemList.Add(item);
                    }
                }

                //将系统消息卡片追加至卡片显示集合
                if (systemList.Count > 0)
                {
                    AddSystemCardToConversation();
                }
                systemList.Clear();

                foreach (var item in allChatList)
                {
                    if (item.Type == InterlocutorType.USER)
                    {
                        // A new question closes the previous group. Two or more replies go out as
                        // a regenerate group, exactly one goes out as a plain card, and zero adds
                        // nothing.
                        if (chatRecordNum > 1)
                        {
                            chatRecordNum = 0;
                            AddHistoryToConversations(chatGroupID, chatBases);
                            chatGroupID = string.Empty;
                            chatBases = new List<ChatBaseModel>();
                        }
                        else if (chatRecordNum == 1)
                        {
                            chatRecordNum = 0;
                            if (chatBases.Count > 0)
                            {
                                chatBases[0].IsLast = false;
                                PageConversationsAdd(chatBases[0]);
                            }
                            chatGroupID = string.Empty;
                            chatBases = new List<ChatBaseModel>();
                        }

                        ChatAskNormalModel chatAsk = new ChatAskNormalModel();
                        chatAsk.ChatText += item.Name;
                        chatAsk.IsEnd = true;
                        chatAsk.IsCheckedPreview = false;
                        chatAsk.IsShowChatAskImage = false;
                        chatAsk.IsLast = false;
                        PageConversationsAdd(chatAsk);
                    }
                    else
                    {
                        chatRecordNum++;
                        ChatAnswerNormalModel chatAnswer = new ChatAnswerNormalModel();
                        chatAnswer.ChatText += item.Name;
                        chatAnswer.IsEnd = true;
                        chatAnswer.IsValidResp = true;
                        chatAnswer.IsLast = false;
                        chatAnswer.IsCheckedPreview = false;
                        // Each replayed answer gets a fresh SentenceId, and the first answer of a
                        // group creates the group id that the following answers reuse.
                        chatAnswer.SentenceId = Guid.NewGuid().ToString();
                        if (string.IsNullOrEmpty(chatGroupID))
                        {
                            chatAnswer.ChatGroupID = Guid.NewGuid().ToString();
                            chatGroupID = chatAnswer.ChatGroupID;
                        }
                        else
                        {
                            chatAnswer.ChatGroupID = chatGroupID;
                        }
                        chatBases.Add(chatAnswer);
                        // Once a group holds a second answer, every answer in it is marked
                        // regeneratable.
                        if (chatBases.Count > 1)
                        {
                            chatBases.ForEach(chatBase =>
                            {
                                chatBase.IsRegenerate = true;
                            });
                        }
                    }
                }

                // The trailing group is handled the same way, except that its shown answer (a lone
                // final answer or the group's last) is marked IsLast so it is shown as the newest card.
                if (chatRecordNum > 1)
                {
                    chatRecordNum = 0;
                    AddHistoryToConversations(chatGroupID, chatBases);
                    chatBases[chatBases.Count - 1].IsLast = true;
                }
                else if (chatBases.Count > 0)
                {
                    chatBases[0].IsLast = true;
                    PageConversationsAdd(chatBases[0]);
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatPanelVM ShowHistoryFunction" + ex.Message);
            }
            Logs.Log($"ChatPanelVM ShowHistoryFunction End");
        }
        #endregion

        #region 历史记录卡片公共处理
        /// <summary>
        /// 设置内容不再提示
        /// </summary>
        public void ShowDocumentNextReminderCommand(bool isRemind)
        {
            // Stores the reminder choice in the app configuration as IsShowAboutKB.
            AppConfiguration.Instance.IsShowAboutKB = isRemind;
        }
        #endregion
    }
}
