/*
 * Handles the cloud side of the chat panel: it turns streamed cloud answer chunks into
 * conversation cards, manages the single attached cloud file, and opens the login side panel.
 * CloudChatNormalReceived does most of the work: it takes a static lock, then applies each chunk
 * on the UI dispatcher, where the chunk either extends _cloudCurrentChat or adds a new card to
 * CloudConversations. State such as _filesCloud, _cloudLastSentenceId, the group ID and the
 * regenerate flags carries over between chunks until one arrives with IsEnd. The three file entry
 * points share one rule: while CloudFileListData holds a file, another is refused with a toast.
 * Small helpers convert a downloaded image to PNG, cut text between two markers and build a short
 * SHA-256 hex tag.
 */
using DravoVel.Assist.LocalFile;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Global;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Windows.Threading;
using Application=System.Windows.Application;

namespace DravoVel.ViewModel.ViewModel;

/// <summary>
/// 对话框虚拟模型
/// </summary>
public partial class ChatPanelVM : VMBase
{
    #region 私有字段

    /// <summary>
    /// 聊天对话唯一锁
    /// </summary>
    private static readonly object _ChatReciveLock = new();

    /// <summary>
    /// Static, so one lock is shared by every panel instance. It is held while the dispatcher call
    /// in CloudChatNormalReceived runs, so cloud chunks are applied one at a time and in arrival
    /// order.
    /// </summary>
    private static readonly object _CloudChatReciveLock = new();
    #endregion

    #region 云端对话的属性

    /// <summary>
    /// Shows a "no result" card and makes it the current cloud answer. A null model is ignored.
    /// Blank text is replaced by the localized no-result tip. The card is appended only when the
    /// last conversation is not already an exception card, so repeated failures show a single card.
    /// </summary>
    private void CloudCreateNoResultCard(ChatAnswerNullModel answerNullModel)
    {
        Logs.Log("ChatPanelVM CloudCreateNoResultCard Begin");

        if (answerNullModel == null)
        {
            return;
        }

        _cloudCurrentChat = answerNullModel;

        _cloudCurrentChat.ChatType = ChatType.ExceptMessage;

        if (String.IsNullOrWhiteSpace(_cloudCurrentChat.ChatText))
        {
            _cloudCurrentChat.ChatText = StringResources.ChatAnswer_NoResultTip;
        }

        _cloudCurrentChat.IsValidResp = true;

        var chatType = (int)ChatType.ExceptMessage;
        // Compares as int? so that an empty or null list gives null, which never equals the
        // ExceptMessage value, and the card is added.
        if (chatType != (int?)CloudConversations?.LastOrDefault()?.ChatType)
        {
            // CloudConversations is bound to the view, so it is changed on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                CloudConversations.Add(_cloudCurrentChat);
            }));
        }

        Logs.Log("ChatPanelVM CloudCreateNoResultCard End");
    }

    /// <summary>
    /// Applies one streamed cloud response chunk to the conversation list. Chunks for one answer
    /// arrive repeatedly until one has IsEnd. The first Chat or Image chunk becomes
    /// _cloudCurrentChat and is added as a card. Later chunks append text to that card. The end
    /// chunk sets the status back to Wait and clears the regenerate flag.
    /// </summary>
    private void CloudChatNormalReceived(EntityResult<ChatBaseModel> result)
    {
        Logs.Log("ChatPanelVM CloudChatNormalReceived Begin");
        try
        {
            lock (_CloudChatReciveLock)
            {
                // Runs at Send priority, the highest, so the chunk is applied before other queued
                // UI work.
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    IsScrollToEnd = true;
                    // After the user stops the answer, late chunks still arrive but change
                    // nothing.
                    if (_isCloudManualStop)
                    {
                        Logs.Log("ChatPanelVM CloudChatNormalReceived Manual stop");
                        return;
                    }
                    if (result.HasError)
                    {
                        Logs.Log("ChatPanelVM CloudChatNormalReceived Error");
                        // Only a 401 error is shown: the chunk is turned into an ExceptMessage
                        // model, creating one if the result is empty. Every other error drops the
                        // chunk.
                        if ((int)result.ErrorCode == 401)
                        {
                            if (result.Result == null)
                            {
                                result.Result = new ChatBaseModel();
                                result.Result.ChatType = ChatType.ExceptMessage;
                            }
                            else
                            {
                                result.Result.ChatType = ChatType.ExceptMessage;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    var chatResp = result.Result;
                    if (chatResp?.IsValidResp == true)
                    {
                        CloudChatStatus = ChatMessageStatus.Requesting;
                        Logs.Log("ChatPanelVM CloudChatNormalReceived Chat responding");
                    }

                    // An exact ChatBaseModel (not a subclass) is treated as a placeholder. Its
                    // last card is removed if it has no text. Because of lastIndex > 0, the first
                    // card in the list is never removed.
                    if (typeof(ChatBaseModel).Equals(_cloudCurrentChat.GetType()))
                    {
                        var lastIndex = CloudConversations.Count - 1;
                        Logs.Log("ChatPanelVM CloudChatNormalReceived Delete index: " + lastIndex);
                        if (lastIndex > 0 && string.IsNullOrEmpty(CloudConversations[lastIndex].ChatText) &&
                            lastIndex >= 0)
                        {
                            CloudConversations.RemoveAt(lastIndex);
                        }
                    }

                    // ExceptMessage, including the 401 case above, matches no case here, so no
                    // card is added for it in this method.
                    switch (chatResp.ChatType)
                    {
                        case ChatType.Chat:
                            // A new sentence id starts a new answer. Its files are collected in
                            // a new list, so the previous answer keeps its own.
                            if (_cloudLastSentenceId != chatResp.SentenceId)
                            {
                                _filesCloud = new List<FileModel>();
                                _cloudLastSentenceId = chatResp.SentenceId;
                            }

                            if (chatResp.Files?.Count > 0)
                            {
                                _filesCloud.AddRange(chatResp.Files);
                            }

                            // A normal answer card already exists, so the chunk only extends it.
                            // When this answer has files, HasRelevant is OR-ed, so once any chunk
                            // reports relevance it stays true.
                            if (_cloudCurrentChat is ChatAnswerNormalModel)
                            {
                                ChatAnswerNormalModel result1 = _cloudCurrentChat as ChatAnswerNormalModel;
                                if (_filesCloud.Count > 0)
                                {
                                    // The files come with the answer's last chunk. The answer
                                    // gets a copy of _filesCloud, a new list that notifies its
                                    // view, and that chunk's HasRelevant.
                                    result1.Files = new List<FileModel>(_filesCloud);
                                    result1.HasRelevant |= chatResp.HasRelevant;
                                    _cloudCurrentChat = result1;
                                }

                                _cloudCurrentChat.ChatText += chatResp.ChatText;
                            }
                            else
                            {
                                // First chunk of an answer: the chunk itself becomes the card. It
                                // holds the same _filesCloud list instance, so files that later
                                // chunks with the same sentence id add to that list are also in
                                // this card's list.
                                _cloudCurrentChat = chatResp;
                                _cloudCurrentChat.Files = _filesCloud;
                                CloudConversations.Add(_cloudCurrentChat);
                            }
                            AutoPlayVidoe(chatResp);
                            break;
                        case ChatType.Image:
                            // Image answers show the localized image prompt as text. Repeated
                            // image chunks only reset ImagePath on the existing card.
                            if (_cloudCurrentChat is ChatAnswerImageModel answerImageModel)
                            {
                                answerImageModel.ImagePath = StringResources.Prompt_Image;
                            }
                            else
                            {
                                _cloudCurrentChat = chatResp;
                                _cloudCurrentChat.IsUseCloud = true;
                                _cloudCurrentChat.ChatText = StringResources.Prompt_Image;
                                CloudConversations.Add(_cloudCurrentChat);
                            }

                            break;
                        case ChatType.PPTGenerate:
                            // PPT generation is acted on only at the end chunk. That chunk takes
                            // the last card's text, opens the "AIPPT" applet with it, and is added
                            // as its own card.
                            if (chatResp.IsEnd)
                            {
                                chatResp.ChatText = CloudConversations?.LastOrDefault()?.ChatText;
                                _cloudCurrentChat = chatResp;

                                OpenApplet("AIPPT", chatResp.ChatText);
                                CloudConversations?.Add(_cloudCurrentChat);
                            }
                            break;
                        default:

                            break;
                    }

                    // A safety result with Clear set replaces the whole current text with the
                    // safety message.
                    if (chatResp.Safety != null && chatResp.Safety.Clear)
                    {
                        _cloudCurrentChat.ChatText = chatResp.Safety.Chat;
                    }

                    _cloudCurrentChat.IsEnd = chatResp.IsEnd;
                    // When the answer has ended, the next message starts a new chat.
                    _isNewChat = chatResp.IsEnd;

                    // An ended Chat or Image answer with blank text is swapped for a no-result
                    // model. That model is added to the list only when the list is empty.
                    var isNormalEmptyResp = _cloudCurrentChat.ChatType == ChatType.Chat &&
                                            _cloudCurrentChat.IsEnd && string.IsNullOrWhiteSpace(_cloudCurrentChat.ChatText);
                    var isImageEmptyResp = _cloudCurrentChat.ChatType == ChatType.Image && _cloudCurrentChat.IsEnd &&
                                      string.IsNullOrWhiteSpace(_cloudCurrentChat.ChatText);

                    if (isNormalEmptyResp || isImageEmptyResp)
                    {
                        Logs.Log("ChatPanelVM CloudChatNormalReceived No resp tip");
                        var answerNullModel = new ChatAnswerNullModel();
                        answerNullModel.IsValidResp = true;
                        _cloudCurrentChat = answerNullModel;
                        if (CloudConversations.LastOrDefault() == null)
                        {
                            Logs.Log("ChatPanelVM CloudChatNormalReceived No resp tip added");
                            CloudConversations.Add(answerNullModel);
                        }
                    }

                    // IsValidResp is never set back to false. Until it is true, it follows whether
                    // this chunk carried any text.
                    if (!_cloudCurrentChat.IsValidResp)
                    {
                        _cloudCurrentChat.IsValidResp = !string.IsNullOrEmpty(chatResp.ChatText);
                    }
                    // The group ID is assigned once per answer, on the first chunk where it is
                    // blank, and later chunks keep it. A regenerated answer reuses
                    // _regenerateGroupId so it groups with the answer it replaces. Anything else
                    // gets a new GUID.
                    if (String.IsNullOrWhiteSpace(_cloudCurrentChat.ChatGroupID))
                    {
                        if (_isRegenerate)
                        {
                            _cloudCurrentChat.ChatGroupID = _regenerateGroupId;
                            _cloudCurrentChat.IsRegenerate = true;
                            AddRegenerateConversation(chatResp);
                            UpdateRegenerateConversationsInfo();
                        }
                        else
                        {
                            _cloudCurrentChat.ChatGroupID = Guid.NewGuid().ToString();
                        }
                    }

                    _cloudCurrentChat.IsLast = true;
                    _cloudCurrentChat.IsCheckedPreview = false;

                    if (chatResp.IsEnd)
                    {
                        // Uses the backing field and Last(), which expects at least one card to be
                        // present.
                        _cloudConversations.Last().IsEnd = true;
                        CloudChatStatus = ChatMessageStatus.Wait;
                        _isRegenerate = false;
                    }

                }, DispatcherPriority.Send);
            }
        }
        catch (Exception ex)
        {
            // Catches exceptions thrown while taking the lock or dispatching the call.
            Logs.Log("ChatPanelVM CloudChatNormalReceived Exception: " + ex.Message);
        }
        Logs.Log("ChatPanelVM CloudChatNormalReceived End");
    }

    /// <summary>
    /// 选择上传文件
    /// </summary>
    /// <param name="openFileDialog"></param>
    private void CloudSelectAnnexFile(OpenFileDialog openFileDialog)
    {
        // Takes a file picked in the dialog as the cloud document. It is rejected if a file is
        // already attached or if the file is over 10 MB. On success it switches the input to the
        // document-summary template with cloud file QA and enables Send.
        Logs.Log("ChatPanelVM CloudSelectAnnexFile Start");

        if (CloudFileListData?.Count > 0)
        {
            var toastModel = new ToastModel()
            {
                ToastType = ToastType.Warm,
                Content = StringResources.Select_Up_To_Document
            };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);

            return;
        }

        Logs.Log("ChatPanelVM CloudSelectAnnexFile LoadFile File Name: " + openFileDialog.FileName);

        // Names are compared case-insensitively, so "A.PDF" and "a.pdf" count as the same file.
        var isFile = CloudFileListData?.FirstOrDefault(i =>
            string.Equals(i.FileName, openFileDialog.SafeFileName, StringComparison.OrdinalIgnoreCase));
        if (isFile != null)
        {
            return;
        }
        if (FileHelper.IsFileSizeGreaterThan10MB(openFileDialog.FileName))
        {
            var toastModel = new ToastModel()
            {
                ToastType = ToastType.Warm,
                Content = StringResources.Tip_FileSize_Tip10
            };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
            return;
        }
        var fileModel = new FileModel
        {
            FileName = openFileDialog.SafeFileName,
            Path = openFileDialog.FileName,
        };

        // The type is taken from the full path's extension.
        fileModel.FileType = GetFileExtension(openFileDialog.FileName);

        if (!FileHelper.IsFileSizeGreaterThan10MB(fileModel.Path))
        {
            CloudFileListData.Add(fileModel);
        }
        else
        {
            var toastModel = new ToastModel()
            {
                ToastType = ToastType.Warm,
                Content = StringResources.Tip_FileSize_Tip10
            };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
            return;
        }

        IsShowCloudTemplate = true;
        IsOpenCloudPETemplate = true;
        IsShowCloudFileList = true;
        _type = ChatIntention.CloudFileQA.ToString();
        CloudTemplateName = StringResources.ChatTemplate_DocumentSummary;
        if (CloudFileListData.Count > 0)
        {
            IsEnableSend = true;
            IsShowMaxLength = false;
        }

        Logs.Log("ChatPanelVM CloudSelectAnnexFile End");
    }

    public void SetCloudFileToInputBox(FileModel fileModel, bool isCheck = true)
    {
        // Toggles a file from a file list as the cloud attachment. With isCheck false and a
        // non-empty list, it removes the file and returns. Otherwise it refuses and unchecks the
        // file if one is already attached. The size limit here is 100 MB, not the 10 MB used by
        // the other entry points.
        Logs.Log("ChatPanelVM SetCloudFileToInputBox Begin");


        if (!isCheck && CloudFileListData.Count > 0)
        {
            CloudFileListData.Remove(fileModel);
            return;

        }

        if (CloudFileListData?.Count > 0)
        {
            var toastModel = new ToastModel()
            {
                ToastType = ToastType.Warm,
                Content = StringResources.Select_Up_To_Document
            };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
            fileModel.IsChecked = false;
            return;
        }
        if (CloudFileListData != null && CloudFileListData.Count > 0)
        {
            var existingFile = CloudFileListData?.FirstOrDefault(i =>
                string.Equals(i.FileName, fileModel.FileName, StringComparison.OrdinalIgnoreCase));

            if (existingFile != null)
            {
                CloudFileListData.Remove(existingFile);
                if (CloudFileListData == null && CloudFileListData.Count == 0)
                {
                    IsShowCloudFileList = true;
                    IsOpenCloudPETemplate = true;
                    IsShowLocalFileList = false;
                }
                return;
            }
        }

        // IsChecked is set before the size check, so a file rejected as too large keeps IsChecked
        // true.
        _chatIntention = ChatIntention.CloudFileQA;
        fileModel.IsChecked = true;

        if (!FileHelper.IsFileSizeGreaterThan100MB(fileModel.Path))
        {
            CloudFileListData.Add(fileModel);
        }
        else
        {
            var toastModel = new ToastModel()
            {
                ToastType = ToastType.Warm,
                Content = StringResources.Tip_FileSize_Tip
            };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
            return;
        }

        if (CloudFileListData != null && CloudFileListData.Count > 0)
        {
            IsEnableSend = true;
            IsShowMaxLength = false;
        }

        // Shows the cloud file list and hides the local one, so only one list is visible.
        IsShowCloudFileList = true;
        IsShowLocalFileList = false;
        IsOpenCloudPETemplate = true;

        Logs.Log("ChatPanelVM SetCloudFileToInputBox End");
    }

    public void CloudUploadFiles(FileModel file)
    {
        // Attaches a file handed in directly, with the same one-file rule. The 10 MB limit applies
        // only when IsUseCloudMark is set, so without it any size is accepted.
        Logs.Log("ChatPanelVM CloudUploadFiles Begin");

        if (CloudFileListData?.Count > 0)
        {
            var toastModel = new ToastModel()
            {
                ToastType = ToastType.Warm,
                Content = StringResources.Select_Up_To_Document
            };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);

            return;
        }

        if (IsUseCloudMark && FileHelper.IsFileSizeGreaterThan10MB(file.Path))
        {
            var toastModel = new ToastModel()
            {
                ToastType = ToastType.Warm,
                Content = StringResources.Tip_FileSize_Tip10
            };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
            return;
        }

        CloudFileListData?.Add(file);

        IsShowCloudTemplate = true;
        IsOpenCloudPETemplate = true;
        // The cloud list is hidden first and shown again only if the add left the list non-empty.
        IsShowCloudFileList = false;
        IsShowLocalFileList = false;
        _type = ChatIntention.CloudFileQA.ToString();
        CloudTemplateName = StringResources.ChatTemplate_DocumentSummary;
        if (CloudFileListData.Count > 0)
        {
            IsEnableSend = true;
            IsShowMaxLength = false;
            IsShowLocalFileList = false;
            IsShowCloudFileList = true;
        }

        Logs.Log("ChatPanelVM CloudUploadFiles End");
    }

    #endregion

    /// <summary>
    /// Created by InitializeEvritraIDCommand, so it stays null until that runs.
    /// </summary>
    public RelayCommand EvritraIDLoginCommand { get; set; }

    private async void OnEvritraIDLoginCommand()
    {
        Logs.Log("EvritraIDVM OnEvritraIDLoginCommand Begin");
        // Publishes only when the side panel is not already in Login mode, so repeated clicks do
        // not send the same event again.
        if (StateManager.CurrentSideExtend != SideExtendMode.Login)
        {
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Login);
        }

        Logs.Log("EvritraIDVM OnEvritraIDLoginCommand End");
    }

    private void InitializeEvritraIDCommand()
    {
        EvritraIDLoginCommand = new RelayCommand(OnEvritraIDLoginCommand);
    }

    /// <summary>
    /// Downloads the whole resource into memory, decodes it with System.Drawing and writes it as
    /// PNG. Any format that Image.FromStream can read is accepted, not only JPEG. The call blocks,
    /// and download or decode failures propagate to the caller.
    /// </summary>
    public void ConvertJpegToPng(string jpegUrl, string pngFilePath)
    {
        using (var client = new WebClient())
        {
            using (var stream = new MemoryStream(client.DownloadData(jpegUrl)))
            {
                using (var image = System.Drawing.Image.FromStream(stream))
                {
                    image.Save(pngFilePath, ImageFormat.Png);
                }
            }
        }
    }

    /// <summary>
    /// Returns the text between the first startStr and the next endStr after it. Example: source
    /// "a[bc]d", start "[", end "]": startIndex 1 becomes 2, endIndex is 4, length is 2, result
    /// "bc". An empty source or a missing marker gives an empty string, and so does "[]", which
    /// gives length 0.
    /// </summary>
    public string SubString(string source, string startStr, string endStr)
    {
        if (string.IsNullOrEmpty(source))
        {
            return string.Empty;
        }

        var startIndex = source.IndexOf(startStr);
        if (startIndex < 0)
        {
            return string.Empty;
        }

        // The end marker is searched only after the start marker, so a start and end that are the
        // same string do not match the same occurrence.
        startIndex += startStr.Length;

        var endIndex = source.IndexOf(endStr, startIndex);
        if (endIndex <= 0)
        {
            return string.Empty;
        }

        var length = endIndex - startIndex;

        return source.Substring(startIndex, length);
    }

    /// <summary>
    /// Returns only the first 5 of the 32 hash bytes as lowercase hex, so the result is always 10
    /// characters. It is a short tag, not the full digest.
    /// </summary>
    public string ComputeSHA256Hash(string input)
    {
        using (SHA256 sha256 = SHA256.Create())
        {
            // UTF-8 is used, so the same text always gives the same tag.
            byte[] inputBytes = Encoding.UTF8.GetBytes(input);

            byte[] hashBytes = sha256.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 5; i++)
            {
                // "x2" writes each byte as two lowercase hex digits with a leading zero, so byte
                // 10 becomes "0a".
                sb.Append(hashBytes[i].ToString("x2"));
            }

            return sb.ToString();
        }
    }
}
