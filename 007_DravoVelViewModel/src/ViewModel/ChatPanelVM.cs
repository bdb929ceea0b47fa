/*
 * Keeps the chat panel's voice-playback state and the commands behind each conversation card. The
 * MainSwitch setter pushes its value into StateManager. When the value changes, it walks the
 * local, cloud and multi-conversation collections and resets each answer card's SubSwitch and
 * PlaySwitch flags. TTS playback remembers the card being read in _currentVideoSelectModel, and on
 * a switch it finds the old and new cards by SentenceId before restarting WaveOutHelper. Preview
 * commands toggle a card's IsCheckedPreview and background colour, then publish Notify_SideChanged
 * with a SideExtendMode and its payload. Follow-up commands add an ask card to the page and send a
 * ChatReq through SendRequestAsync.
 */
using DravoVel.Assist.LocalPlayer;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Network;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using static DravoVel.Framework.Logs;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Office;
using DravoVel.Localization;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Chat;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LogArgs = DravoVel.Framework.Logs.LogArgs;

namespace DravoVel.ViewModel.ViewModel
{
	public partial class ChatPanelVM : VMBase
	{
		private bool _isExtend;

		/// <summary>
		/// Card whose text WaveOutHelper was last asked to play. It is null until the first
		/// playback, and OnTTSConvertVideoCommand uses it to find and reset that card when another
		/// one starts.
		/// </summary>
		private ChatBaseModel _currentVideoSelectModel;

        /// <summary>
        /// OnTTSConvertVideoCommand writes the backing field directly, so those writes raise no
        /// change notification for bindings on this property.
        /// </summary>
        public ChatBaseModel CurrentVideoSelectModel
        {
            get { return _currentVideoSelectModel; }
            set
            {
                SetProperty(ref _currentVideoSelectModel, value);
            }
        }

        /// <summary>
        /// Operation Switch,True-CurrentSwitch
        /// </summary>
        public bool SwitchChange
        {
            get { return _switchChange; }
            set
            {
                SetProperty(ref _switchChange, value);
            }
        }
        private FileModel _selectedRelevantFile;
        /// <summary>
        /// Passed as the preselected file when OnOpenRelevantAndPreviewCommand opens the
        /// related-files page.
        /// </summary>
        public FileModel SelectedRelevantFile
        {
            get { return _selectedRelevantFile; }
            set
            {
                SetProperty(ref _selectedRelevantFile, value);
            }
        }

        /// <summary>
        /// Sent as the second tuple item with the PPTRelated panel message, together with the PPT
        /// index card.
        /// </summary>
        private ChatAnswerPPTItem _selectPPTImage;
        /// <summary>
        ///  Select PPT Thumb Image
        /// </summary>
        public ChatAnswerPPTItem SelectPPTImage
        {
            get { return _selectPPTImage; }
            set
            {
                SetProperty(ref _selectPPTImage, value);
            }
        }

        /// <summary>
        /// Current Page Ttype, Cut out the PS click button icon to turn blue
        /// </summary>
        public ChatType CurrentTtype { set; get; }

        /// <summary>
        /// Backing value for MainSwitch. The setter compares the incoming value with it, so the
        /// conversation sweeps run only on an actual change.
        /// </summary>
        private bool _mainSwitch;
        private bool _isShowUsingVirtualAvatar;

        public bool IsEnabledOOBEAI
        {
            get { return _isEnabledOOBEAI; }
            set { SetProperty(ref _isEnabledOOBEAI, value); }
        }

        public bool IsEnabledOOBEWR
        {
            get { return _isEnabledOOBEWR; }
            set { SetProperty(ref _isEnabledOOBEWR, value); }
        }

        public bool IsEnabledOOBEDV
        {
            get { return _isEnabledOOBEDV; }
            set { SetProperty(ref _isEnabledOOBEDV, value); }
        }


        /// <summary>
        /// video chat record stop
        /// </summary>
        /// <param name="value"></param>
        private void StopAllVideoConversations(bool value)
        {
            // Sweeps every card in the local conversation list. Only the answer types listed below
            // are touched, and ask cards keep their flags.
            foreach (var conversation in Conversations)
            {
                // The GetType comparison is exact, so a subclass of one of these answer types does
                // not match and keeps its flags.
                if (typeof(ChatAnswerNormalModel).Equals(conversation.GetType())||
                    typeof(ChatAnswerEmailSummaryModel).Equals(conversation.GetType())||
                    typeof(ChatAnswerMeetingInvitationModel).Equals(conversation.GetType())||
                    typeof(ChatAnswerDocumentSummaryModel).Equals(conversation.GetType())||
                    typeof(ChatAnswerPPTIndexModel).Equals(conversation.GetType())||
                    typeof(ChatAnswerDocumentPolishingModel).Equals(conversation.GetType()))
                {
                    // A true value leaves every matched card in the stopped pair, with SubSwitch
                    // set and PlaySwitch cleared, and does not touch the audio device.
                    if (value)
                    {
                        conversation.SubSwitch = true;
                        conversation.PlaySwitch = false;
                    }
                    else
                    {
                        conversation.SubSwitch = false;
                        conversation.PlaySwitch = false;
                        // StopWaveOut(true) runs once for each matched card, so a list of five
                        // answers calls it five times in one sweep.
                        WaveOutHelper.GetInstance().StopWaveOut(true);
                    }
                }
                
            }
        }
        
        /// <summary>
        /// video Cloud chat record stop
        /// </summary>
        /// <param name="value"></param>
        private void StopAllVideoCloudConversations(bool value)
        {
            // The cloud list is checked only for ChatAnswerNormalModel, so other answer types in
            // it keep their playback flags.
            foreach (var conversation in CloudConversations)
            {
                if (typeof(ChatAnswerNormalModel).Equals(conversation.GetType()))
                {
                    if (value)
                    {
                        conversation.SubSwitch = true;
                        conversation.PlaySwitch = false;
                    }
                    else
                    {
                        conversation.SubSwitch = false;
                        conversation.PlaySwitch = false;
                        WaveOutHelper.GetInstance().StopWaveOut(true);
                    }
                }

            }
        }

        /// <summary>
        /// video multi chat record stop
        /// </summary>
        /// <param name="value"></param>
        private void StopAllMultVoiceConversations(bool value)
        {

            // Each dictionary value is a list of cards. A null list is skipped by the conditional
            // call, while empty lists simply do nothing.
            foreach (var conversationSub in _multipleConversations.Values)
            {
                conversationSub?.ForEach(obj =>
                {
                    // Uses the same exact-type filter as the local sweep, so both lists treat the
                    // same answer types as playable.
                    if (typeof(ChatAnswerNormalModel).Equals(obj.GetType()) ||
                        typeof(ChatAnswerEmailSummaryModel).Equals(obj.GetType()) ||
                        typeof(ChatAnswerMeetingInvitationModel).Equals(obj.GetType()) ||
                        typeof(ChatAnswerDocumentSummaryModel).Equals(obj.GetType()) ||
                        typeof(ChatAnswerPPTIndexModel).Equals(obj.GetType()) ||
                        typeof(ChatAnswerDocumentPolishingModel).Equals(obj.GetType()))
                    {
                        if (value)
                        {
                            obj.SubSwitch = true;
                            obj.PlaySwitch = false;
                        }
                        else
                        {
                            obj.SubSwitch = false;
                            obj.PlaySwitch = false;
                            WaveOutHelper.GetInstance().StopWaveOut(true);
                        }
                    }
                });

            }
        }
        /// <summary>
        /// Meeting Muting Control
        /// </summary>
        public bool MainSwitch
        {
            get { return _mainSwitch; }
            set
            {
                // The global state is written on every set, even when the value is unchanged and
                // no sweep runs.
                DravoVel.ViewModel.Global.StateManager.VideoMainSwitch = value;
                // The sweeps run before SetProperty, so by the time the change notification fires
                // every card already carries the new flags.
                if (_mainSwitch != value)
                {
                    //Mute stop conversation video
                    StopAllVideoConversations(value);
                    //Cloud View Mute Stop Conversation Video
                    StopAllVideoCloudConversations(value);                 
                    //Multi View Mute Stop Conversation Video
                    StopAllMultVoiceConversations(value);
                    SetProperty(ref _mainSwitch, value);
                }
            }
        }

        /// <summary>
        /// Generate templates, evaluate submissions, and close operation buttons.
        /// </summary>
        private bool _isCloudManualStop;
        /// <summary>
        /// Template Operation in Progress Flag
        /// </summary>
        private bool _isTemplateOperate;
        /// <summary>
        /// Template Bar Display Mark
        /// </summary>
        private bool _isShowTemplateBtnToInputBox;
        /// <summary>
        /// Template Name
        /// </summary>
        private string _templateName;
        /// <summary>
        /// Template List Input Box Flag
        /// </summary>
        private bool _isOpenCloudPETemplate;
        /// <summary>
        /// Video Breakpoint Flag
        /// </summary>
        private bool _isVideoStatue;
        /// <summary>
        /// Is PE Device
        /// </summary>
        private bool _isPEDevice;
        /// <summary>
        /// Is PE Meeting
        /// </summary>
        private bool _isPEMeeting;
        /// <summary>
        /// Action
        /// </summary>
        private string _action;

        /// <summary>
        /// Choose PPT Index Display
        /// </summary>
        private bool _isShowLocalFileList;

        /// <summary>
        /// Last content success type
        /// </summary>
        private ChatType _lastSentenceType;
        /// <summary>
        /// Conversation Flag
        /// </summary>
        public string _type;

        /// <summary>
        /// Conversation Backhand Listening
        /// </summary>
        private bool _isRegenerate;
        /// <summary>
        /// Regenerate Conversation Content Identification
        /// </summary>
        private string _regenerateGroupId;

        //Whether to actively stop the tag
        private bool _isManualStop;
        private ChatMessageStatus _chatStatus;
        private ChatMessageStatus _cloudChatStatus;
        /// <summary>
        /// Display button at the bottom
        /// </summary>
        private bool _isShowButtomPlacement;
        private bool _isCloudShowButtomPlacement;

        private string[] _inviteList;
        /// <summary>
        /// Current Language
        /// </summary>
        private string _deviceLanguage;

        /// <summary>
        /// Input Box Dialog Placeholder
        /// </summary>
        private double _inputHight;
        //Intent
        private ShowPEType _intentsList;
        /// <summary>
        /// Import knowledge base results
        /// </summary>
        private List<KnowledgeBaseItem> _fileAddResult;

        /// <summary>
        ///Whether to enable cloud tags
        /// </summary>
        private bool _isUseCloudMark;
        /// <summary>
        /// Chat up container maximum height
        /// </summary>
        private double _DockTopMaxHeight;
        /// <summary>
        ///Maximum number of conversations
        /// </summary>
        private const int MaxConversationsNumber = 80;

        /// <summary>
        /// Has there ever been any prompt about multiple ppt files and the corresponding speech style
        /// </summary>
        private bool _isHaveTips;
        private string _filePath;
        /// <summary>
        /// Local File Collection
        /// </summary>
        private ObservableCollection<FileModel> _askFileListData;
        private ChatBaseModel _answerDetailModel;
        private bool _isChecked;
        private ChatIntention _chatIntention;
        private bool _isShowCloudTemplate;
        private bool _isShowCloudFileList;
        private bool _isShowImage;
        private bool _isShowMaxLength;
        private ImageSource _bmpImage;
        private List<FileModel> _relativeFiles;
        private string _thumb;
        private bool _isShowTextTip;


        #region Command

        /// <summary>
        /// Mouse entering Border, displaying operation buttons
        /// </summary>
        public RelayCommand<ChatBaseModel> BorderMouseEnterCommand { get; set; }

        /// <summary>
        /// Shows the hovered card's operation buttons. BorderMouseLeaveCommand clears the same flag
        /// when the pointer leaves.
        /// </summary>
        private void OnBorderMouseEnterCommand(ChatBaseModel isShow)
        {
            isShow.IsShowOperatorButton = true;
        }

        /// <summary>
        /// Mouse exiting Border, hiding operation buttons
        /// </summary>
        public RelayCommand<ChatBaseModel> BorderMouseLeaveCommand { get; set; }

        private void OnBorderMouseLeaveCommand(ChatBaseModel isShow)
        {
            isShow.IsShowOperatorButton = false;
        }

        /// <summary>
        /// Details about opening the application
        /// </summary>
        public RelayCommand<string> OpenAppletCommand { get; set; }
        /// <summary>
        /// Opens the applet named by the command parameter with no message attached.
        /// </summary>
        private void OnOpenAppletCommand(string typeName)
        {
            OpenApplet(typeName, null);
        }
        /// <summary>
        /// Picks one of three paths: a silent login plus the applet, the login panel, or the applet
        /// alone, with an offline toast when there is no connection.
        /// </summary>
        private void OpenApplet(string typeName, string message)
        {
            // Logged in but without a token, while online and past OOBE: it asks for a silent
            // login and also queues the applet request and shows the Applet panel right away,
            // without waiting for the login.
            if (AccountManager.Token == null && AccountManager.IsLogin && NetworkTool.IsConnectedToInternet() && AppConfiguration.Instance.OOBEFlag) //Newly added criteria for jumping to the Toolkit details page
            {
                EventAggregator.Instance.Publish("Notify_SlientLogin");
                AppletManager.Instance.Value.PendingRequest = AppletLoadingRequest.CreateFromTypeName(typeName, message);
                EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Applet);
            }
            else
            {
                // A user who is not logged in is sent to the Login panel and the request is
                // dropped. If the Login panel is already showing, the code falls through to the
                // network check instead.
                if (!AccountManager.IsLogin && StateManager.CurrentSideExtend != SideExtendMode.Login)
                {
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Login);
                    return;
                }

                // Online: the request is stored in AppletManager's PendingRequest before the panel
                // switch, so the Applet panel can pick it up when it opens.
                if (NetworkTool.IsConnectedToInternet())
                {
                    AppletManager.Instance.Value.PendingRequest = AppletLoadingRequest.CreateFromTypeName(typeName, message);
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Applet);
                }
                else
                {
                    // Offline: only a warning toast is shown on the chat panel, and no request is
                    // queued.
                    ToastModel toast = new ToastModel()
                    {
                        ToastType = ToastType.Warm,
                        Content = StringResources.Network_Disconnect_Tips
                    };

                    EventAggregator.Instance.Publish(NotifyConstants.Notify_ShowChatPanelToast, toast);
                }
            }
        }

        /// <summary>
        /// Close the SideExtendOption expansion option
        /// </summary>
        public RelayCommand CloseSideExtendCommand { get; set; }

       

        /// <summary>
        /// Publishes Hide so the side extension panel closes, whatever panel it is showing.
        /// </summary>
        private void OnCloseSideExtend()
        {
            EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
        }

        /// <summary>
        /// TTS Conversion Video
        /// </summary>
        public RelayCommand<ChatBaseModel> TTSConvertVideoCommand { get; set; }
        /// <summary>
        /// TTS Voice Conversion Video
        /// </summary>
        /// <param name="model"></param>
        private async void OnTTSConvertVideoCommand(ChatBaseModel model)
        {
            // With no connection it shows a warning toast and returns without changing any card
            // flags or the audio.
            if (!NetworkTool.IsConnectedToInternet())
            {
                VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Warm, StringResources.AccountUnblocking_Submit_FailTip);
                return;
            }
            // A card has played before: the old card is reset and the new one marked at once, and
            // the audio restarts on a background task.
            if (_currentVideoSelectModel != null)
            {
                SetStopCurrentVideo();
                SetStartVideo(model);
                // On the thread pool it stops the current output, waits 200 ms, starts the new
                // text, waits another 500 ms and then records the new card. For about 700 ms the
                // field still points at the old card.
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    WaveOutHelper.GetInstance().StopWaveOut();
                    await System.Threading.Tasks.Task.Delay(200);
                    WaveOutHelper.GetInstance().StartVideo(model.ChatText);
                    await System.Threading.Tasks.Task.Delay(500);
                    // Set from the background task through the field, not the property, so no
                    // change notification is raised.
                    _currentVideoSelectModel = model;
                });
            }
            else
            {
                // First playback: the flags are set directly on the passed card rather than looked
                // up by SentenceId, and audio starts synchronously.
                _currentVideoSelectModel = model;
                model.SubSwitch = false;
                model.PlaySwitch = true;
                WaveOutHelper.GetInstance().StartVideo(model.ChatText);
            }
        }
        /// <summary>
        /// sentenceID Stop Not Empty
        /// </summary>
        private void SetStopCurrentVideo()
        {
            // A card without a SentenceId cannot be found in either list, so no card is reset.
            if (string.IsNullOrEmpty(_currentVideoSelectModel.SentenceId))
                return;

            // The cloud list is searched first, and the local list only when no cloud card has
            // that SentenceId. The first match wins.
            var Currentmodel = CloudConversations.FirstOrDefault(x => x.SentenceId == _currentVideoSelectModel.SentenceId);
            if (Currentmodel != null)
            {
                // SubSwitch true with PlaySwitch false is the same stopped state that the
                // MainSwitch sweeps set.
                Currentmodel.SubSwitch = true;
                Currentmodel.PlaySwitch = false;
            }
                
            else
            {
                var model = Conversations.FirstOrDefault(x => x.SentenceId == _currentVideoSelectModel.SentenceId);
                if (model != null)
                {
                    model.SubSwitch = true;
                    model.PlaySwitch = false;
                }
            }
        }
        /// <summary>
        /// StartVideo
        /// </summary>
        /// <param name="model"></param>
        private void SetStartVideo(ChatBaseModel model)
        {
            // With an empty SentenceId nothing is marked as playing, although
            // OnTTSConvertVideoCommand still starts the audio for that card.
            if (string.IsNullOrEmpty(model.SentenceId))
                return;

            // Same lookup order as SetStopCurrentVideo, cloud first and then local, so both calls
            // resolve a SentenceId the same way.
            var Currentmodel = CloudConversations.FirstOrDefault(x => x.SentenceId == model.SentenceId);
            if (Currentmodel != null)
            {
                Currentmodel.SubSwitch = false;
                Currentmodel.PlaySwitch = true;
            }
            else
            {
                var LocalModel = Conversations.FirstOrDefault(x => x.SentenceId == model.SentenceId);
                if (LocalModel != null)
                {
                    LocalModel.SubSwitch = false;
                    LocalModel.PlaySwitch = true;
                }
            }
        }

        /// <summary>
        /// Reopen the Related Documents panel
        /// </summary>
        public RelayCommand<ChatBaseModel> OpenRelativeFileCommand { get; set; }
        /// <summary>
        /// Toggles a card's preview and routes it by its runtime type to the related-files, PPT or
        /// answer-detail panel.
        /// </summary>
        private void OnOpenRelativeFileCommand(ChatBaseModel model)
        {
            Log("ChatPanelVM OnOpenRelattiveFileCommand");
            // The as casts yield null for other types, and the branches below use those nulls to
            // pick the panel.
            ChatAnswerRelevantModel ChatAnswerRelevanModel = model as ChatAnswerRelevantModel;
            ChatAnswerPPTIndexModel model1 = model as ChatAnswerPPTIndexModel;
            // It closes only when the card is checked and its ChatType equals the last opened
            // type. A checked card of another type falls to the else branch and is reopened.
            if (model.IsCheckedPreview == true && model.ChatType == CurrentTtype)
            {
                model.IsCheckedPreview = false;
                model.FreeChatBackGround = System.Windows.Media.Colors.White;
                EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
            }
            else
            {
                model.IsCheckedPreview = true;
                // Opaque light blue marks the card whose panel is open. Closing restores White.
                model.FreeChatBackGround = System.Windows.Media.Color.FromArgb(255, 240, 250, 255);
                // Records the type so the next click on a card of this type closes the panel
                // instead of reopening it.
                CurrentTtype = model.ChatType;
                if (ChatAnswerRelevanModel != null)
                {
                    // Relevant answers open the file page with no file preselected.
                    OpenRelativeFilePage(ChatAnswerRelevanModel, null);
                }
                else if (model1 != null)
                {
                    // The panel receives the PPT index card together with the currently selected
                    // thumbnail, which may be null.
                    Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem> data = new Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem>(model1, SelectPPTImage);
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<object>
                    {
                        SideExtendMode.PPTRelated,
                        data
                    });
                }
                else
                {
                    // Any other card type opens the generic answer-detail panel with the card
                    // itself as payload.
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<object>
                    {
                        SideExtendMode.AnswerDetail,
                        model
                    });
                }
            }
        }

        /// <summary>
        /// Open the PPTPageExtend panel
        /// </summary>
        public RelayCommand<ChatBaseModel> OpenPPTPageExtendCommand { get; set; }
        /// <summary>
        /// Toggles the card's preview no matter what its type is.
        /// </summary>
        private void OnOpenPPTPageExtendCommand(ChatBaseModel model)
        {
            Log("ChatAnswerOperatorVM OnOpenPPTPageExtendCommand model");
            if (model != null)
            {
                if (model.IsCheckedPreview == true)
                {
                    model.IsCheckedPreview = false;
                    model.FreeChatBackGround = System.Windows.Media.Colors.White;
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
                }
                else
                {
                    // For a card that is not a PPT index model, the cast gives null: the card is
                    // still highlighted, but no panel message is sent.
                    var pptmodel = model as ChatAnswerPPTIndexModel;
                    Log("ChatAnswerOperatorVM OnOpenPPTPageExtendCommand pptmodel");
                    model.IsCheckedPreview = true;
                    model.FreeChatBackGround = System.Windows.Media.Color.FromArgb(255, 240, 250, 255);
                    if (pptmodel != null)
                    {
                        Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem> data = new Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem>(pptmodel, SelectPPTImage);
                        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<object>
                        {
                            SideExtendMode.PPTRelated,
                            data
                        });
                    }
                }
            }
        }

        public RelayCommand<ChatAnswerRelevantModel> OpenRelevantAndPreviewCommand { get; set; }

        /// <summary>
        /// Opens the related-files page for a relevant answer with the currently selected file
        /// preselected.
        /// </summary>
        private void OnOpenRelevantAndPreviewCommand(ChatAnswerRelevantModel model)
        {
            Log("ChatPanelVM OnOpenRelevantAndPreviewCommand");
            if (model == null) return;
            // Clicking again with a single source file while that page is already open does
            // nothing. A null SourceFiles makes this test false, so the page opens.
            if (model.SourceFiles?.Length == 1 && StateManager.CurrentSideExtend == SideExtendMode.RelativeFile)
            {
                return;
            }
            OpenRelativeFilePage(model, _selectedRelevantFile);

        }

        /// <summary>
        /// Document Polishing
        /// </summary>
        public RelayCommand<ChatAnswerDocumentSummaryModel> DocumentRefineCommand { get; set; }

        /// <summary>
        /// Asks the service to refine a summary. The card shows a fixed request text, while the
        /// request carries the summary's own text.
        /// </summary>
        private async void OnDocumentRefineCommand(ChatAnswerDocumentSummaryModel summaryModel)
        {
            Log("ChatPanelVM OnDocumentRefineCommand");

            string chatText = "Please help me refine this document";

            ChatAskNormalModel card = CreateChatRequestData(chatText);

            // The ask card is added to the page before the request is sent, so it appears above
            // the answer that follows.
            PageConversationsAdd(card);
            _isNewChat = true;

            EventAggregator.Instance.Publish(NotifyConstants.Notify_ShowHomepageCard, true);

            // Each request gets a fresh GUID as Lid. The Summary intention is sent with the
            // summary text as Msg and no file list.
            ChatReq req = new ChatReq
            {
                Msg = summaryModel.ChatText,
                Lid = Guid.NewGuid().ToString(),
                Intention = ChatIntention.Summary.ToString()
            };

            await SendRequestAsync(req, false);
        }
        /// <summary>
        /// Draft Invitation
        /// </summary>
        public RelayCommand<ChatAnswerEmailSummaryModel> CreateOutlookInviteCommand { get; set; }

        /// <summary>
        /// Starts a new session that drafts an invitation from an email summary, sending the
        /// group's first message along with the email's files.
        /// </summary>
        private async void OnCreateOutlookInviteCommand(ChatAnswerEmailSummaryModel model)
        {
            Log("ChatPanelVM OnCreateOutlookInviteCommand");

            string text = StringResources.ChatAnswer_DraftInvitation;
            ChatAskNormalModel card = CreateChatRequestData(text);

            PageConversationsAdd(card);

            // Switches to a new session after the ask card has been added, then marks the chat as
            // new.
            SetCurrentChat(false); //New Session
            _isNewChat = true;

            IsShowAnnex = true;
            IsShowImage = false;

            // Any open side panel is closed before the request starts.
            EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);


            var filePaths = model.EmailFilePaths;

            // When the knowledge base returns document info, the paths are replaced by each
            // document's DocumentLinkPath. On null the email's own paths are sent.
            var filesData = KnowledgeBaseBusiness.GetDocumentsInfo(model.EmailFilePaths);
            if (filesData != null)
            {
                filePaths = filesData.Select(c => c.DocumentLinkPath).ToArray(); //Prioritize the knowledge base document link path
            }

            EventAggregator.Instance.Publish(NotifyConstants.Notify_ShowHomepageCard, true);


            //Check Enable Cloud
            string chatText1 = string.Empty;
            // Takes the text of the first card, in list order, that shares the summary's
            // ChatGroupID. The cloud list is used when cloud mode is on, and Msg is null when no
            // card matches.
            if (IsUseCloudMark)
            {
                chatText1 = CloudConversations
                                .Where(c => c.ChatGroupID == model.ChatGroupID)
                                .FirstOrDefault()?.ChatText;
            }
            else
            {
                chatText1 = Conversations
                            .Where(c => c.ChatGroupID == model.ChatGroupID)
                            .FirstOrDefault()?.ChatText;
            }
            ChatReq req = new ChatReq
            {
                Msg = chatText1,
                Lid = Guid.NewGuid().ToString(),
                FileList = filePaths,
                Intention = ChatIntention.Schedule.ToString()
            };

            await SendRequestAsync(req, false);
        }

        /// <summary>
        /// Create Outlook Meeting
        /// </summary>
        public RelayCommand<ChatAnswerMeetingInvitationModel> MeetingInviteCommand { get; set; }

        /// <summary>
        /// Creates the meeting invitation on the thread pool, so the UI thread does not block on
        /// Outlook. The returned task is not awaited.
        /// </summary>
        private void OnMeetingInviteCommand(ChatAnswerMeetingInvitationModel meetting)
        {
            Log("ChatPanelVM OnMeetingInviteCommand");
            if (meetting == null) return;


            Task.Run(() =>
            {
                OutlookMaster.CreateMeetingInvite(
                meetting.Subject,
                "",
                meetting.ChatText,
                meetting.Recipients
                );
            });
        }

        /// <summary>
        /// Open the AnswerDetail Panel
        /// </summary>
        public RelayCommand<ChatBaseModel> OpenAnswerDetailCommand { get; set; }

        /// <summary>
        /// Opens or closes the detail panel for a card, and keeps one highlighted card through
        /// AnswerDetailModel.
        /// </summary>
        private void OnOpenAnswerDetailCommand(ChatBaseModel model)
        {
            Log("ChatPanelVM OnOpenAnswerDetailCommand");

            // The previous detail card is unhighlighted only when its checked state differs from
            // the new card's. For example, if the old card is checked and the new one is not, the
            // old one is cleared.
            if (AnswerDetailModel != null)
            {
                if (AnswerDetailModel.IsCheckedPreview != model.IsCheckedPreview)
                {
                    AnswerDetailModel.IsCheckedPreview = false;
                    AnswerDetailModel.FreeChatBackGround = System.Windows.Media.Colors.White;
                }
            }
            // Relevant cards toggle the related-files panel. Their background colour is never
            // changed on this path.
            if (model.ChatType == ChatType.Relevant)
            {
                // If the related-files or knowledge-base panel is open, the click unchecks the
                // card and hides the panel.
                if (StateManager.CurrentSideExtend == SideExtendMode.RelativeFile)
                {
                    model.IsCheckedPreview = false;
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
                }
                else
                {
                    if (StateManager.CurrentSideExtend == SideExtendMode.KnowledgeBase)
                    {
                        model.IsCheckedPreview = false;
                        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
                    }
                    else
                    {
                        model.IsCheckedPreview = true;

                        // The cast relies on cards of ChatType.Relevant being
                        // ChatAnswerRelevantModel instances. The file list opens with no file
                        // preselected.
                        Tuple<List<FileModel>, FileModel> data = new Tuple<List<FileModel>, FileModel>((model as ChatAnswerRelevantModel).FileList, null);

                        EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<object>
					{
						SideExtendMode.RelativeFile,
						data
					});
                    }
                }
                // Recorded after the toggle, so the next call compares against this card.
                AnswerDetailModel = model;
            }
            else
            {
                AnswerDetailModel = model;
                // A checked card is closed: its highlight is cleared and the panel is hidden.
                if (model.IsCheckedPreview == true)
                {
                    model.IsCheckedPreview = false;
                    model.FreeChatBackGround = System.Windows.Media.Colors.White;
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, SideExtendMode.Hide);
                }
                else
                {
                    if (!model.IsUseCloud)
                    {
                        // Fills ProblemChatText from the card just above when that card is an ask
                        // card. For example, an answer at index 3 takes the text of the ask at
                        // index 2, while index 0 or -1 (not found) is skipped.
                        var idx = Conversations.IndexOf(model);
                        if (idx > 0)
                        {
                            var ProblemModel = Conversations.ElementAt(idx - 1) as ChatAskNormalModel;
                            model.ProblemChatText = ProblemModel?.ChatText;
                        }
                    }
                    else
                    {
                        // Cloud answers are looked up in the cloud list, since their position in
                        // the local list has no meaning.
                        var idx = CloudConversations.IndexOf(model);
                        if (idx > 0)
                        {
                            var ProblemModel = CloudConversations.ElementAt(idx - 1) as ChatAskNormalModel;
                            model.ProblemChatText = ProblemModel?.ChatText;
                        }
                    }
                    // Highlight and panel open happen after ProblemChatText is set, so the detail
                    // panel receives the question along with the answer.
                    model.IsCheckedPreview = true;
                    model.FreeChatBackGround = System.Windows.Media.Color.FromArgb(255, 240, 250, 255);
                    EventAggregator.Instance.Publish(NotifyConstants.Notify_SideChanged, new List<object>
				{
					SideExtendMode.AnswerDetail,
					model
				});
                }
            }
        }

        /// <summary>
        /// Open or Close Cloud Panel
        /// </summary>
        public RelayCommand UseCloudCommand { get; set; }
        #endregion

    }

}
