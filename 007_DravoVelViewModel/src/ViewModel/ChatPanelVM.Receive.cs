/*
 * Handles each streamed chunk of an answer for the chat panel. ChatWaitingReceiveHandler first
 * adds a blank card for the request's sentence id to Conversations, or to CloudConversations when
 * cloud mode is on. ChatNormalReceive then takes every chunk in turn: it drops chunks after a
 * manual stop and most errors, and removes an empty trailing card. By ChatType, it either appends
 * the chunk to the open card in _currentChat, when that card already has the matching model type,
 * or makes the chunk the new card. It then applies safety replacement, end flags, a no-result
 * card, validity, group ids and the end-of-answer reset. _currentChat, _files, _relavantFiles,
 * _lastSentenceId, _isHaveTips, _firstSessionId and _isRegenerate persist from one chunk to the
 * next.
 */
using Microsoft.Win32;
using DravoVel.Framework;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Applet;
using DravoVel.Model.Entity.Chat;
using DravoVel.Model.Entity.Device;
using System.Windows;
using System.IO;
using System.Windows.Forms;
using DravoVel.Assist;
using System.Diagnostics;
using DravoVel.Localization;
using DravoVel.Framework.Notify;
using Microsoft.Windows;
using ApplicationModel = System.Windows.Application;
using DravoVel.Framework.Configuration;
using DravoVel.Communication;
using DravoVel.Assist.Native;
using System.Drawing;
using DravoVel.Assist.BaiYing;

using DravoVel.Assist.EvritraId;
using DravoVel.Model.Data;
using System.Threading.Tasks;

using DravoVel.ViewModel.Global;


namespace DravoVel.ViewModel.ViewModel;

public partial class ChatPanelVM : VMBase
{
    private async Task ChatNormalReceive(EntityResult<ChatBaseModel> result)
    {
        // Set before the stop check, so the view is asked to scroll even for a chunk that is then
        // dropped.
        IsScrollToEnd = true;
        // After a manual stop every later chunk is ignored and the conversation is left as it was.
        if (_isManualStop)
        {
            Logs.Log($"ChatPanelVM ChatNormalReceive Manual stop");
            return;
        }

        if (result.HasError)
        {
            Logs.Log("ChatPanelVM ChatNormalReceive Error");
            // A safety-terminated error is not dropped. Its result is forced to ChatType.Null,
            // creating an empty model if none came, so the switch below builds a no-result card.
            // Every other error code returns here.
            if (result.ErrorCode == EntityResultErrorCode.ConversationSafetyTerminated)
            {
                if (result.Result == null)
                {
                    result.Result = new ChatBaseModel();
                    result.Result.ChatType = ChatType.Null;
                }
                else
                {
                    result.Result.ChatType = ChatType.Null;
                }

            }
            else
            {
                return;
            }
        }
        var chat = result.Result;

        // A null chunk counts as not valid here, and the status is left unchanged.
        if (chat?.IsValidResp ?? false)
        {
            ChatStatus = ChatMessageStatus.Requesting;
            Logs.Log($"ChatPanelVM ChatNormalReceive Chat responding");
        }


        // Runs only while the open card's runtime type is exactly ChatBaseModel, as with the blank
        // card from ChatWaitingReceiveHandler. If the trailing card is empty it is removed so the
        // real answer can take its place. With a Count of 1 the index is 0 and nothing is removed,
        // so the first entry is never deleted here.
        if (typeof(ChatBaseModel).Equals(_currentChat.GetType()))
        {
            int lastConversationNo = Conversations.Count - 1;
            Logs.Log($"ChatPanelVM ChatNormalReceive Delete index: {lastConversationNo}");
            if (lastConversationNo > 0 && string.IsNullOrEmpty(Conversations[lastConversationNo].ChatText) && lastConversationNo >= 0)
                Conversations.RemoveAt(lastConversationNo);
        }


        // A tips card sets _isHaveTips, which raises the first-session limit below. A tips card
        // that follows the supplementary-questions type ends the handling here, before any card is
        // made.
        if (result.Result.IsTipsCard)
        {
            if (_lastSentenceType == ChatType.FivemTiSupplementaryQuestions)
            {
                return;
            }

            _isHaveTips = true;
        }
        else
        {
            if (_isHaveTips)
            {
                // In extreme mode the answer counts as the first session while Conversations holds
                // at most 3 entries if a tips card was seen, otherwise at most 2. A null
                // Conversations gives false, so nothing is marked.
                if (StateManager.IsNeedSetExtremeMode)
                {
                    if (Conversations?.Count <= 3)
                    {
                        _firstSessionId = _currentChat.SentenceId;
                        _currentChat.IsFirstSession = true;
                    }
                }
            }
            else if (StateManager.IsNeedSetExtremeMode)
            {
                if (Conversations?.Count <= 2)
                {
                    _firstSessionId = _currentChat.SentenceId;
                    _currentChat.IsFirstSession = true;
                }
            }

            // Later chunks with the saved sentence id keep IsFirstSession even once the count
            // limit no longer holds.
            if (_currentChat.SentenceId == _firstSessionId)
            {

                _currentChat.IsFirstSession = true;
            }
        }

        // From here chat is dereferenced without a null check, so only the error path above
        // guarantees a result.
        ChatType type = chat.ChatType;
        switch (type)
        {
            case ChatType.Chat:
                // A new sentence id starts a new answer. Its files are collected in new lists, so
                // the previous card keeps its own.
                if (_lastSentenceId != chat.SentenceId)
                {
                    _files = new List<FileModel>();
                    _relavantFiles = new List<FileModel>();
                    _lastSentenceId = chat.SentenceId;
                }
                //RAG按照需求，只显示2条相关文件
                if (chat.Files?.Count > 0)
                {
                    // Each chunk adds at most its first two files to the relevant list but all of
                    // them to _files. Two chunks of 5 files each give 4 relevant files and 10
                    // files.
                    IEnumerable<FileModel> relevantFiles = chat.Files.Take(2);
                    _relavantFiles.AddRange(relevantFiles);
                    _files.AddRange(chat.Files);
                }
                // Later chunks append text to the open card. The first chunk becomes the card
                // itself and takes this answer's file lists.
                if (_currentChat is ChatAnswerNormalModel)
                {
                    ChatAnswerNormalModel cam = _currentChat as ChatAnswerNormalModel;
                    if (_files.Count > 0)
                    {
                        // The files come with the answer's last chunk. A new list is what makes
                        // the card notify its view, and that chunk's HasRelevant goes to the card.
                        cam.Files = new List<FileModel>(_files);
                        cam.HasRelevant |= chat.HasRelevant;
                        _currentChat = cam;
                    }
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    // The new card holds the _files and _relavantFiles list objects themselves, so
                    // files added by later chunks of the same sentence appear on this card too.
                    _currentChat = chat;
                    _currentChat.Files = _files;
                    _currentChat.RelavantFiles = _relavantFiles;
                    Conversations.Add(_currentChat);
                }

                // AutoPlayVidoe runs for every chunk of this type, not only the first.
                AutoPlayVidoe(chat);

                break;
            case ChatType.Image:
                // A later image chunk only resets ImagePath to the prompt text. The first chunk
                // becomes a cloud card whose text is that prompt.
                if (_currentChat is ChatAnswerImageModel)
                {
                    (_currentChat as ChatAnswerImageModel).ImagePath = StringResources.Prompt_Image;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsUseCloud = true;
                    _currentChat.ChatText = StringResources.Prompt_Image;
                    Conversations.Add(_currentChat);
                }
                break;
            case ChatType.Relevant:
                // Later relevant chunks append their file list to the open card. If the card's
                // FileList is null nothing is added and no new list is made.
                ChatAnswerRelevantModel crm = _currentChat as ChatAnswerRelevantModel;
                if (crm != null)
                {
                    ChatAnswerRelevantModel arm = chat as ChatAnswerRelevantModel;
                    if (arm?.FileList?.Count > 0)
                    {
                        crm.FileList?.AddRange(arm.FileList);
                    }
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }

                break;
            case ChatType.WidgetResolved:
                // Later chunks append text and take the newest Resolved value.
                if (_currentChat is ChatWidgetResolvedModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                    (_currentChat as ChatWidgetResolvedModel).Resolved = (chat as ChatWidgetResolvedModel).Resolved;
                }
                else
                {
                    // The new card is marked ended at once. Because the card and the chunk are the
                    // same object, setting IsEnd from chat.IsEnd after the switch keeps it true.
                    chat.IsEnd = true;
                    _currentChat = chat;
                    chat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }

                break;
            case ChatType.Magic:
                // Each magic chunk's File is collected into FileList. The first entry becomes
                // WidgetName and the second becomes AnwserText: after chunks carrying "a" and then
                // "b", WidgetName is "a" and AnwserText is "b".
                if (_currentChat is ChatMagicModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                    var cmm = (ChatMagicModel)_currentChat;
                    var temp = (ChatMagicModel)chat;
                    if (cmm.FileList == null)
                    {
                        cmm.FileList = new List<string>();
                    }

                    if (temp.File != null)
                    {  //临时头像卡片不是这种结构
                        cmm.FileList.Add(temp.File);
                    }

                    cmm.WidgetName = cmm.FileList.Count > 0 ? cmm.FileList.ElementAt<string>(0) : null;
                    cmm.AnwserText = cmm.FileList.Count > 1 ? cmm.FileList.ElementAt<string>(1) : null;
                }
                else
                {
                    // The first chunk starts a fresh FileList and sets only WidgetName. AnwserText
                    // is filled only when a later chunk brings a second entry.
                    _currentChat = chat;
                    var cmm = (ChatMagicModel)_currentChat;
                    cmm.FileList = new List<string>();
                    if (cmm.File != null)
                    {
                        //临时头像卡片不是这种结构
                        cmm.FileList.Add(cmm.File);
                    }
                    cmm.WidgetName = cmm.FileList.Count > 0 ? cmm.FileList.ElementAt<string>(0) : null;
                    Conversations.Add(_currentChat);
                }
                break;
            case ChatType.TemporaryAvatar:
                CreateTemporaryAvatarCard(chat as ChatTemporaryAvatarModel);
                break;

            case ChatType.ExitTemporaryAvatar:
                CreateExitTemporaryAvatarCard(chat as ChatAnswerExitTemporaryAvatarModel);
                break;

            case ChatType.EmailSummary:
                // For this and the document, translation, slide-index and polishing cards, a later
                // chunk that carries files replaces the card's Files instead of adding to them,
                // and its text is appended.
                if (_currentChat is ChatAnswerEmailSummaryModel)
                {
                    if (chat.Files?.Count > 0)
                    {
                        _currentChat.Files = chat.Files;
                    }
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    // The new email card takes _inviteList as its file paths. _roundContent then
                    // holds the card's full text so far after each chunk.
                    _currentChat.EmailFilePaths = _inviteList;
                    Conversations.Add(_currentChat);
                }

                _roundContent = _currentChat.ChatText;
                AutoPlayVidoe(chat);
                break;

            case ChatType.Null:
                AutoPlayVidoe(chat);
                // The null chunk goes to CreateNoResultCard, which also covers the
                // safety-terminated error.
                CreateNoResultCard(chat as ChatAnswerNullModel);
                break;

            // Meeting-invitation cards are checked later for ending with blank text, like plain
            // chat answers.
            case ChatType.MeetingInvitation:
                if (_currentChat is ChatAnswerMeetingInvitationModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    Conversations.Add(_currentChat);
                }

                AutoPlayVidoe(chat);
                break;

            case ChatType.DeviceListPerformance:
                // For each device card type below, the first chunk becomes a card marked valid and
                // later chunks of the same model type only append text.
                if (_currentChat is ChatAnswerDeviceListPerformanceModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;

            case ChatType.DevicePerformance:
                if (_currentChat is ChatAnswerDeviceModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;
            case ChatType.DeviceDolby:
                if (_currentChat is ChatAnswerDeviceDolbyModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                    // Each later chunk copies the toggle status from the open Dolby card into
                    // DolbyIsenabled. It becomes null when the card has no main toggle button.
                    var cadd = _currentChat as ChatAnswerDeviceDolbyModel;
                    DolbyIsenabled = cadd.MainToggleButton?.Status;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;

            case ChatType.DeviceUSB:
                if (_currentChat is ChatAnswerDeviceUSBModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;

            case ChatType.DeviceMicrophone:
                // The native device layer is initialised before each read. The microphone fields
                // are filled from the microphone mute and volume getters.
                LocalDeviceNative.Init();
                if (_currentChat is ChatAnswerDeviceMicrophoneModel)
                {
                    // Each chunk replaces Device with a fresh reading, so the card shows the
                    // values from its latest chunk.
                    _currentChat.Device = new DeviceInfo
                    {
                        Microphone_IsMute = LocalDeviceNative.GetCurrentMicrophoneMute(),
                        Microphone_Volume = LocalDeviceNative.GetCurrentMicrophoneVolume(),
                    };
                    _currentChat.ChatText += chat.ChatText;

                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    _currentChat.Device = new DeviceInfo
                    {
                        Microphone_IsMute = LocalDeviceNative.GetCurrentMicrophoneMute(),
                        Microphone_Volume = LocalDeviceNative.GetCurrentMicrophoneVolume(),
                    };
                    Conversations.Add(_currentChat);
                }


                break;

            case ChatType.DeviceSwitch:
                if (_currentChat is ChatAnswerDeviceSwitchModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;

            case ChatType.DeviceHardware:
                if (_currentChat is ChatAnswerHardwareInfoModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;

            case ChatType.DualFusion:
                CreateDualFusionCard(chat as ChatAnswerDualFusionModel);
                break;

            case ChatType.ExitDualFusion:
                CreateExitDualFusionCard(chat as ChatAnswerExitDualFusionModel);
                break;
            // A text-button chunk shares the battery branch, so it either opens a battery card or
            // appends to one.
            case ChatType.TextButton:// 电量卡片的首个片段（DataToEntityParser）
            case ChatType.DeviceBattery:
                if (_currentChat is ChatAnswerDeviceBatteryModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;

            case ChatType.DocSummary:
                if (_currentChat is ChatAnswerDocumentSummaryModel)
                {
                    if (chat.Files?.Count > 0)
                    {
                        _currentChat.Files = chat.Files;
                    }
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    Conversations.Add(_currentChat);
                }
                AutoPlayVidoe(chat);
                break;
            case ChatType.Translation:
                if (_currentChat is ChatAnswerTranslationModel)
                {
                    if (chat.Files?.Count > 0)
                    {
                        _currentChat.Files = chat.Files;
                    }
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    Conversations.Add(_currentChat);
                }
                AutoPlayVidoe(chat);
                break;

            case ChatType.PPTIndex:
                if (_currentChat is ChatAnswerPPTIndexModel)
                {
                    if (chat.Files?.Count > 0)
                    {
                        _currentChat.Files = chat.Files;
                    }
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                AutoPlayVidoe(chat);
                break;

            case ChatType.DeviceCompleteSetup:
                if (_currentChat is ChatAnswerCompleteSetupDeviceModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;

            case ChatType.DocRefine:
                if (_currentChat is ChatAnswerDocumentPolishingModel)
                {
                    if (chat.Files?.Count > 0)
                    {
                        _currentChat.Files = chat.Files;
                    }
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    Conversations.Add(_currentChat);
                }

                AutoPlayVidoe(chat);
                break;

            // Every chunk of this type adds a new card; none are merged.
            case ChatType.DevicePeripheralModes:
                _currentChat = chat;
                _currentChat.IsValidResp = true;
                Conversations.Add(_currentChat);
                break;

            case ChatType.Switch_To_Cloud:
                if (_currentChat is ChatAnswerLocalModelCloseModel)
                {
                    _currentChat.ChatText += chat.ChatText;
                }
                else
                {
                    _currentChat = chat;
                    _currentChat.IsValidResp = true;
                    Conversations.Add(_currentChat);
                }
                break;
            case ChatType.DevicePE://设备转计算机外设，增加二级菜单节点
                // Adds no card. The open card is marked not valid, but the validity check after
                // the switch sets it again when this chunk has text. A non-null intents list from
                // the chunk replaces _intentsList.
                if (chat is DeviceToPEModel)
                {
                    _currentChat.IsValidResp = false;
                    var p = (DeviceToPEModel)chat;
                    if (p.IntentsList != null)
                    {
                        _intentsList=new ShowPEType();
                        _intentsList = p.IntentsList;
                    }
                }
                break;

            case ChatType.DeviceToAskCard://设备问答提到开机问卡片，增加二级菜单节点
                if (chat is DeviceToAskCardModel)
                {
                    _currentChat.IsValidResp = false;
                    var t = (DeviceToAskCardModel)chat;
                    if (t.Content != null)
                    {
                        // Service labels are chosen when the enclosure type is empty, or when it
                        // contains "notebook" and the family is null or contains the family
                        // string. Otherwise device-assistant labels are chosen, for example when
                        // the enclosure type is "desktop". Nothing changes when Content is null.
                        if ((t.Content?.EnclosureType?.Contains("notebook") == true &&
                            t.Content?.Family?.Contains("ThinkPad") != false) ||
                            string.IsNullOrEmpty(t.Content?.EnclosureType))
                        {
                            AskServiceAssistant = StringResources.Ask_CardHelpOpen_Service;
                            AskServiceAssistantTag = StringResources.ChatTemplate_Service;
                        }
                        else
                        {
                            AskServiceAssistant = StringResources.Device_Assistant_Three;
                            AskServiceAssistantTag = StringResources.DeviceMode;
                        }
                    }
                }
                break;

            case ChatType.EnableLocalModelWidget://启动本地问答卡片
                _currentChat = chat;
                _currentChat.IsValidResp = true;
                // Ended at once, and because the card is the chunk itself, setting IsEnd from
                // chat.IsEnd after the switch keeps it ended.
                _currentChat.IsEnd = true;//防止出入本线以外的内容
                Conversations.Add(_currentChat);
                break;

            case ChatType.DeviceMaintenceInfo:// 保修信息卡片（C_AskToOperateDevice）
            case ChatType.TipsCard:// 提示卡片（ChatDataToTipCardModel）
            case ChatType.ReminderRestartDevice:
                // These types never merge. Each chunk is added as its own card.
                _currentChat = chat;
                Conversations.Add(chat);
                break;
            case ChatType.DocumentSummaryEmptyFile:
                _currentChat = chat;
                Conversations.Add(chat);
                break;

            case ChatType.BaiyingService:
                _currentChat = chat;
                Conversations.Add(chat);
                // Only a chunk whose text equals the jump resource string opens the service
                // protocol URI. The URI carries AccountManager.Token and is opened through
                // ShellExecute on a worker thread, so the UI thread is not held.
                if (StringResources.Disk_Shop_JumpBaiyingService.Equals(chat.ChatText))
                {
                    _ = Task.Run(() =>
                    {
                        string baiYingURL = "byo://service?realm=support.example&lidtoken=" + AccountManager.Token + "&casesensitive=true";
                        AppConfiguration.ShellExecute(IntPtr.Zero, "open", baiYingURL, "", "", 1);
                        Logs.Log("ChatPanelVM BaiyingService opened");
                    });
                }
                break;

            case ChatType.BaiyingOnline:
                _currentChat = chat;
                Conversations.Add(chat);
                //跳转在线技术人员
                if (StringResources.Disk_Online.Equals(chat.ChatText))
                {
                    // The launcher is started on a worker thread from the path BaiYingHelper
                    // returns. A failure to start is logged and otherwise ignored, and the card
                    // stays in place.
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            Process.Start(BaiYingHelper.GetBaiyingPath() + "EvritraBaiyingLauncher.exe", "-customerService");
                        }
                        catch (Exception e)
                        {
                            Logs.Log($"DravoVelStartup StartupLLM Exception: {e.Message}");
                        }

                    });
                }
                break;

            case ChatType.PPTGenerate:
                // Only the end chunk is used. Its text is copied from the last conversation before
                // it is added, and that text opens the AIPPT applet. For earlier chunks
                // _currentChat stays the previous card, so the steps after the switch act on that
                // card.
                if (chat.IsEnd)
                {
                    chat.ChatText = Conversations?.LastOrDefault()?.ChatText;
                    _currentChat = chat;
                    OpenApplet(AppletType.AIPPT.ToString(), chat.ChatText);
                    Conversations?.Add(_currentChat);
                }

                break;
            case ChatType.FivemTiSupplementaryQuestions:
                if (chat.IsEnd)
                {
                    // As with slide generation, only the end chunk adds a card. It also publishes
                    // the homepage five-minute card notification.
                    _currentChat = chat;
                    Conversations?.Add(_currentChat);
                    EventAggregator.Instance.Publish("Notify_ShowHomepage5MinsCard");
                }
                break;
        }

        // A safety result removes the first conversation with this sentence id when Clear is set.
        // The open card's text is then replaced by the safety text, even if that card was the one
        // removed.
        if (chat.Safety != null)
        {
            var item = Conversations.FirstOrDefault(c => c.SentenceId == chat.SentenceId);
            if (item != null && chat.Safety.Clear)
            {
                Conversations.Remove(item);
            }
            _currentChat.ChatText = chat.Safety.Chat;
        }

        _currentChat.IsEnd = chat.IsEnd;
        // _isNewChat turns true after the last chunk, so the next request starts a new exchange.
        _isNewChat = chat.IsEnd;

        // A plain chat or meeting-invitation card that ended with only whitespace is replaced by a
        // null card. That card is added, and _lastSentenceType updated, only when the last
        // conversation is not already a null card, so two never stack. Otherwise it is kept only
        // in _currentChat.
        var isShowNormalNoResult = _currentChat.ChatType == ChatType.Chat && _currentChat.IsEnd && string.IsNullOrWhiteSpace(_currentChat.ChatText);
        var isShowRelevantNoResult = _currentChat.ChatType == ChatType.MeetingInvitation && _currentChat.IsEnd && string.IsNullOrWhiteSpace(_currentChat.ChatText);
        if (isShowNormalNoResult || isShowRelevantNoResult)//数据为空
        {
            Logs.Log("ChatPanelVM ChatNormalReceive No resp tip");
            _currentChat = new ChatAnswerNullModel { IsValidResp = true };
            var item = Conversations.LastOrDefault();
            if (item != null && item is not ChatAnswerNullModel)
            {
                Logs.Log("ChatPanelVM ChatNormalReceive No resp tip added");
                Conversations.Add(_currentChat);
                _lastSentenceType = chat.ChatType;
            }
        }

        // A card not yet valid becomes valid as soon as a chunk brings non-empty text.
        if (!_currentChat.IsValidResp)
            _currentChat.IsValidResp = !string.IsNullOrEmpty(chat.ChatText);

        // A group id is set only once per card, on its first chunk. A regenerated answer takes
        // _regenerateGroupId so it is grouped with the earlier answers, and it is then added to
        // the regenerate list. Any other answer gets a new GUID.
        if (string.IsNullOrWhiteSpace(_currentChat.ChatGroupID))
        {
            if (_isRegenerate)
            {
                _currentChat.ChatGroupID = _regenerateGroupId;
                _currentChat.IsRegenerate = true;
                AddRegenerateConversation(chat);
                UpdateRegenerateConversationsInfo();
            }
            else
            {
                _currentChat.ChatGroupID = Guid.NewGuid().ToString();
            }
        }
        // Marks the open card as the newest answer and clears its preview check on every chunk.
        _currentChat.IsLast = true;
        //拦截预览
        _currentChat.IsCheckedPreview = false;
        if (chat.IsEnd)
        {
            // Ends the last conversation, which may not be _currentChat, for example when a null
            // card was not added. The status then returns to Wait and regenerate mode is cleared.
            // A plain answer that ends with no text shows the empty-content string.
            _conversations.Last().IsEnd = true;
            ChatStatus = ChatMessageStatus.Wait;
            _isRegenerate = false;
            if (_currentChat is ChatAnswerNormalModel && string.IsNullOrEmpty(_currentChat.ChatText))
            {
                _currentChat.ChatText = StringResources.ChatContentIsNull;
            }
        }
    }

    private async Task ChatWaitingReceiveHandler(ChatReq request,bool isAddIn = false,Action action = null)
    {
        // Runs before the chunks of a request arrive. It clears IsLast on the newest non-question
        // card and adds a blank card with the request's sentence id and intention, which the
        // chunks then fill or replace.
        if (!IsUseCloudMark)
        {
            _currentChat = _conversations.LastOrDefault(p => p is not ChatAskNormalModel)!;
            if(_currentChat != null)
            {
                _currentChat.IsLast = false;
            }

            _currentChat = new();
            _currentChat.SentenceId = request.Lid;
            _currentChat.Intention = _type;
            _currentChat.IsUseCloud = IsUseCloudMark;
            Conversations.Add(_currentChat);
        }
        else
        {
            // The cloud path works the same way on CloudConversations and _cloudCurrentChat and
            // leaves _currentChat untouched.
            var _lastConversation = CloudConversations.LastOrDefault(p => p is not ChatAskNormalModel)!;
            if (_lastConversation != null)
            {
                _lastConversation.IsLast = false;
            }

            _cloudCurrentChat = new();
            _cloudCurrentChat.SentenceId = request.Lid;
            _cloudCurrentChat.Intention = _type;
            _cloudCurrentChat.IsUseCloud = IsUseCloudMark;

            CloudConversations.Add(_cloudCurrentChat);
        }
    }
}
