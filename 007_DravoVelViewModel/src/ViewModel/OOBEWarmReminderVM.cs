using DravoVel.Assist.EvritraId;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using static DravoVel.Framework.Logs;
using DravoVel.Framework.Notify;
using DravoVel.Model.Enums;
using DravoVel.Communication.Tray;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using System.Windows.Threading;

namespace DravoVel.ViewModel.ViewModel
{
    /// <summary>
    /// Manages the OOBE warm reminder.
    /// </summary>
    public class OOBEWarmReminderVM : VMBase
    {
        /// <summary>
        /// The timer
        /// </summary>
        private Timer timer;

        #region oobe-step连续性判断 Continuity judgment

        /// <summary>
        /// The license is read
        /// </summary>
        private bool _LicenseIsRead;

        /// <summary>
        /// The generative is read
        /// </summary>
        private bool _GenerativeIsRead;

        /// <summary>
        /// The reminder young is read
        /// </summary>
        private bool _reminderYoungIsRead;

        /// <summary>
        /// The privacy statement is read
        /// </summary>
        private bool _PrivacyStatementIsRead;

        /// <summary>
        /// Gets or sets a value indicating whether [license is read].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [license is read]; otherwise, <c>false</c>.
        /// </value>
        public bool LicenseIsRead
        {
            get
            {
                // The three read flags gate the agree button; PrivacyStatementIsRead is not part
                // of that check and raises no notification.
                return _LicenseIsRead;
            }

            set
            {
                _LicenseIsRead = value;
                // IsAgreeBtnEnabled is computed from the read flags, so each setter raises its
                // change notification by name; without it the button would not re-evaluate when a
                // document is marked read.
                OnPropertyChanged("IsAgreeBtnEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [generative is read].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [generative is read]; otherwise, <c>false</c>.
        /// </value>
        public bool GenerativeIsRead
        {
            get
            {
                return _GenerativeIsRead;
            }

            set
            {
                _GenerativeIsRead = value;
                OnPropertyChanged("IsAgreeBtnEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [reminder young is read].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reminder young is read]; otherwise, <c>false</c>.
        /// </value>
        public bool ReminderYoungIsRead
        {
            get
            {
                return _reminderYoungIsRead;
            }

            set
            {
                _reminderYoungIsRead = value;
                OnPropertyChanged("IsAgreeBtnEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [privacy statement is read].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [privacy statement is read]; otherwise, <c>false</c>.
        /// </value>
        public bool PrivacyStatementIsRead
        {
            get
            {
                return _PrivacyStatementIsRead;
            }

            set
            {
                _PrivacyStatementIsRead = value;
            }
        }
        #endregion

        /// <summary>
        /// The is agree BTN enabled
        /// </summary>
        private bool _isAgreeBtnEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is agree BTN enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is agree BTN enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAgreeBtnEnabled
        {
            get
            {
                // The result depends only on GenerativeIsRead, LicenseIsRead and
                // ReminderYoungIsRead; the backing field written by the setter is never read here,
                // so setting this property does not change what the getter returns.
                if ((GenerativeIsRead) && (LicenseIsRead) && (ReminderYoungIsRead))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                // Only raises a notification if the stored field changes; the value bound to the
                // button still comes from the read flags above.
                SetProperty(ref _isAgreeBtnEnabled, value);
            }
        }

        /// <summary>
        /// The is show warm reminder
        /// </summary>
        private bool _isShowWarmReminder = true;

        /// <summary>
        /// Loginに遷移を調整用フラグ Login transition adjustment flag
        /// </summary>
        public bool IsShowWarmReminder
        {
            get
            {
                return _isShowWarmReminder;
            }

            set
            {
                SetProperty(ref _isShowWarmReminder, value);
            }
        }


        /// <summary>
        /// The is show login
        /// </summary>
        private bool _isShowLogin;

        /// <summary>
        /// 进入登录页调整用flag Login transition adjustment flag
        /// </summary>
        public bool IsShowLogin
        {
            get
            {
                return _isShowLogin;
            }

            set
            {
                SetProperty(ref _isShowLogin, value);
            }
        }

        /// <summary>
        /// The is show skip
        /// </summary>
        private bool _isShowSkip = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is show skip.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is show skip; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowSkip
        {
            get
            {
                return _isShowSkip;
            }

            set
            {
                SetProperty(ref _isShowSkip, value);
            }
        }

        /// <summary>
        /// The is show loading
        /// </summary>
        private bool _isShowLoading;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is show loading.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is show loading; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowLoading
        {
            get
            {
                return _isShowLoading;
            }

            set
            {
                SetProperty(ref _isShowLoading, value);
            }
        }

        /// <summary>
        /// The is enable
        /// </summary>
        private bool _isEnable = true;
        /// <summary>
        /// オブジェクトのプロパティが無効になると、無効になります boolean type flag : must be set to true if not bind to object propety. and this value is false -> object property is disabled
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }

            set
            {
                SetProperty(ref _isEnable, value);
            }
        }

        /// <summary>
        /// The is show youth
        /// </summary>
        private bool _isShowYouth;

        /// <summary>
        /// 表示青少年内容 Show youth content
        /// </summary>
        public bool IsShowYouth
        {
            get
            {
                return _isShowYouth;
            }

            set
            {
                SetProperty(ref _isShowYouth, value);
            }
        }

        /// <summary>
        /// The user experience open
        /// </summary>
        private bool _userExperienceOpen = AppConfiguration.Instance.UserExperienceIsOpen;

        /// <summary>
        /// Gets or sets a value indicating whether [user experience open].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [user experience open]; otherwise, <c>false</c>.
        /// </value>
        public bool UserExperienceOpen
        {
            get
            {
                return _userExperienceOpen;
            }

            set
            {
                // The setting is written only on a real change, so rebinding the same value does
                // not store it again; the field starts from the stored setting, so the two agree
                // at construction.
                if (_userExperienceOpen != value)
                {
                    AppConfiguration.Instance.UserExperienceIsOpen = value;
                }

                SetProperty(ref _userExperienceOpen, value);
            }
        }

        /// <summary>
        /// The is apply public beta
        /// </summary>
        private bool _isApplyPublicBeta;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is apply public beta.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is apply public beta; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplyPublicBeta
        {
            get
            {
                return _isApplyPublicBeta;
            }

            set
            {
                // The field is updated first, because the check below reads the new value rather
                // than the incoming parameter.
                SetProperty(ref _isApplyPublicBeta, value, "IsApplyPublicBeta");
                if (_isApplyPublicBeta) ShowSysNotify($"-PublicBeta \"{DravoVel.Localization.StringResources.OOBE_PublicBeta_Applied}\"");
                // Leaving the beta clears the stored toast token, so the notification helper no
                // longer has the access token copied in by ShowSysNotify; an already empty token
                // is left alone.
                if (!_isApplyPublicBeta && !string.IsNullOrEmpty(AppConfiguration.Instance.TkForToast))
                {
                    AppConfiguration.Instance.TkForToast = string.Empty;
                }
            }
        }

        /// <summary>
        /// The apply evritra identifier
        /// </summary>
        private string _applyEvritraId;
        /// <summary>
        /// Gets or sets the apply evritra identifier.
        /// </summary>
        /// <value>
        /// The apply evritra identifier.
        /// </value>
        public string ApplyEvritraId
        {
            get
            {
                return _applyEvritraId;
            }

            set
            {
                SetProperty(ref _applyEvritraId, value);
            }
        }

        /// <summary>
        /// The apply status
        /// </summary>
        private PublicBetaStatus _applyStatus;
        /// <summary>
        /// Gets or sets the apply status.
        /// </summary>
        /// <value>
        /// The apply status.
        /// </value>
        public PublicBetaStatus ApplyStatus
        {
            get
            {
                return _applyStatus;
            }

            set
            {
                SetProperty(ref _applyStatus, value);
            }
        }

        /// <summary>
        /// Gets or sets the close login comand.
        /// </summary>
        /// <value>
        /// The close login comand.
        /// </value>
        public RelayCommand CloseLoginComand
        {
            get; set;
        }

        /// <summary>
        /// Called when [close login comand].
        /// </summary>
        private void OnCloseLoginComand()
        {
            Log("OOBEWarmReminderVM OnCloseLoginComand Start");
            // Closing the login view ends the whole application rather than going back a step.
            System.Windows.Application.Current.Shutdown();
            Log("OOBEWarmReminderVM OnCloseLoginComand End");
        }

        /// <summary>
        /// Gets or sets the agree command.
        /// </summary>
        /// <value>
        /// The agree command.
        /// </value>
        public RelayCommand AgreeCommand
        {
            get; set;
        }

        /// <summary>
        /// Called when [agree command].
        /// </summary>
        private void OnAgreeCommand()
        {
            Log("OOBEWarmReminderVM OnAgreeCommand Start");
            // Order matters only for the view: the reminder is hidden and the login and skip
            // options shown before the flags are saved and the side panel is collapsed.
            IsShowWarmReminder = false;
            IsShowLogin = true;
            IsShowSkip = true;
            // Agreeing is saved so Notify_ShowOOBEPage skips the terms next time; the youth and
            // next-page flags are reset so the flow after login starts from the youth step again.
            AppConfiguration.Instance.OobeArgeeFlag = true;
            AppConfiguration.Instance.OobeYouthFlag = false;
            AppConfiguration.Instance.OobeNextFlag = false;
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);

            Log("OOBEWarmReminderVM OnAgreeCommand End");
        }

        /// <summary>
        /// Gets or sets the disagree command.
        /// </summary>
        /// <value>
        /// The disagree command.
        /// </value>
        public RelayCommand DisagreeCommand
        {
            get; set;
        }

        /// <summary>
        /// Called when [disagree command].
        /// </summary>
        private void OnDisagreeCommand()
        {
            Log("OOBEWarmReminderVM OnDisagreeCommand Start");
            // The tray icon is removed before shutdown so declining the terms leaves nothing of
            // the app running.
            TrayControl.ExitTray();
            System.Windows.Application.Current.Shutdown();
            Log("OOBEWarmReminderVM OnDisagreeCommand End");
        }

        /// <summary>
        /// Gets or sets the login command.
        /// </summary>
        /// <value>
        /// The login command.
        /// </value>
        public RelayCommand LoginCommand
        {
            get; set;
        }

        /// <summary>
        /// Called when [login command].
        /// </summary>
        private void OnLoginCommand()
        {
            Log("OOBEWarmReminderVM OnLoginCommand Start");
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Login);
            Log("OOBEWarmReminderVM OnLoginCommand End");
        }
        /// <summary>
        /// Gets or sets the got it command.
        /// </summary>
        /// <value>
        /// The got it command.
        /// </value>
        public RelayCommand GotItCommand
        {
            get; set;
        }
        /// <summary>
        /// Called when [got it command].
        /// </summary>
        public void OnGotItCommand()
        {
            Log("OOBEWarmReminderVM OnGotItCommand Start");
            // Both completion flags are set and the side panel hidden before the skip check, so
            // they hold even when login is not skipped.
            AppConfiguration.Instance.IsDialogueEndsToOOBE = true;
            AppConfiguration.Instance.IsOperationCompletedToOOBE = true;
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            // Login is skipped when OOBE has not finished yet or the user is already signed in;
            // only a finished OOBE with no sign-in leaves the login page as is.
            if (!AppConfiguration.Instance.OOBEFlag || AccountManager.IsLogin)
            {
                SkipLogin();
            }

            Log("OOBEWarmReminderVM OnGotItCommand End");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OOBEWarmReminderVM"/> class.
        /// </summary>
        public OOBEWarmReminderVM()
        {
            CloseLoginComand = new RelayCommand(OnCloseLoginComand);
            AgreeCommand = new RelayCommand(OnAgreeCommand);
            DisagreeCommand = new RelayCommand(OnDisagreeCommand);
            LoginCommand = new RelayCommand(OnLoginCommand);
            GotItCommand = new RelayCommand(OnGotItCommand);
            // Subscriptions are made once per instance here; the handlers drive page changes in
            // response to sign-in and page-show events.
            EventAggregator.Instance.Subscribe<string>("Notify_OOBELogin", Notify_OOBELogin);
            EventAggregator.Instance.Subscribe("Notify_ShowOOBEPage", Notify_ShowOOBEPage);
        }

        /// <summary>
        /// Skips the login.
        /// </summary>
        public void SkipLogin()
        {
            Log("OOBEWarmReminderVM SkipLogin Start");
            IsShowLogin = false;
            // Marking OOBE as done before publishing the close events lets handlers of those
            // events see the final state.
            AppConfiguration.Instance.OOBEFlag = true;
            EventAggregator.Instance.Publish("Notify_CloseWarmSteps");
            EventAggregator.Instance.Publish("Notify_CloseOOBE");
            Log("OOBEWarmReminderVM SkipLogin End");
        }

        /// <summary>
        /// Shows the system notify.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void ShowSysNotify(string args)
        {
            Log("OOBEWarmReminderVM ShowSysNotify to notify.");
            try
            {
                // The helper is started only if its file sits next to the entry assembly; a
                // missing file is logged and nothing is stored.
                Process proc = new Process();
                var folder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                var filePath = folder + "\\DravoVel.TostNotification.exe";
                if (File.Exists(filePath))
                {
                    // The current access token is stored for the helper just before it is
                    // launched; if the launch throws, the catch clears it again so no token is
                    // left for a helper that never started.
                    AppConfiguration.Instance.TkForToast = AccountManager.AccessToken;
                    var startInfo = new ProcessStartInfo
                    {
                        FileName = filePath,
                        UseShellExecute = true,
                        Arguments = args
                    };
                    proc.StartInfo = startInfo;
                    proc.Start();
                    Log("OOBEWarmReminderVM ShowSysNotify has started.");
                }
                else
                {
                    Log("OOBEWarmReminderVM ShowSysNotify not find toast file.");
                }
            }
            catch (Exception e)
            {
                AppConfiguration.Instance.TkForToast = string.Empty;
                Log("OOBEWarmReminderVM ShowSysNotify Exception occurred,msg is :" + e.Message);
            }
        }

        /// <summary>
        /// 停止计时器 Stops the timer
        /// </summary>
        public void StopTimer()
        {
            timer?.Stop();
        }

        /// <summary>
        /// 显示OOBE青少年引导页 Shows the OOBE youth page
        /// </summary>
        public void SetNextPage()
        {
            Log("OOBEWarmReminderVM SetNextPage Start");
            // Runs only after ToWhichPage has set the youth flag; otherwise nothing changes.
            if (AppConfiguration.Instance.OobeYouthFlag)
            {
                IsShowWarmReminder = false;
                IsShowLogin = false;
                IsShowYouth = false;

                // The OOBE flag is read and the event published on the UI thread, since
                // subscribers may update views.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Log("OOBEWarmReminderVM SetNextPage OOBEFlag" + AppConfiguration.Instance.OOBEFlag.ToString());
                    // A finished OOBE closes the flow; an unfinished one moves on to the next
                    // page.
                    if (AppConfiguration.Instance.OOBEFlag)
                    {
                        // 关闭OOBE Close OOBE
                        EventAggregator.Instance.Publish("Notify_CloseOOBE");
                    }
                    else
                    {
                        EventAggregator.Instance.Publish("Notify_ShowOOBENextPage");
                    }
                });

            }

            Log("OOBEWarmReminderVM SetNextPage End");
        }

        /// <summary>
        /// 收到登录成功的通知后显示OOBE青少年引导页 Show OOBE youth page after receiving login success announcement
        /// </summary>
        /// <param name="wust">The wust.</param>
        private async void Notify_OOBELogin(string wust)
        {
            Log("OOBEWarmReminderVM Notify_OOBELogin Start");
            // Account state is refreshed before choosing a page, because ToWhichPage and the
            // checks below read AccountManager.IsLogin and the OOBE flag.
            await AccountManager.RefreshAccountAsync(wust);
            ToWhichPage();
            // With OOBE finished the side panel is always collapsed; otherwise it is collapsed
            // only if the login page was open, so a youth page opened by ToWhichPage is not
            // hidden.
            if (AppConfiguration.Instance.OOBEFlag)
            {
                if (IsShowLogin)
                {
                    IsShowLogin = false;
                }
                EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            }
            else
            {
                if (IsShowLogin)
                {
                    IsShowLogin = false;
                    EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
                }
            }

            // The login view is told to close in every case once sign-in has been handled.
            EventAggregator.Instance.Publish("Notify_ShowLogin", false);
            Log("OOBEWarmReminderVM Notify_OOBELogin End");
        }

        /// <summary>
        /// Notify_s the show oobe page.
        /// </summary>
        private void Notify_ShowOOBEPage()
        {
            Log("OOBEWarmReminderVM Notify_ShowOOBEPage Start");
            // Users who have not agreed yet always see the terms first; after agreeing they go to
            // login or straight to the next page.
            if (AppConfiguration.Instance.OobeArgeeFlag)
            {
                IsShowWarmReminder = false;
                // Login is shown when the user is not signed in, or when a public beta is running
                // and the stored apply status is not a successful application.
                if ((!AccountManager.IsLogin) || ((AppConfiguration.Instance.IfPublicBeta) && (AppConfiguration.Instance.ApplyStatus != (int)PublicBetaStatus.ApplyApproved)))
                {
                    IsShowLogin = true;
                }
                else
                {
                    ToWhichPage();
                }
            }
            else
            {
                IsShowWarmReminder = true; // ユーザー条項及び免責説明書面を表示 Show user clause and exemption statement
            }

            Log("OOBEWarmReminderVM Notify_ShowOOBEPage End");
        }

        /// <summary>
        /// To to which page.
        /// </summary>
        private void ToWhichPage()
        {
            Log("OOBEWarmReminderVM ToWhichPage Start");
            // The youth guide appears only for a signed-in user whose OOBE is not finished;
            // setting OobeYouthFlag lets SetNextPage move on later.
            if (AccountManager.IsLogin && !AppConfiguration.Instance.OOBEFlag)
            {
                Log("OOBEWarmReminderVM ToWhichPage ready to show for youth.");
                IsShowWarmReminder = false;
                IsShowLogin = false;
                AppConfiguration.Instance.OobeYouthFlag = true;
                // The youth view flag and side panel change are set on the UI thread, because this
                // can run after an await in Notify_OOBELogin.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsShowYouth = true;
                    Log("OOBEWarmReminderVM ToWhichPage IsShowYouth=" + IsShowYouth.ToString());
                    EventAggregator.Instance.Publish("Notify_SideChanged", new List<object> { SideExtendMode.OOBEDetail, "Young" });
                    Log("OOBEWarmReminderVM ToWhichPage show for youth completely.");
                });
            }

            Log("OOBEWarmReminderVM ToWhichPage End");
        }
    }
}
