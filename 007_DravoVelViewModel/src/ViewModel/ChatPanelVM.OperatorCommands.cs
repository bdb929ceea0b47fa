/*
 * Implements the chat panel's operator commands. InitializeOperatorCommand creates the
 * RelayCommands and subscribes three EventAggregator events. Most handlers change the side area by
 * publishing Notify_SideChanged, with either SideExtendMode.Hide or a list that holds a mode
 * followed by its payload. Other handlers resend an earlier question to the cloud, copy or export
 * answer text, load a chosen image into the input box, or build DeviceReq objects and hand them to
 * ChatBusiness.DeviceCommand. Handlers share state through fields: _isExtend records that this
 * panel opened the related-file side, _chatAnswerDeviceList is set by one device command and read
 * by another, and _currentVideoSelectModel tracks the selected video.
 */
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Helper;
using DravoVel.Framework.Notify;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Chat;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.Helper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Security.Principal;
using System.Web;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Windows.Shell;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using IDataObject = System.Windows.IDataObject;
using ListViewItem = System.Windows.Controls.ListViewItem;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using UserControl = System.Windows.Controls.UserControl;
using File = System.IO.File;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Security.Cryptography;
using DravoVel.Assist.LocalPlayer;
using DravoVel.Assist.Ludp;
using DravoVel.Assist.NativeLauncher;
using System.Runtime.InteropServices;
using DravoVel.Assist;
using DravoVel.Localization;
using static DravoVel.ViewModel.ViewModel.ChatPanelVM;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using static DravoVel.Framework.Logs;
using Microsoft.Office.Interop.PowerPoint;
using System.Net.WebSockets;
using static System.Net.WebRequestMethods;
using System.Text.Json;
using System.Windows.Media.TextFormatting;

namespace DravoVel.ViewModel.ViewModel;

public partial class ChatPanelVM : VMBase
{
    /// <summary>
    /// 转至云端命令
    /// </summary>
    private async void OnUseCloudCommand()
    {
        // Resends the question behind the latest answer to the cloud. IsUseCloudMark chooses the
        // list: the local Conversations when set, otherwise CloudConversations.
        Log("ChatPanelVM OnUseCloudCommand Begin");
        ChatAskNormalModel chatAskNormalModel;
        if (IsUseCloudMark)
        {
            // The current answer loses its last-item and preview flags before the null check
            // below, so they stay cleared even when the method returns early.
            _currentChat.IsLast = false;
            _currentChat.IsCheckedPreview = false;
            // The ask is taken as the second-to-last entry, which assumes the list ends with an
            // ask followed by its answer. With [ask, answer], Count is 2 and the index is 0. The
            // list needs at least two entries for ElementAt to succeed.
            chatAskNormalModel = Conversations.ElementAt(this.Conversations.Count - 2) as ChatAskNormalModel;
        }
        else
        {
            _cloudCurrentChat.IsLast = false;
            _cloudCurrentChat.IsCheckedPreview = false;
            chatAskNormalModel = CloudConversations.ElementAt(this.CloudConversations.Count - 2) as ChatAskNormalModel;
        }

        // The entry found is not a ChatAskNormalModel, so nothing is resent and the side area
        // stays as it is.
        if (chatAskNormalModel is null)
        {
            return;
        }

        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
        string usingCloudText = StringResources.Use_cloud;

        // The request bubble shows the localized Use_cloud text, not the original question. The
        // question text and its files travel only in the ChatReq built below.
        PageConversationsAdd(CreateChatRequestData(usingCloudText));
        // When the ask has no files, AskFiles is null and the request's FileList is null rather
        // than an empty array.
        var messages = chatAskNormalModel.AskFiles?.Select(p => p.LinkPath).ToArray();
        ChatReq chatReq = new()
        {
            Msg = chatAskNormalModel.ChatText,
            Lid = Guid.NewGuid().ToString(),
            FileList = messages,
            Intention = chatAskNormalModel.ChatType.ToString(),
            IsUseCloud = true
        };
        // The input box is cleared before the request is awaited. The new-chat flag and the
        // homepage-card notice are set only after SendRequestAsync completes.
        VMLocator.Instance.OnClearTextFunction(false);
        await SendRequestAsync(chatReq);
        _isNewChat = true;
        EventAggregator.Instance.Publish("Notify_ShowHomepageCard", true);
        Log("ChatPanelVM OnUseCloudCommand End");
    }
    /// <summary>
    /// 打开PPT页面图片命令
    /// </summary>
    public RelayCommand<ChatAnswerPPTIndexModel> OnOpenPPTPageImageCommand { get; set; }

    private void OpenPPTPageIMageCommand(ChatAnswerPPTIndexModel pptModel)
    {
        Log("ChatPanelVM OpenPPTPageIMageCommand");
        if (pptModel is null)
        {
            return;
        }
        // Pairs the clicked index model with the page image currently held in SelectPPTImage, so
        // the PPT side view receives both at once.
        Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem> pptInfo = new Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem>(pptModel, this.SelectPPTImage);
        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<Object> { SideExtendMode.PPTRelated, pptInfo });
    }

    /// <summary>
    /// 打开文档
    /// </summary>
    public RelayCommand<ChatBaseModel> OpenDocumentsCommand { get; set; }

    private void OnOpenDocumentsCommand(ChatBaseModel chatAnswerRelevant)
    {
        Log("ChatPanelVM OnOpenDocumentsCommand Start");

        // Acts as a toggle. If the related-file side is not showing, it opens with the answer's
        // files and no selected file. If it is showing and this panel opened it, it is hidden. If
        // it is showing but _isExtend is false, nothing happens.
        if (StateManager.CurrentSideExtend != SideExtendMode.RelativeFile)
        {
            _isExtend = true;
            // The parameter is expected to be a ChatAnswerNormalModel, because its Files list is
            // read directly on the next line.
            var answer = chatAnswerRelevant as ChatAnswerNormalModel;

            Tuple<List<FileModel>, FileModel> relativeData = new Tuple<List<FileModel>, FileModel>(answer.Files, null);
            EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<Object> { SideExtendMode.RelativeFile, relativeData });

          
        }
        else if (_isExtend)
        {
            EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
            _isExtend = false;
        }

        Log("ChatPanelVM OnOpenDocumentsCommand End");
    }
    

    /// <summary>
    /// 复制命令
    /// </summary>
    public RelayCommand<ChatBaseModel> CopyContentCommand { get; set; }

    private void OnCopyContentCommand(ChatBaseModel chatBase)
    {
        Log($"ChatPanelVM OnCopyContentCommand ChatText: {chatBase.ChatText}");
        // Markdown markers are replaced with spaces before copying. Only the copied text is
        // changed; the displayed model's ChatText is left as it is. For example, "##
        // Title - *a*" becomes "   Title    a ".
        string copyText = chatBase.ChatText.Replace("#", " ").Replace("*", " ").Replace("-", " ");
        // The clipboard receives the cleaned text as a data object. Then the copy tip is raised
        // through ShowTxtTipFunction, if one is attached, and IsShowTextTip is set to true.
        Clipboard.SetDataObject(copyText);
        ShowTxtTipFunction?.Invoke(this, ChatTipInfoType.Copy);
        IsShowTextTip = true;
    }
    /// <summary>
    /// 导出Word命令
    /// </summary>
    public RelayCommand<string> ExportWordCommand { get; set; }

    private void OnExportWordCommand(string chatBase)
    {
        Log("ChatPanelVM OnExportWordCommand Start");
        // The parameter is the text to export, despite its name. ExportFile receives the DOC type
        // here and the PDF type in the PDF command.
        ExportFile(ChatSelectFileIconType.DOC, chatBase);
        Log("ChatPanelVM OnExportWordCommand End");
    }
    /// <summary>
    /// 导出PDF命令
    /// </summary>
    public RelayCommand<string> ExportPDFCommand { get; set; }

    private void OnExportPDFCommand(string chatBase)
    {
        Log("ChatPanelVM OnExportPDFCommand Start");
        ExportFile(ChatSelectFileIconType.PDF, chatBase);
        Log("ChatPanelVM OnExportPDFCommand End");
    }

    /// <summary>
    /// 打开PPT页面命令
    /// </summary>
    public RelayCommand<ChatBaseModel> OpenPPTCommand { get; set; }

    private void OnOpenPPTCommand(ChatBaseModel model)
    {
        Log("ChatPanelVM OnOpenPPTCommand");

        // Looks up the first conversation entry with the same SentenceId. The side opens only when
        // that entry is a ChatAnswerPPTIndexModel, and the payload sent is the command's own
        // model, not the entry found.
        var chatAnswerPPTModel = Conversations.FirstOrDefault(P => P.SentenceId == model.SentenceId);
        if (chatAnswerPPTModel is ChatAnswerPPTIndexModel indexModel)
        {
            EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<Object> { SideExtendMode.PPTRelated, model });
        }

    }

    /// <summary>
    /// 切换替换命令
    /// </summary>
    public RelayCommand SwitchReplaceCommand { get; set; }

    private void OnSwitchReplaceCommand()
    {
        
        // Each call flips SwitchChange, so two calls bring it back to its first value.
        SwitchChange = !SwitchChange;

    }

    /// <summary>
    /// 模块命令
    /// </summary>
    public RelayCommand<string> RecommendModuleCommand { get; set; }

    /// <summary>
    /// The card name is compared with localized strings, so it matches only in the current UI
    /// language.
    /// </summary>
    private void OnRecommendModuleCommand(string name)
    {
        Log("ChatPanelVM OnRecommendModuleCommand Start");
        FlowDocument flowDocument = new FlowDocument();

        if (name == StringResources.Work_Assistant_Ranslate_Passage)
        {
            // For the translate card, the card's description text is appended to the name, so the
            // box holds the name followed by the description.
            InputText = name + StringResources.Work_Assistant_Ranslate_Passage_Des;
        }
        else if (name == StringResources.General_QA_Assistant_Des)
        {
            // The general Q&A card only switches cloud mode on. It returns before any card is
            // disabled or a request is sent.
            IsUseCloudMark = true;
            return;
        }
        else
        {
            InputText = name;
        }

        // Only the card that was used is disabled. A name matching none of the three assistant
        // strings leaves every card enabled.
        SetCardIsEnabled(name);

        // Once all three cards have been used, the configuration is flagged so that the dialogue
        // ends in the OOBE flow.
        if (!IsEnabledOOBEAI && !IsEnabledOOBEWR && !IsEnabledOOBEDV)
        {
            AppConfiguration.Instance.IsDialogueEndsToOOBE = true;
        }

        // The request is sent with a new, empty FlowDocument. The prompt for this card is held in
        // InputText, which was set above.
        OnSendRequestCommand(flowDocument);
        LudpNativeControl.TrackEvent("UIOperations", "HomeCard_Click");
        Log("ChatPanelVM OnRecommendModuleCommand End");
    }

    /// <summary>
    /// 选择图片
    /// </summary>
    public RelayCommand<ImageInfo> ChatSelectImageCommand { get; set; }

    private void OnChatSelectImageCommand(ImageInfo chatAnswerImage)
    {
        Log("ChatAnswerOperatorVM OnChatSelectImageCommand Start");

        // The ImageAmplify side is published before the null check, so it is sent even when the
        // argument is null.
        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<Object> { SideExtendMode.ImageAmplify, chatAnswerImage });

        if (chatAnswerImage is not null)
        {
            //选中图片属性赋值给图片输入框的内容
            this.BitmapImage = chatAnswerImage.Thumb;
            // The assignments cross over: BitmapImage takes the image's Thumb, and Thumb takes its
            // ImageData. The image's Action is kept in _action.
            this.Thumb = chatAnswerImage.ImageData;
            this._action = chatAnswerImage.Action;
            this.InputTextTip = StringResources.InputBox_SetDesktopWallpaperTip;
            this.IsShowAnnex = false;
            this.IsShowImage = true;
            this.InputText = string.Empty;
            this.IsShowTemplateBtnToInputBox = false;
            this.TemplateName = StringResources.ChatTemplate_Painter_Master;
            VMLocator.Instance.OnClearTextFunction(false);
            EventAggregator.Instance.Publish("Notify_ShowTip", false);
        }

        // Keeps one selected thumbnail across every image answer in CloudConversations by clearing
        // IsSelect on each thumbnail whose ImageData differs from the chosen one. When several
        // image answers exist, _deviceLanguage ends up holding the language of the last one.
        foreach (var per in CloudConversations.OfType<ChatAnswerImageModel>())
        {
            _deviceLanguage = per.DeviceLanguage;
            foreach (var item in per.ThumbImages.Where(i => i.ImageData != chatAnswerImage.ImageData))
                item.IsSelect = false;
        }

        Log("ChatAnswerOperatorVM OnChatSelectImageCommand End");
    }

    /// <summary>
    /// 设置桌面壁纸
    /// </summary>
    public RelayCommand<string> SetDesktopWallpaperCommand { get; set; }

    private void OnSetDesktopWallpaperCommand(string wallpaperPath)
    {
    }

    //看文件
    public RelayCommand<Object> ViewDocumentsCommand { get; set; }
    /// <summary>
    /// 查看文档命令
    /// </summary>
    private void OnViewDocumentsCommand(Object file)
    {
        // The parameter is expected to be an object array: a FileModel at index 0 and the full
        // List<FileModel> at index 1.
        Log("ChatPanelVM OnViewDocumentsCommand Start");
        if (file is not null)
        {
            object[] values = file as object[];

            FileModel fileModel = values[0] as FileModel;

            List<FileModel> fileModelList = values[1] as List<FileModel>;

            // An entry whose FileName is "..." toggles the side. It shows the whole list with no
            // file selected when the related-file side is closed, and hides the side when it is
            // open. Any other entry opens that single file in RelativeFileView.
            if (fileModel.FileName == "...")
            {
                if (StateManager.CurrentSideExtend != SideExtendMode.RelativeFile)
                {
                    Tuple<List<FileModel>, FileModel> relativeData = new Tuple<List<FileModel>, FileModel>(fileModelList, null);
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<Object> { SideExtendMode.RelativeFile, relativeData });
                    return;
                }
                else
                {
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
                }
            }
            else
            {
                EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<Object> { SideExtendMode.RelativeFileView, fileModel });

            }


        }

        Log("ChatPanelVM OnViewDocumentsCommand End");
    }



    /// <summary>
    /// 视频播放命令，ChatPanelVM
    /// </summary>
    public RelayCommand<ChatBaseModel> VideoPlayStopCommand { get; set; }
    private void OnVideoPlayStopCommand(ChatBaseModel model)
    {
        Log("ChatPanelVM OnVideoPlayCommand Start");
        // Keeps track of one selected video model. On the first call the clicked model is
        // recorded. On later calls the previous model is reset first. Both branches set SubSwitch
        // to true and PlaySwitch to false, and stop the wave output.
        if (_currentVideoSelectModel is null)
        {
            _currentVideoSelectModel = model;
            model.SubSwitch = true;
            model.PlaySwitch = false;
            WaveOutHelper.GetInstance().StopWaveOut(false);
        }
        else
        {
            _currentVideoSelectModel.SubSwitch = true;
            _currentVideoSelectModel.PlaySwitch = false;
            WaveOutHelper.GetInstance().StopWaveOut(false);

            // If the same model is clicked again, it receives the same flags twice and stays the
            // current selection.
            model.SubSwitch = true;
            model.PlaySwitch = false;
            _currentVideoSelectModel = model;
        }
        Log("ChatPanelVM OnVideoPlayCommand End");
    }

    private void InitializeOperatorCommand()
    {
        // Each command property stays null until this method runs, so it has to be called before
        // the view binds to these commands.
        OpenRelativeFileCommand = new RelayCommand<ChatBaseModel>(OnOpenRelativeFileCommand);
        OpenRelevantAndPreviewCommand = new RelayCommand<ChatAnswerRelevantModel>(OnOpenRelevantAndPreviewCommand);
        DocumentRefineCommand = new RelayCommand<ChatAnswerDocumentSummaryModel>(OnDocumentRefineCommand);
        CreateOutlookInviteCommand = new RelayCommand<ChatAnswerEmailSummaryModel>(OnCreateOutlookInviteCommand);
        MeetingInviteCommand = new RelayCommand<ChatAnswerMeetingInvitationModel>(OnMeetingInviteCommand);
        OpenAnswerDetailCommand = new RelayCommand<ChatBaseModel>(OnOpenAnswerDetailCommand);
        UseCloudCommand = new RelayCommand(OnUseCloudCommand);
        OnOpenPPTPageImageCommand = new RelayCommand<ChatAnswerPPTIndexModel>(OpenPPTPageIMageCommand);
        OpenPPTPageExtendCommand = new RelayCommand<ChatBaseModel>(OnOpenPPTPageExtendCommand);
        OpenDocumentsCommand = new RelayCommand<ChatBaseModel>(OnOpenDocumentsCommand);
        ViewDocumentsCommand = new RelayCommand<Object>(OnViewDocumentsCommand);
        CopyContentCommand = new RelayCommand<ChatBaseModel>(OnCopyContentCommand);
        //导出
        ExportWordCommand = new RelayCommand<string>(OnExportWordCommand);
        ExportPDFCommand = new RelayCommand<string>(OnExportPDFCommand);
        //打开PPT
        OpenPPTCommand = new RelayCommand<ChatBaseModel>(OnOpenPPTCommand);
        //替换ppt
        SwitchReplaceCommand = new RelayCommand(OnSwitchReplaceCommand);
        //默认推荐按钮
        RecommendModuleCommand = new RelayCommand<string>(OnRecommendModuleCommand);
        ChatSelectImageCommand = new RelayCommand<ImageInfo>(OnChatSelectImageCommand);
        SetDesktopWallpaperCommand = new RelayCommand<string>(OnSetDesktopWallpaperCommand);
        BorderMouseEnterCommand = new RelayCommand<ChatBaseModel>(OnBorderMouseEnterCommand);
        BorderMouseLeaveCommand = new RelayCommand<ChatBaseModel>(OnBorderMouseLeaveCommand);
        VideoPlayStopCommand = new RelayCommand<ChatBaseModel>(OnVideoPlayStopCommand);
        TTSConvertVideoCommand = new RelayCommand<ChatBaseModel>(OnTTSConvertVideoCommand);
        OpenAppletCommand = new RelayCommand<string>(OnOpenAppletCommand);

        CloseSideExtendCommand = new RelayCommand(OnCloseSideExtend);


        // The three subscriptions connect events raised elsewhere to handlers in this class: the
        // meeting-invite and copy-text events reuse the command handlers, and the video switch
        // event sets MainSwitch.
        EventAggregator.Instance.Subscribe<ChatAnswerMeetingInvitationModel>(NotifyConstants.Notify_MeetingInvite, NOTIFY_MEETINGINVITE);
        EventAggregator.Instance.Subscribe<string>(NotifyConstants.Notify_CopyText, NOTIFY_COPYTEXT);
        EventAggregator.Instance.Subscribe<bool>(NotifyConstants.Notify_VideoMainSwith, Notify_VideoMainSwith);
    }

    private void Notify_VideoMainSwith(bool swith)
    {
        // MainSwitch simply mirrors the value carried by the video switch event.
        MainSwitch = swith;
    }

    /// <summary>
    /// Opens the related-file side for an answer's file list. It can optionally preselect one file,
    /// whose PreviewPath is first filled from the document info.
    /// </summary>
    private void OpenRelativeFilePage(ChatAnswerRelevantModel relevantModel, FileModel fileModel)
    {
        Log("ChatPanelVM OpenRelativeFilePage");
        if (relevantModel is null)
        {
            return;
        }
        if (fileModel is not null)
        {
            // The preview path comes from the first record that GetDocInfo returns for the file's
            // Path, so that record is expected to exist when the list is not null.
            var fileList = ChatBusiness.GetDocInfo(fileModel.Path);
            if (fileList is not null)
            {
                fileModel.PreviewPath = fileList.FirstOrDefault().previewPath;
            }
        }
        // A null fileModel is allowed. The side then opens with the list and no preselected file.
        Tuple<List<FileModel>, FileModel> relativeData = new Tuple<List<FileModel>, FileModel>(relevantModel.FileList, fileModel);

        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<Object> { SideExtendMode.RelativeFile, relativeData });
    }

    private void SetCardIsEnabled(string text)
    {
        // Matches the three assistant strings and turns off the matching OOBE card flag. Any other
        // text leaves all three flags unchanged.
        if (text == StringResources.AIPading_Assistant)
        {
            IsEnabledOOBEAI = false;
        }
        else if (text == StringResources.Work_Assistant)
        {
            IsEnabledOOBEWR = false;
        }
        else if (text == StringResources.Device_Assistant)
        {
            IsEnabledOOBEDV = false;
        }
    }

    private void NOTIFY_MEETINGINVITE(ChatAnswerMeetingInvitationModel model)
    {
        Log("ChatPanelVM NOTIFY_MEETINGINVITE");
        // The meeting-invite event runs the same path as the meeting-invite command.
        OnMeetingInviteCommand(model);

    }

    private void NOTIFY_COPYTEXT(string text)
    {
        Log("ChatPanelVM NOTIFY_COPYTEXT");
        // Text that arrives through the copy-text event is passed to OnCopyCommand, not to the
        // markdown-stripping OnCopyContentCommand above.
        OnCopyCommand(text);
    }

    #region 设备
    /// <summary>
    /// The backing field is a nullable bool that starts as false. SetProperty assigns it and is the
    /// path by which a change can be reported to bindings.
    /// </summary>
    private bool? _dolbyIsenabled = false;
    public bool? DolbyIsenabled
    {
        get { return _dolbyIsenabled; }
        set { SetProperty(ref _dolbyIsenabled, value); }

    }

    /// <summary>
    /// 启用命令
    /// </summary>
    public RelayCommand<ChatAnswerDeviceModel> EnableCommand { get; set; }
    private async void OnEnableCommand(ChatAnswerDeviceModel inputText)
    {

        Log("ChatDeviceVM OnEnableCommand Begin");
        // A blank BindText ends the command before anything changes, so the device button stays
        // enabled.
        if (string.IsNullOrWhiteSpace(inputText.BindText))
        {
            return;
        }
        // The device button is disabled before dispatch and is not re-enabled anywhere in this
        // method.
        inputText.IsEnabledDevice = false;
        if (inputText.VantageType == VantageParaConstant.WallpaperModificationSetEnable)
        {
            // Five VantageType values only open a Windows settings page. These launcher calls are
            // not awaited, and no chat entry or device request is created for them.
            WindowsLauncher.LaunchPersonalBackgroundAsync();
        }
        else if (inputText.VantageType == VantageParaConstant.WindowsSettingUninstall)
        {
            WindowsLauncher.LaunchPersonalAppsfeaturesAsync();
        }
        else if (inputText.VantageType == VantageParaConstant.WindowsSettingMobileHotspot)
        {
            WindowsLauncher.LaunchPersonalNetworkMobilehotspotAsync();
        }
        else if (inputText.VantageType == VantageParaConstant.WindowsSettingBluetooth)
        {
            WindowsLauncher.LaunchPersonalPrivacyCustomdevicesAsync();
        }
        else if (inputText.VantageType == VantageParaConstant.WindowsSettingDisplay)
        {
            WindowsLauncher.LaunchPersonalCcreenrotationAsync();
        }
        else
        {
            // Every other VantageType is handled as a chat turn. BindText is shown as the user's
            // request, the input box is reset, and a device request is sent.
            SetCurrentChat(false);
            IsShowAnnex = true;
            IsShowImage = false;
            EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
            PageConversationsAdd(CreateChatRequestData(inputText.BindText));
            _isNewChat = true;
            InputText = string.Empty;
            EventAggregator.Instance.Publish("Notify_ShowHomepageCard", true);
           
            // The UDDCC intention goes out as its enum name string. PEData is built by
            // SetDeviceData from the clicked item's VantageType.
            ChatIntention intention = ChatIntention.UDDCC;
            var intenTent = intention.ToString();

            DeviceReq deviceReq = new DeviceReq()
            {
                Lid = Guid.NewGuid().ToString(),
                PEData = SetDeviceData(inputText.VantageType),
                Intention = intenTent,
                DeviceLanguage = inputText.DeviceLanguage,
            };

            ChatBusiness.DeviceCommand(deviceReq);
           

           
        }

        Log("ChatDeviceVM OnEnableCommand End");
    }

    /// <summary>
    /// 确认打开性能模式命令
    /// </summary>
    public RelayCommand<ChatAnswerDeviceListPerformanceModel> ConfirmPerformanceCommand { get; set; }

    private async void OnConfirmPerformanceCommand(ChatAnswerDeviceListPerformanceModel action)
    {

        Log("ChatPanelVM OnConfirmPerformanceCommand");
        // Needs a device item chosen beforehand through CheckFileAddInputCommand. Without one the
        // confirmation does nothing.
        if (_chatAnswerDeviceList is null)
        {
            return;
        }

        if (action.List?.Count > 0)
        {
            // When the answer's list has selected items, the first selected item replaces the
            // earlier choice. Otherwise the earlier choice is used as it is.
            List<ModelList> modelLists = action.List?.Where(item => item.IsSelect == true)?.ToList();
            if (modelLists?.Count > 0)
            {
                _chatAnswerDeviceList = modelLists[0];
            }
        }

        // A request is sent only if the chosen item is still selected. Unlike the enable and
        // suggestion commands, this request sets no Intention.
        if (_chatAnswerDeviceList.IsSelect == true)
        {
            DeviceReq deviceReq = new DeviceReq()
            {
                Lid = Guid.NewGuid().ToString(),
                PEData = SetDeviceData(_chatAnswerDeviceList.BindType),
                DeviceLanguage = action.DeviceLanguage,

            };
          
            ChatBusiness.DeviceCommand(deviceReq);
        }
    }

    /// <summary>
    /// 设备能力切换命令
    /// </summary>
    public RelayCommand<ModelList> CheckFileAddInputCommand { get; set; }
    private void OnCheckFileAddInputCommand(ModelList chatAnswerDeviceList)
    {
        // Only stores the clicked item. The request is sent later by OnConfirmPerformanceCommand.
        _chatAnswerDeviceList = chatAnswerDeviceList;
                
    }

    /// <summary>
    /// 切换设备命令
    /// </summary>
    public RelayCommand<ChatAnswerDeviceSwitchModel> SwitchDeviceCommand { get; set; }

    private void OnSwitchDeviceCommand(ChatAnswerDeviceSwitchModel deviceSwitchModel)
    {
        // A Status of true sends the enable binding. Any other Status value sends the disable
        // binding.
        if (deviceSwitchModel.Status == true)
        {

            DeviceReq deviceReq = new DeviceReq()
            {
                Lid = Guid.NewGuid().ToString(),
                PEData = SetDeviceData(deviceSwitchModel.BindTypeEnable),
                DeviceLanguage = deviceSwitchModel.DeviceLanguage,

            };
            ChatBusiness.DeviceCommand(deviceReq);
        }
        else
        {

            DeviceReq deviceReq = new DeviceReq()
            {
                Lid = Guid.NewGuid().ToString(),
                PEData = SetDeviceData(deviceSwitchModel.BindTypeDisable),
                DeviceLanguage = deviceSwitchModel.DeviceLanguage,

            };
            ChatBusiness.DeviceCommand(deviceReq);

        }
    }

    /// <summary>
    /// 设备推荐命令
    /// </summary>
    public RelayCommand DeviceSuggestionCommand { get; set; }
    private void OnDeviceSuggestionCommand()
    {
        Log("ChatPanelVM OnDeviceSuggestionCommand Begin");
        // The suggestion is read from the last conversation entry, which is expected to be a
        // ChatAnswerNormalModel because its fields are read without a null check.
        ChatAnswerNormalModel answerDevice = Conversations.LastOrDefault() as ChatAnswerNormalModel;
        SetCurrentChat(false);
        IsShowAnnex = true;
        IsShowImage = false;
        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
        // DeviceSuggestionText is shown as the user's request, while DeviceSuggestionContent is
        // what SetDeviceData turns into the request's PEData.
        PageConversationsAdd(CreateChatRequestData(answerDevice.DeviceSuggestionText));
        _isNewChat = true;
        InputText = string.Empty;
        EventAggregator.Instance.Publish("Notify_ShowHomepageCard", true);

        ChatIntention intention = ChatIntention.UDDCC;
        var intenTent = intention.ToString();
        DeviceReq deviceReq = new DeviceReq()
        {
            Lid = Guid.NewGuid().ToString(),
            PEData = SetDeviceData(answerDevice.DeviceSuggestionContent),
            Intention = intenTent,
            DeviceLanguage = answerDevice.DeviceLanguage,
        };
        ChatBusiness.DeviceCommand(deviceReq);
        
        Log("ChatPanelVM OnDeviceSuggestionCommand End");
    }

    #endregion
}
