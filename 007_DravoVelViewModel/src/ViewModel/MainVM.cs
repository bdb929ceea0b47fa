/*
 * Backs the main window: it exposes bindable flags and texts for the login, logout, update,
 * account-block and toast overlays, plus the commands the view invokes. The constructor wires each
 * command to its handler and subscribes handlers to named EventAggregator messages, so most state
 * changes arrive as published strings such as Notify_SideChanged rather than as direct calls.
 * Several handlers also publish messages that other subscribers receive, this class among them.
 * Shared state lives in StateManager, AccountManager and AppConfiguration.Instance, which the code
 * reads and writes alongside its own fields. On load it checks the forced-login age, then
 * refreshes account status, sets up the chat session and queries the performance and GPU service.
 */
using DravoVel.Assist;
using DravoVel.Assist.FeatureConfig;
using DravoVel.Assist.Ludp;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.LocalPlayer;
using DravoVel.Assist.Network;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel.Update;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace DravoVel.ViewModel.ViewModel
{
    public class MainVM : VMBase
    {
        /// <summary>
        /// Records whether OpenKnowledgeBaseCommand opened the knowledge base panel, so a second
        /// press while that panel is current hides it instead of publishing it again.
        /// </summary>
        private bool isExtend;
        /// <summary>
        /// Created and registered in OnLoadedCommand on the instance that VMLocator holds, so it
        /// stays null until the view has loaded.
        /// </summary>
        public UpdateHandel _UpdateHandel;
        private double _chatWidth;
        private AccountRiskControlVM _accountRiskControl;
        private ImageSource _watermarkSource;
        private bool _isTopmost;
        private bool _isPlayer;
        private bool _isShowLogin;
        private bool _isShowLogout;
        private bool _isShowOOBE;
        private bool _isOpenMoreFunction;
        private double _inputHight;
        private bool _isKBAnalyzing;
        private bool _isMaskVisible;
        private bool _isDisplayChatHistoryPage;
        private bool _isUpdate;
        private bool _isForcedUpdates;
        /// <summary>
        /// Tooltip for the topmost toggle. It starts at ToolTip_Topping because IsTopmost starts
        /// false, and OnWindowsTopmostCommand keeps the two in step afterwards.
        /// </summary>
        private string _ping_Tips = StringResources.ToolTip_Topping;
        /// <summary>
        /// Raised with false only by OnChatHistoryCommand, just before the history page is shown.
        /// </summary>
        public event EventHandler<bool> IsOpenFunction;
        /// <summary>
        /// Raised by Notify_SideChanged after StateManager.CurrentSideExtend is updated. It carries
        /// the new mode and either null or the last item of a list payload.
        /// </summary>
        public event Action<SideExtendMode, object> SideExtendChanged;
        public event Action SetHistoryDialogue;

        public double ChatWidth
        {
            get
            {
                return _chatWidth;
            }

            set
            {
                SetProperty(ref _chatWidth, value);
            }
        }

        public AccountRiskControlVM AccountRiskControl
        {
            get
            {
                return _accountRiskControl;
            }
            set
            {
                SetProperty(ref _accountRiskControl, value);
            }
        }

        public string Ping_Tips
        {
            get => _ping_Tips;
            set
            {
                SetProperty(ref _ping_Tips, value);
            }
        }

        public ImageSource WatermarkSource
        {
            get { return _watermarkSource; }
            set { SetProperty(ref _watermarkSource, value); }
        }

        public bool IsTopmost
        {
            get { return _isTopmost; }
            set { SetProperty(ref _isTopmost, value); }
        }

        private bool _isEnable = true;

        public bool IsEnable
        {
            get { return _isEnable; }
            set { SetProperty(ref _isEnable, value); }
        }

        public bool IsPlayer
        {
            get { return _isPlayer; }
            set { SetProperty(ref _isPlayer, value); }
        }

        public bool IsShowLogin
        {
            get { return _isShowLogin; }
            set { SetProperty(ref _isShowLogin, value); }
        }

        /// <summary>
        /// Starts at the same text that Notify_Login sets when login is shown; Notify_Login
        /// switches it to Setting_LogOut when login is hidden.
        /// </summary>
        private string _loginStatusText = StringResources.History_Log_In;

        public string LoginStatusText
        {
            get { return _loginStatusText; }
            set { SetProperty(ref _loginStatusText, value); }
        }

        public bool IsShowLogout
        {
            get { return _isShowLogout; }
            set { SetProperty(ref _isShowLogout, value); }
        }

        public bool IsShowOOBE
        {
            get { return _isShowOOBE; }
            set { SetProperty(ref _isShowOOBE, value); }
        }

        public bool IsOpenMoreFunction
        {
            get { return _isOpenMoreFunction; }
            set { SetProperty(ref _isOpenMoreFunction, value); }
        }

        public double InputHight
        {
            get
            {
                return _inputHight;
            }
            set
            {
                SetProperty(ref _inputHight, value);
            }
        }

        public bool IsKBAnalyzing
        {
            get { return _isKBAnalyzing; }
            set { SetProperty(ref _isKBAnalyzing, value); }
        }

        public bool IsMaskVisible
        {
            get { return _isMaskVisible; }
            set { SetProperty(ref _isMaskVisible, value); }
        }
        public bool IsDisplayChatHistoryPage
        {
            get => _isDisplayChatHistoryPage;
            set => SetProperty(ref _isDisplayChatHistoryPage, value);
        }

        public bool IsUpdate
        {
            get => _isUpdate;
            set => SetProperty(ref _isUpdate, value);
        }

        public bool IsForcedUpdates
        {
            get => _isForcedUpdates;
            set => SetProperty(ref _isForcedUpdates, value);
        }

        /// <summary>
        /// Caption for the button that leaves the update prompt. Notify_NeedUpdate picks an exit
        /// caption for forced updates and a cancel caption otherwise, which matches
        /// OnUpdateExitCommand exiting the process only when IsForcedUpdates is set.
        /// </summary>
        public string UpdateExitAndCancelContentString
        {
            get => _updateExitAndCancelContentString;
            set => SetProperty(ref _updateExitAndCancelContentString, value);
        }

        public string UpdateString
        {
            get => _updateString;
            set => SetProperty(ref _updateString, value);
        }

        /// <summary>
        /// Only Notify_ToSealAccount sets this, always to true; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool IsShowSealAccount
        {
            get => _isShowSealAccount;
            set => SetProperty(ref _isShowSealAccount, value);
        }

        /// <summary>
        /// Set by OnNotifySealAccountHandler when a blocked account's handling progress is
        /// PROCESSING.
        /// </summary>
        public bool IsHasAppealed
        {
            get { return _isHasAppealed; }
            set { SetProperty(ref _isHasAppealed, value); }
        }


        public ToastType CurrentToastType
        {
            get => _currenttoastType;
            set => SetProperty(ref _currenttoastType, value);
        }

        public string ContentStr
        {
            get => _contentStr;
            set => SetProperty(ref _contentStr, value);
        }

        /// <summary>
        /// ShowToastControl sets exactly one of ToastShowToHome and ToastShowToFlank; the chat
        /// panel and button toasts use only ToastShowToHome.
        /// </summary>
        public bool ToastShowToHome
        {
            get => _toastShoToHome;
            set => SetProperty(ref _toastShoToHome, value);
        }

        public bool ToastShowToFlank
        {
            get => _toastShowToFlank;
            set => SetProperty(ref _toastShowToFlank, value);
        }

        /// <summary>
        /// Visible for button toasts and for home toasts from ShowToastControl; every other path
        /// collapses it, and so does ResetToast.
        /// </summary>
        public Visibility InteractToastVisibility
        {
            get => _interactToastVisibility;
            set => SetProperty(ref _interactToastVisibility, value);
        }

        public string ToastFirstContent
        {
            get => _toastFirstContent;
            set => SetProperty(ref _toastFirstContent, value);
        }
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// Runs as async void straight from the command, so the view does not wait for it. The
        /// account check finishes first because ForceLoginTime is awaited. The steps after it start
        /// work that completes later.
        /// </summary>
        private async void OnLoadedCommand()
        {
            // Assigns through VMLocator.Instance.MainVM rather than this, so the handler belongs
            // to whichever instance the locator holds.
            VMLocator.Instance.MainVM._UpdateHandel = new Update.UpdateHandel();
            VMLocator.Instance.MainVM._UpdateHandel.RegisterHandle();
            Logs.Log("MainVM OnLoadedCommand");
            // Only a logged-in, online session that has finished the first-run flow gets the
            // seven-day age check and a silent login. Every other case goes to
            // Notify_AccountStatus, which ignores the false argument and branches again on the
            // network and login state.
            if (AccountManager.IsLogin && NetworkTool.IsConnectedToInternet() && AppConfiguration.Instance.OOBEFlag)
            {
                // True means ForceLoginTime has already logged the account out, so a silent login
                // would be pointless.
                var isLogout = await ForceLoginTime();
                if (!isLogout)
                {
                    EventAggregator.Instance.Publish("Notify_SlientLogin");
                }
            }
            else
            {
                Notify_AccountStatus(false);
            }
            // Runs whatever the login state, after the account branch has settled.
            Notify_InitChatSession();
            EventAggregator.Instance.Publish("Notify_UpdateShowPEToDevice", "get_pe_support_state_internal");
            // GetSysPerformance and GetCheckDGPUMode are async void, so they return at their first
            // await and their results land later, in no fixed order.
            GetSysPerformance();
            GetCheckDGPUMode();
            FeatureConfigHelper.GetInstance().InitFeatureEffect();
        }

        public RelayCommand ChatHistoryCommand { get; set; }
        /// <summary>
        /// Recording and playback stop and the toast is reset before the login check, so even a
        /// logged-out user who only gets the login prompt loses any active audio.
        /// </summary>
        private void OnChatHistoryCommand()
        {
            Logs.Log("MainVM OnWindowsRightBtnCommand");
            WaveInHelper.GetInstance().StopRecording();
            WaveOutHelper.GetInstance().StopWaveOut(true);
            // The flag drops to false here and is raised at the end, so the value changes on its
            // way back to true rather than staying at true throughout.
            IsDisplayChatHistoryPage = false;
            EventAggregator.Instance.Publish("Notify_ResetToast");
            if (!AccountManager.IsLogin)
            {
                IsShowLogin = true;
                return;
            }
            IsOpenFunction?.Invoke(this, false);
            IsDisplayChatHistoryPage = true;
        }
        public RelayCommand<bool> WindowsTopmostCommand { get; set; }
        /// <summary>
        /// A pinned window shows ToolTip_UnTopping and an unpinned one shows ToolTip_Topping, the
        /// same pairing that _ping_Tips starts with.
        /// </summary>
        private void OnWindowsTopmostCommand(bool isTopmost)
        {
            IsTopmost = isTopmost;
            Ping_Tips = isTopmost ? StringResources.ToolTip_UnTopping : StringResources.ToolTip_Topping;
        }
        public RelayCommand OpenKnowledgeBaseCommand { get; set; }
        /// <summary>
        /// Login is required. There are three cases: if another panel is current, the knowledge
        /// base opens and is tracked. If the knowledge base is current and was opened here, it
        /// hides. If it is current but came from elsewhere, it is published again and tracked.
        /// Example: from Hide, presses one, two and three open, hide and open.
        /// </summary>
        private void OnOpenKnowledgeBaseCommand()
        {
            Logs.Log("MainVM OnOpenKnowledgeBaseCommand");
            if (!AccountManager.IsLogin)
            {
                IsShowLogin = true;
                return;
            }

            if (StateManager.CurrentSideExtend != SideExtendMode.KnowledgeBase)
            {
                isExtend = true;
                // This goes through the aggregator, which also reaches this class's own
                // Notify_SideChanged subscription and so updates StateManager.
                EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.KnowledgeBase);
                LudpNativeControl.TrackEvent("UIOperations", "KnowledgeBase_Open");
            }
            else
            {
                if (isExtend)
                {
                    isExtend = false;
                    EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
                }
                else
                {
                    EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.KnowledgeBase);
                    isExtend = true;
                    LudpNativeControl.TrackEvent("UIOperations", "KnowledgeBase_Open");
                }
            }
        }
        public RelayCommand MoreCommand { get; set; }
        /// <summary>
        /// Needs no login and calls Notify_SideChanged directly, so only this instance handles the
        /// change; no Notify_SideChanged message is published.
        /// </summary>
        private void OnMoreCommand()
        {
            WaveInHelper.GetInstance().StopRecording();
            WaveOutHelper.GetInstance().StopWaveOut(true);
            Notify_SideChanged(SideExtendMode.TipDetail);
            LudpNativeControl.TrackEvent("UIOperations", "HelpCenter_Open");
        }

        public RelayCommand LoginCommand { get; set; }
        /// <summary>
        /// Does nothing when offline, when already logged in, or when the login panel is already
        /// current. The last check keeps SideExtendChanged from firing again for the same mode.
        /// </summary>
        private void OnLoginCommand()
        {
            Logs.Log("MainVM OnLoginCommand Start");

            if (NetworkTool.IsConnectedToInternet())
            {
                var mode = StateManager.CurrentSideExtend;

                if (!AccountManager.IsLogin && mode != SideExtendMode.Login)
                {
                    Notify_SideChanged(SideExtendMode.Login);
                }
            }

            Logs.Log("MainVM OnLoginCommand End");
        }

        public RelayCommand LogOutCommand { get; set; }
        /// <summary>
        /// Presses made while offline are ignored. Online, the UI state is reset only after
        /// LogoutAsync has completed.
        /// </summary>
        private async void OnLogOutCommand()
        {
            Logs.Log("MainVM OnLogOutCommand Start");

            if (NetworkTool.IsConnectedToInternet())
            {
                await AccountManager.LogoutAsync();
                IsShowLogout = false;
                IsOpenMoreFunction = false;
                EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
                IsDisplayChatHistoryPage = false;
            }

            Logs.Log("MainVM OnLoginCommand End");
        }

        public RelayCommand ClosesLoginComand { get; set; }
        /// <summary>
        /// Hides both the login prompt and the side panel. The side panel is hidden through a
        /// publish, so every Notify_SideChanged subscriber sees Hide.
        /// </summary>
        private void OnClosesLoginComand()
        {
            Logs.Log("MainVM OnClosesLoginComand Start");
            IsShowLogin = false;
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            Logs.Log("MainVM OnClosesLoginComand End");
        }

        public RelayCommand SideExtendHideCommand { get; set; }
        /// <summary>
        /// The direct call does nothing when the panel is already hidden, but Notify_CheckPreview
        /// is published in either case.
        /// </summary>
        private void OnSideExtendHideCommand()
        {
            Logs.Log("MainVM OnSideExtendHideCommand");
            Notify_SideChanged(SideExtendMode.Hide);
            EventAggregator.Instance.Publish("Notify_CheckPreview");
        }

        public RelayCommand SettingCommand { get; set; }
        /// <summary>
        /// Logged-out users get the more-function menu closed and the login prompt, and their audio
        /// is left alone. Logged-in users get audio stopped, the menu closed, the Setting panel
        /// opened and a tracking event.
        /// </summary>
        private void OnSettingCommand()
        {
            if (!AccountManager.IsLogin)
            {
                IsOpenMoreFunction = false;
                IsShowLogin = true;
                return;
            }
            WaveInHelper.GetInstance().StopRecording();
            WaveOutHelper.GetInstance().StopWaveOut(true);
            IsOpenMoreFunction = false;
            Notify_SideChanged(SideExtendMode.Setting);
            LudpNativeControl.TrackEvent("UIOperations", "Setting_Open");
        }

        public RelayCommand ToastFirstCommand { get; set; }
        /// <summary>
        /// Runs the action that ShowBtnToastControl stored, then ResetToast sets it to null. Each
        /// button toast's action therefore runs at most once per display.
        /// </summary>
        private void OnToastFirstCommand()
        {
            Logs.Log("ChatPanelVM OnToastFirstCommand");
            if (_toastFirstAction != null)
            {
                _toastFirstAction();
            }

            ResetToast();
        }


        public RelayCommand TestCommand { get; set; }
        private async void OnTestCommand()
        {
            Logs.Log("MainVM OnTestCommand");
        }
        public RelayCommand StartVoiceReportCommand { get; set; }
        /// <summary>
        /// Login is required. IsPlayer and the Notify_VideoMainSwith true message here are undone
        /// by OnStopVoiceReportCommand.
        /// </summary>
        private async void OnStartVoiceReportCommand()
        {
            Logs.Log("MainVM OnStartVoiceReportCommand");
            if (!AccountManager.IsLogin)
            {
                IsShowLogin = true;
                return;
            }
            IsPlayer = true;
            // The cloud-voice tip appears once. The flag in AppConfiguration is cleared right
            // after the first toast, so later starts skip it.
            if (AppConfiguration.Instance.IsFirstUseVoiceOut)
            {
                var tm = new ToastModel()
                {
                    ToastType = ToastType.Info,
                    Content = StringResources.Tip_CloudVoice_Tip
                };
                Notify_ShowChatPanelToast(tm);
                AppConfiguration.Instance.IsFirstUseVoiceOut = false;
            }
            EventAggregator.Instance.Publish("Notify_VideoMainSwith", true);
        }
        public RelayCommand StopVoiceReportCommand { get; set; }
        private async void OnStopVoiceReportCommand()
        {
            Logs.Log("MainVM OnStopVoiceReportCommand");
            IsPlayer = false;
            EventAggregator.Instance.Publish("Notify_VideoMainSwith", false);
        }

        public RelayCommand UpdateCommand { get; set; }
        private void OnUpdateCommand()
        {
            Logs.Log("MainVM OnUpdateCommand");
            EventAggregator.Instance.Publish("Notify_ShowUpdateWindow", string.Empty);
        }

        public RelayCommand UpdateExitCommand { get; set; }
        /// <summary>
        /// Turns back on the input box that Notify_NeedUpdate turned off. This is done first, so it
        /// happens even if unregistering fails.
        /// </summary>
        private void OnUpdateExitCommand()
        {
            Logs.Log("MainVM OnUpdateExitCommand");
            EventAggregator.Instance.Publish("Notify_InputTBEnable", true);
            // Failures to unregister are only logged, so the state reset and exit decision below
            // still run.
            try
            {
                UpdateServiceCommandControl.UnregisterUpdateHandle();
            }
            catch (Exception ex)
            {
                Logs.Log($"MainVM OnUpdateExitCommand ex:{ex.Message}");
            }
            StateManager.IsUpdateDownloadOrInstall = false;
            // A forced update ends the whole process with code 0. An optional update only hides
            // the prompt.
            if (IsForcedUpdates)
            {
                Environment.Exit(0);
            }
            else
            {
                IsUpdate = false;
            }
        }

        /// <summary>
        /// Every command and subscription is created here, so the message handlers are live from
        /// construction, before LoadedCommand runs.
        /// </summary>
        public MainVM()
        {
            Logs.Log("MainVM Constructor");
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            LoginCommand = new RelayCommand(OnLoginCommand);
            ClosesLoginComand = new RelayCommand(OnClosesLoginComand);
            LogOutCommand = new RelayCommand(OnLogOutCommand);
            ChatHistoryCommand = new RelayCommand(OnChatHistoryCommand);
            OpenKnowledgeBaseCommand = new RelayCommand(OnOpenKnowledgeBaseCommand);
            WindowsTopmostCommand = new RelayCommand<bool>(OnWindowsTopmostCommand);
            SideExtendHideCommand = new RelayCommand(OnSideExtendHideCommand);
            SettingCommand = new RelayCommand(OnSettingCommand);
            TestCommand = new RelayCommand(OnTestCommand);
            MoreCommand = new RelayCommand(OnMoreCommand);
            ToastFirstCommand = new RelayCommand(OnToastFirstCommand);
            StartVoiceReportCommand = new RelayCommand(OnStartVoiceReportCommand);
            StopVoiceReportCommand = new RelayCommand(OnStopVoiceReportCommand);
            UpdateCommand = new RelayCommand(OnUpdateCommand);
            UpdateExitCommand = new RelayCommand(OnUpdateExitCommand);
            EventAggregator.Instance.Subscribe<string>("Notify_WindowTopmost", Notify_WindowTopmost);
            EventAggregator.Instance.Subscribe<bool>("Notify_KBDocStatus", Notify_KBDocStatus);
            EventAggregator.Instance.Subscribe<bool>("Notify_KBResetAdnor", Notify_KBResetAdnor);
            EventAggregator.Instance.Subscribe<bool>("Notify_ShowLogin", Notify_Login);
            EventAggregator.Instance.Subscribe<object>("Notify_SideChanged", Notify_SideChanged);
            EventAggregator.Instance.Subscribe<bool>("Notify_AccountStatus", Notify_AccountStatus);
            EventAggregator.Instance.Subscribe<ToastModel>("Notify_ShowChatPanelToast", Notify_ShowChatPanelToast);
            EventAggregator.Instance.Subscribe<ToastModel>("Notify_ShowBtnToast", Notify_ShowBtnToastControl);
            EventAggregator.Instance.Subscribe<ToastModel>("Notify_ShowToast", Notify_ShowToast);
            EventAggregator.Instance.Subscribe("Notify_ResetToast", Notify_ResetToast);
            EventAggregator.Instance.Subscribe("Notify_CloseOOBE", Notify_CloseOOBE);
            EventAggregator.Instance.Subscribe<int>("Notify_NeedUpdate", Notify_NeedUpdate);
            EventAggregator.Instance.Subscribe<bool>("Notify_ToSealAccount", Notify_ToSealAccount);
            EventAggregator.Instance.Subscribe("Notify_InitChatSession", Notify_InitChatSession);
            // Holding the callback in a field keeps the delegate reachable for as long as this
            // object lives, while the service side holds on to it.
            _notifySealAccountHandler = new Pipe_CallBack(OnNotifySealAccountHandler);
            MainServiceCommandControl.RegisterSealAccountAsync(_notifySealAccountHandler);
        }
        /// <summary>
        /// Clears both placements and then sets exactly one; a home placement also shows the
        /// interaction area. A fresh timer replaces any earlier one and hides both placements after
        /// DownCount seconds. Example: DownCount 2 with isToastShowToHome false shows the flank
        /// toast for about two seconds.
        /// </summary>
        public void ShowToastControl(ToastType currentToastType, string contentStr, bool isToastShowToHome = false, int DownCount = 2)
        {
            ToastShowToFlank = false;
            ToastShowToHome = false;
            CurrentToastType = currentToastType;
            ContentStr = contentStr;
            if (isToastShowToHome)
            {
                ToastShowToHome = true;
                InteractToastVisibility = Visibility.Visible;
            }
            else
            {
                ToastShowToFlank = true;
                InteractToastVisibility = Visibility.Collapsed;
            }
            // Stopping the previous timer keeps its tick from hiding this newer toast early.
            if (_toastTimer != null)
            {
                _toastTimer.Stop();
            }
            _toastTimer = new DispatcherTimer();
            _toastTimer.Interval = TimeSpan.FromSeconds(DownCount);
            _toastTimer.Tick += delegate (object sender, EventArgs e)
            {
                ToastShowToFlank = false;
                ToastShowToHome = false;
            };
            _toastTimer.Start();
        }

        /// <summary>
        /// Uses the same timer replacement as ShowToastControl, but with a fixed two seconds and
        /// home placement only, and without a button area. It leaves ToastShowToFlank unchanged.
        /// </summary>
        public void ShowChatPanlToastControl(ToastType currentToastType, string contentStr)
        {
            CurrentToastType = currentToastType;
            ContentStr = contentStr;
            ToastShowToHome = true;
            InteractToastVisibility = Visibility.Collapsed;
            if (_toastTimer != null)
            {
                _toastTimer.Stop();
            }
            _toastTimer = new DispatcherTimer();
            _toastTimer.Interval = TimeSpan.FromSeconds(2);
            _toastTimer.Tick += delegate (object sender, EventArgs e)
            {
                ToastShowToHome = false;
            };
            _toastTimer.Start();
        }
        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread and skips it when there
        /// is no Application. The old timer is stopped and no new one is started, so the button
        /// toast stays up until ResetToast runs.
        /// </summary>
        public void ShowBtnToastControl(ToastType toastType, string text, string content, Action command)
        {
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                Logs.Log("MainVM ShowBtnToastControl");
                _toastTimer?.Stop();
                CurrentToastType = toastType;
                ContentStr = text;
                ToastShowToHome = true;
                ToastFirstContent = content;
                InteractToastVisibility = Visibility.Visible;
                _toastFirstAction = command;
            });
        }
        /// <summary>
        /// Also runs on the UI dispatcher. Clearing the stored action makes a later press of
        /// ToastFirstCommand run nothing.
        /// </summary>
        public void ResetToast()
        {
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                Logs.Log("MainVM ResetToast");
                _toastTimer?.Stop();
                _toastFirstAction = null;
                ToastShowToHome = false;
                InteractToastVisibility = Visibility.Collapsed;
                ContentStr = string.Empty;
                ToastFirstContent = string.Empty;
            });
        }
        /// <summary>
        /// Compares the stored RefreshLoginTime, in Unix seconds, with now, using fractional
        /// TotalDays. At three days or more it marks AppConfiguration as logged out, ends with
        /// RefreshLoginTime empty and clears the account info. Example: a value stored 259200
        /// seconds ago gives 3.0 days and logs out; 259199 seconds gives about 2.99999 and keeps
        /// the login.
        /// </summary>
        private void RefreshLoginTime(DateTimeOffset dateTimeOffset)
        {
            Logs.Log("MainVM RefreshLoginTime Start");

            var nowTime = DateTimeOffset.Now.ToUnixTimeSeconds();
            if (!string.IsNullOrEmpty(AppConfiguration.Instance.RefreshLoginTime))
            {
                long refreshLoginTime = long.Parse(AppConfiguration.Instance.RefreshLoginTime);
                DateTime dt1 = DateTimeOffset.FromUnixTimeSeconds(nowTime).UtcDateTime;
                DateTime dt2 = DateTimeOffset.FromUnixTimeSeconds(refreshLoginTime).UtcDateTime;

                TimeSpan diff = dt1 - dt2;

                double days2 = diff.TotalDays;
                if (days2 >= 3)
                {   
                    // The later assignment to an empty string is the value that remains.
                    AppConfiguration.Instance.RefreshLoginTime = dateTimeOffset.ToUnixTimeSeconds().ToString();
                    AppConfiguration.Instance.IsLogin = false;
                    AppConfiguration.Instance.RefreshLoginTime = string.Empty;
                    AccountManager.ClearLIDInfo();
                }
            }
            Logs.Log("App RefreshLoginTime End");
        }

        /// <summary>
        /// Uses diff.Days, the whole-day part of the span, so 6 days 23 hours counts as 6 and keeps
        /// the session. At 7 whole days it awaits LogoutAsync and returns true. An empty
        /// ForceLoginTime returns false. Only the false path writes the End log line.
        /// </summary>
        private async Task<bool> ForceLoginTime()
        {
            Logs.Log("MainVM ForceLoginTime Start");
            var nowTime = DateTimeOffset.Now.ToUnixTimeSeconds();
            if (!string.IsNullOrEmpty(AppConfiguration.Instance.ForceLoginTime))
            {
                long refreshLoginTime = long.Parse(AppConfiguration.Instance.ForceLoginTime);
                Logs.Log("MainVM ForceLoginTime ForceLoginTime" + refreshLoginTime.ToString());
                DateTime dt1 = DateTimeOffset.FromUnixTimeSeconds(nowTime).UtcDateTime;
                DateTime dt2 = DateTimeOffset.FromUnixTimeSeconds(refreshLoginTime).UtcDateTime;

                TimeSpan diff = dt1 - dt2;

                double days2 = diff.Days;
                if (days2 >= 7)
                {   
                    await AccountManager.LogoutAsync();
                    return true;
                }
            }

            Logs.Log("MainVM ForceLoginTime End");
            return false;
        }
        /// <summary>
        /// 获取是否支持extreme模式
        /// </summary>
        public async void GetSysPerformance()
        {
            // Maps the service's performance mode to StateManager.IsNeedSetExtremeMode. MMC_Cool
            // and MMC_Auto set it to true, MMC_Performance sets it to false, and any other value
            // leaves it unchanged. An empty result returns early. A JSON error, or a response
            // without Data, throws an exception that is only logged.
            try
            {
                string result = await MainServiceCommandControl.GetSysPerformanceAsync();
                Logs.Log($"MainVM GetPerformance result:{result}");
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
                var baseRep = System.Text.Json.JsonSerializer.Deserialize<BaseResp<PerformanceResp>>(result);
                if(baseRep.Data.Performance== "MMC_Cool")
                {
                    StateManager.IsNeedSetExtremeMode = true;
                        return;
                }
                if(baseRep.Data.Performance== "MMC_Auto")
                {
                    StateManager.IsNeedSetExtremeMode = true;
                    return;
                }
                if(baseRep.Data.Performance== "MMC_Performance")
                {
                    StateManager.IsNeedSetExtremeMode = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"MainVM GetPerformance exception:{ex.Message}");
            }
        }

        public async void GetCheckDGPUMode()
        {
            // Sets StateManager.IsDGPUModeChanged and asks for the message box only when Result is
            // true; false leaves the flag as it was. Exceptions are logged under the
            // GetPerformance label.
            try
            {
                string result = await MainServiceCommandControl.GetCheckDGPUOnlyMode();
                Logs.Log($"MainVM GetCheckDGPUMode result:{result}");
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
                var baseRep = System.Text.Json.JsonSerializer.Deserialize<BaseResp<ResultResp>>(result);
                if(baseRep.Data.Result)
                {
                    StateManager.IsDGPUModeChanged = true;
                    EventAggregator.Instance.Publish("Notify_ShowDRAVOVELMessageBox");
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"MainVM GetPerformance exception:{ex.Message}");
            }
        }
        #region Notify
        /// <summary>
        /// Treats 0 as 1. Values above 3 become forced updates, and everything else, negatives
        /// included, becomes optional. Example: 4 shows Update_String1 with the exit caption, and
        /// OnUpdateExitCommand later ends the process; 0 becomes 1 and shows Update_String with the
        /// cancel caption. Both paths turn off the input box.
        /// </summary>
        private void Notify_NeedUpdate(int message)
        {
            if (message == 0) message = 1;
            // Closes any open side panel before the prompt appears, publishing only when a panel
            // is actually open.
            if (StateManager.CurrentSideExtend != SideExtendMode.Hide)
            {
                EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            }
            if (message > 3)
            {
                EventAggregator.Instance.Publish("Notify_InputTBEnable", false);
                IsUpdate = true;
                IsForcedUpdates = true;
                UpdateString = StringResources.Update_String1;
                UpdateExitAndCancelContentString = StringResources.Update_DownloadExitBT_Content;
            }
            else
            { 
                EventAggregator.Instance.Publish("Notify_InputTBEnable", false);
                IsUpdate = true;
                IsForcedUpdates = false;
                UpdateString = StringResources.Update_String;
                UpdateExitAndCancelContentString = StringResources.Update_Cancle;
            }
        }
        /// <summary>
        /// Makes sure there is a current session. It creates one when the list is empty, then
        /// switches to the last listed session and stores its Sid as CurrentSessionId. If the
        /// switch fails, it creates a session and retries the same Sid. Example: with three
        /// sessions it uses index 2. A null list skips both blocks, because the null-conditional
        /// Count makes both comparisons false.
        /// </summary>
        private async void Notify_InitChatSession()
        {
            Logs.Log("MainVM InitChatSession Start");
            var his = await ChatHistoryBusiness.GetAllChatSessionsAsync();
            if (his?.Count == 0)
            {
                await ChatHistoryBusiness.CreateChatSessionAsync();
                his = await ChatHistoryBusiness.GetAllChatSessionsAsync();
            }
            if (his?.Count > 0)
            {
                int i = his.Count - 1;
                if (!await ChatHistoryBusiness.SwitchChatSessionAsync(his[i].Sid))
                {
                    await ChatHistoryBusiness.CreateChatSessionAsync();
                    await ChatHistoryBusiness.SwitchChatSessionAsync(his[i].Sid);
                    Logs.Log($"MainVM InitChatSession Sid={his[i].Sid}");
                }
                AppConfiguration.Instance.CurrentSessionId = his[i].Sid;
            }
            Logs.Log("MainVM InitChatSession End");
        }

        /// <summary>
        /// Asks for the main window to be shown. When the window is not pinned, IsTopmost goes true
        /// and straight back to false, so a bound window sees both changes and ends up unpinned. A
        /// pinned window is left as it is.
        /// </summary>
        private void Notify_WindowTopmost(string message)
        {
            EventAggregator.Instance.Publish("Notify_ShowMainWindow", string.Empty);
            if (!IsTopmost)
            {
                IsTopmost = true;
                IsTopmost = false;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke applies the value synchronously on the UI thread, whichever thread
        /// published the message.
        /// </summary>
        private void Notify_KBDocStatus(bool analyzing)
        {
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                Logs.Log($"MainVM Notify_KBDocStatus Analyzing: {analyzing}");
                IsKBAnalyzing = analyzing;
            });
        }

        /// <summary>
        /// The argument is not read; every message hides the mask.
        /// </summary>
        private void Notify_KBResetAdnor(bool isShow)
        {
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                IsMaskVisible = false;
            });
        }

        /// <summary>
        /// IsShowLogout follows the real AccountManager login state rather than the argument. The
        /// argument drives only the prompt and its caption.
        /// </summary>
        private void Notify_Login(bool islogin)
        {
            Logs.Log("MainVM Notify_Login");
            IsShowLogin = islogin;
            IsShowLogout = AccountManager.IsLogin;

            if (islogin)
            {
                LoginStatusText = StringResources.History_Log_In;               
            }
            else
            {
                LoginStatusText = StringResources.Setting_LogOut;
            }
        }

        /// <summary>
        /// Accepts either a bare SideExtendMode, or a List&lt;object&gt; whose first item is the
        /// mode and whose last item is extra data for SideExtendChanged. A repeated Hide is
        /// dropped, but a repeated bare mode still raises the event. Null and other payload types
        /// do nothing. Example: a list [Setting, x] raises (Setting, x), and a one-item list passes
        /// the mode as both values.
        /// </summary>
        private void Notify_SideChanged(object sideInfo)
        {
            Logs.Log("MainVM Notify_SideChanged");
            if (sideInfo == null) return;
            if (sideInfo is SideExtendMode)
            {
                SideExtendMode mode = (SideExtendMode)sideInfo;
                Logs.Log($"MainVM Notify_SideChanged Mode: {mode}");
                if (mode == SideExtendMode.Hide && StateManager.CurrentSideExtend == SideExtendMode.Hide)
                {
                    return;
                }
                StateManager.CurrentSideExtend = mode;
                SideExtendChanged?.Invoke(mode, null);
            }
            else if (sideInfo is List<object> infoList)
            {
                Logs.Log($"MainVM Notify_SideChanged Mode: {infoList.FirstOrDefault()?.ToString()}");
                StateManager.CurrentSideExtend = (SideExtendMode)infoList.FirstOrDefault();
                SideExtendChanged?.Invoke(StateManager.CurrentSideExtend, infoList.LastOrDefault());
            }
        }

        private void Notify_ShowChatPanelToast(ToastModel toast)
        {
            Logs.Log("MainVM Notify_ShowChatPanelToast");
            ShowChatPanlToastControl(toast.ToastType, toast.Content);
        }

        private void Notify_ShowBtnToastControl(ToastModel toast)
        {
            Logs.Log("MainVM Notify_ShowBtnToastControl");
            ShowBtnToastControl(toast.ToastType, toast.Content, toast.FirstButtonContent, toast.FirstButtonCommand);
        }

        /// <summary>
        /// Passes on the model's placement and DownCount, so the sender chooses how many seconds
        /// the toast stays up.
        /// </summary>
        private void Notify_ShowToast(ToastModel toast)
        {
            Logs.Log("MainVM Notify_ShowToast");
            ShowToastControl(toast.ToastType, toast.Content, toast.ShowToHome, toast.DownCount);
        }

        private void Notify_ResetToast()
        {
            Logs.Log("MainVM Notify_ResetToast");
            ResetToast();
        }

        private void Notify_CloseOOBE()
        {
            Logs.Log("MainVM Notify_CloseOOBE");
            IsShowOOBE = false;
        }

        private string _updateString;
        private bool _isShowSealAccount = false;
        private bool _isHasAppealed = false;
        private string _updateExitAndCancelContentString;
        /// <summary>
        /// The one timer that all toast methods share. ShowToastControl and
        /// ShowChatPanlToastControl replace it, while the button and reset paths only stop it.
        /// </summary>
        private DispatcherTimer _toastTimer;
        /// <summary>
        /// Six-hour timer created by Notify_AccountStatus; each call stops the previous one and
        /// replaces it.
        /// </summary>
        private DispatcherTimer _refreshTimer;
        /// <summary>
        /// The button callback for the current button toast. It is set by ShowBtnToastControl and
        /// set back to null by ResetToast.
        /// </summary>
        private Action _toastFirstAction;
        private ToastType _currenttoastType;
        private string _contentStr;
        private bool _toastShoToHome;
        private bool _toastShowToFlank;
        private Visibility _interactToastVisibility = Visibility.Collapsed;
        private string _toastFirstContent;
        private Pipe_CallBack _notifySealAccountHandler;

        /// <summary>
        /// 刷新登录时间，用于处理断网后再联网的问题
        /// 1.断网时先把弹窗界面关掉
        /// </summary>
        private void Notify_AccountStatus(bool isLogin)
        {
            // The isLogin argument is never read; the branch depends only on connectivity and
            // AccountManager.IsLogin at the time of the call.
            Logs.Log("MainVM Notify_RefreshLogin Start");

            // Online and logged in: the first call records the current time without starting a
            // timer. Later calls restart the six-hour timer. Its ticks request a silent login
            // while online and logged in, and otherwise fall back to the three-day check in
            // RefreshLoginTime.
            if (NetworkTool.IsConnectedToInternet() && AccountManager.IsLogin)
            {

                // CurrentDispatcher belongs to the calling thread, so the lambda runs on that
                // thread straight away. It has no await, so it finishes before Invoke returns.
                Dispatcher.CurrentDispatcher.Invoke(new Action(async () =>
                {
                    // Captured once when the timer is set up, so later ticks compare and store
                    // this earlier time rather than the time of the tick.
                    var nowTime = DateTimeOffset.Now;

                    if (string.IsNullOrEmpty(AppConfiguration.Instance.RefreshLoginTime))   
                    {
                        AppConfiguration.Instance.RefreshLoginTime = nowTime.ToUnixTimeSeconds().ToString();
                    }
                    else
                    {
                        if (_refreshTimer != null)
                        {
                            _refreshTimer.Stop();
                        }
                        _refreshTimer = new DispatcherTimer();
                        // 21600 seconds is six hours between ticks.
                        _refreshTimer.Interval = TimeSpan.FromSeconds(21600);
                        _refreshTimer.Tick += delegate (object sender, EventArgs e)
                        {
                            if (NetworkTool.IsConnectedToInternet() && AccountManager.IsLogin)
                            {
                                EventAggregator.Instance.Publish("Notify_SlientLogin");
                                // Checked straight after publishing, so this clears the stored
                                // time only when a subscriber logged out synchronously during the
                                // publish.
                                if (!AccountManager.IsLogin)
                                {
                                    AppConfiguration.Instance.RefreshLoginTime = string.Empty;
                                    return;
                                }
                            }
                            else
                            {
                                if (NetworkTool.IsConnectedToInternet() && AccountManager.IsLogin)
                                {
                                    AppConfiguration.Instance.RefreshLoginTime = nowTime.ToUnixTimeSeconds().ToString();
                                }
                                // Offline or logged out, the tick ends in RefreshLoginTime, which
                                // may log the account out after three days.
                                RefreshLoginTime(nowTime);

                            }
                        };
                        _refreshTimer.Start();
                    }
                }));
            }
            else
            {
                // Offline or logged out, the side panel is hidden, then the same six-hour timer is
                // started. Its ticks store the tick time while online and logged in, then run the
                // three-day check.
                Notify_SideChanged(SideExtendMode.Hide);//关掉弹窗界面
                if (_refreshTimer != null)
                {
                    _refreshTimer.Stop();
                }

                _refreshTimer = new DispatcherTimer();
                _refreshTimer.Interval = TimeSpan.FromSeconds(21600);
                _refreshTimer.Tick += delegate (object sender, EventArgs e)
                {
                    var nowTime = DateTimeOffset.Now;
                    if (NetworkTool.IsConnectedToInternet() && AccountManager.IsLogin)
                    {
                        AppConfiguration.Instance.RefreshLoginTime = nowTime.ToUnixTimeSeconds().ToString();
                    }
                    RefreshLoginTime(nowTime);
                };
                _refreshTimer.Start();
                // Clearing the stored time when logged out means the next online, logged-in call
                // to this method records a fresh start time in the first branch.
                if (!AccountManager.IsLogin)
                {
                    AppConfiguration.Instance.RefreshLoginTime = string.Empty;
                }
            }
            Logs.Log("MainVM Notify_RefreshLogin End");
        }

        /// <summary>
        /// Reads a UTF-8 JSON string from native memory and shows the block window when
        /// HandleResult is BLOCK, with or without surrounding quotes. A PROCESSING HandleProgress
        /// also sets IsHasAppealed. It publishes Notify_ToSealAccount rather than setting
        /// IsShowSealAccount directly, so every subscriber reacts. Any exception is logged and
        /// swallowed.
        /// </summary>
        private void OnNotifySealAccountHandler(IntPtr ptrBytes)
        {
            Logs.Log($"MainVM OnNotifySealAccountHandler begin.");
            try
            {
                string message = Marshal.PtrToStringUTF8(ptrBytes);

                Logs.Log($"MainVM OnNotifySealAccountHandler Response message: {message}");

                // Marshal.PtrToStringUTF8 returns null for a zero pointer, so this covers a
                // callback with no payload.
                if(null == message)
                {
                    Logs.Log($"MainVM OnNotifySealAccountHandler Message is null");
                    return;
                }
                

                var isShowSealAccountWindow = false;
                var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<AppealResp>>(message);
                if (null != resp)
                {
                    if (resp.Data?.HandleResult == "BLOCK" || resp.Data?.HandleResult == "\"BLOCK\"")
                    {
                        isShowSealAccountWindow = true;
                        Logs.Log($"MainVM  OnNotifySealAccountHandler set IfSealAccount true.");
                        if (resp.Data?.HandleProgress == "PROCESSING" || resp.Data?.HandleProgress == "\"PROCESSING\"")
                        {
                            // The flag is set on the instance that VMLocator holds, which is not
                            // necessarily this one.
                            VMLocator.Instance.MainVM.IsHasAppealed = true;
                            Logs.Log($"ChatPanelVM  Notify_AccountStatus set MainVM IsHasAppealed true.");
                        }
                    }
                }
                if (isShowSealAccountWindow)
                {
                    Logs.Log($"ChatPanelVM  Notify_AccountStatus show appeal window.");
                    EventAggregator.Instance.Publish("Notify_ToSealAccount", true);
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"MainVM OnNotifySealAccountHandler exception occurred,msg is {ex.Message}");
            }

            Logs.Log($"MainVM OnNotifySealAccountHandler end.");
        }

        /// <summary>
        /// The argument is ignored: every publish shows the block overlay and then asks for focus
        /// on it.
        /// </summary>
        private void Notify_ToSealAccount(bool obj)
        {
            IsShowSealAccount = true;
            EventAggregator.Instance.Publish("Notify_ToSealAccountGetFocus");
        }
        #endregion Notify

    }
}
