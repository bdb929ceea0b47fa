/*
 * Backs the settings page. On load it reads account state, the auto-start flag, the chat-turn
 * count, the AI desensitization switch and the app version from AccountManager, the main service
 * and SettingsBusiness. User changes are pushed back through the same channels or
 * AppConfiguration, and several property setters write straight through to AppConfiguration or
 * StateManager, so assigning them does more than raise change notification. Office add-in
 * installation compares the version in each packaged .vsto manifest with the version recorded in
 * the current user's uninstall entries, then launches the manifest for any add-in that is missing
 * or older. The feedback panel keeps up to three picked images in ImageList, with a trailing null
 * entry serving as the add slot, and submits them together with device details and a classified
 * contact field.
 */
using DravoVel.Assist.FeedBack;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Ludp;
using DravoVel.Assist.Native;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Extension;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.FeedBack;
using DravoVel.Model.Entity.PromptBox;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using MessageBox = System.Windows.MessageBox;

namespace DravoVel.ViewModel.ViewModel
{
    /// <summary>
    /// 设置界面VM.
    /// </summary>
    public class SettingsPageVM : VMBase
    {

        #region 全局变量声明

        /// <summary>
        /// 业务成员变量
        /// </summary>
        private SettingsBusiness _settingsBusiness = new();

        /// <summary>
        /// Sub-folder names under the application base directory that hold each add-in's packaged
        /// files; GetCurrentAppVersion and the install callback combine them with the manifest
        /// names below.
        /// </summary>
        private static readonly string outLookPath = "Outlook Add-in";
        private static readonly string pPTPath = "PPT Add-in";
        private static readonly string exeName = "setup.exe";
        /// <summary>
        /// Registry paths opened under HKEY_CURRENT_USER by IsAddInInstalled; if the key is absent,
        /// the add-in counts as not installed and no version comparison is made.
        /// </summary>
        private static readonly string OutLookName = "Software\\Microsoft\\Office\\Outlook\\Addins\\DravoVel.Outlook";
        private static readonly string PPTName = "Software\\Microsoft\\Office\\PowerPoint\\Addins\\DravoVel.PPT";
        /// <summary>
        /// Exact DisplayName values that CheckAddInVersion looks for among the current user's
        /// uninstall entries to read the installed DisplayVersion.
        /// </summary>
        private static readonly string appOInstallName = "Xiaotian Outlook Add-in";
        private static readonly string appPInstallName = "Xiaotian PPT Add-in";
        /// <summary>
        /// Manifest file names read for the packaged version and also launched through the shell to
        /// start installation.
        /// </summary>
        private static readonly string outlookXml = "DravoVel.Outlook.vsto";
        private static readonly string pptXml = "DravoVel.PPT.vsto";

        #endregion

        #region 属性

        #region 启动时间相关

        /// <summary>
        /// 可选时间列表
        /// </summary>
        private List<string> _source = new() { "01:00:00", "02:00:00", "03:00:00", "04:00:00", "05:00:00", "06:00:00", "07:00:00", "08:00:00", "09:00:00", "10:00:00", "11:00:00", "12:00:00", "13:00:00", "14:00:00", "15:00:00", "16:00:00", "17:00:00", "18:00:00", "19:00:00", "20:00:00", "21:00:00", "22:00:00", "23:00:00", "24:00:00" };

        /// <summary>
        /// Hourly choices from "01:00:00" to "24:00:00"; OnSetTimeCommand falls back to the first
        /// and last entries when no saved range exists.
        /// </summary>
        public List<string> Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }
        #endregion

        /// <summary>
        /// 是否在检查更新，用于触发呼吸灯效果
        /// </summary>
        private bool _isCheckUpdating;

        /// <summary>
        /// Set once in the constructor to the opposite of StateManager.IsUpdateChecking.
        /// </summary>
        public bool IsCheckUpdating
        {
            get { return _isCheckUpdating; }
            set { SetProperty(ref _isCheckUpdating, value); }
        }

        /// <summary>
        /// 是否展示意见反馈界面
        /// </summary>
        private bool _isShowFeedback;

        public bool IsShowFeedback
        {
            get { return _isShowFeedback; }
            set { SetProperty(ref _isShowFeedback, value); }
        }

        /// <summary>
        /// 是否展示退出提示
        /// </summary>
        private Visibility _isShowExitTip = Visibility.Collapsed;

        public Visibility IsShowExitTip
        {
            get { return _isShowExitTip; }
            set { SetProperty(ref _isShowExitTip, value); }
        }

        /// <summary>
        /// 是否开启AI脱敏开关
        /// </summary>
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        /// <summary>
        /// 是否开启用户体验改进开关
        /// </summary>
        private bool _isUserExperienceImprovement;

        /// <summary>
        /// The getter always re-reads AppConfiguration.UserExperienceIsOpen and overwrites the
        /// cached field, so the configuration is the source of truth and the field only serves the
        /// setter's change check.
        /// </summary>
        public bool IsUserExperienceImprovement
        {
            get
            {
                // Reading the property has a side effect: when the feature is open, the
                // model-training switch is enabled, so a binding refresh alone can re-enable it.
                if (AppConfiguration.Instance.UserExperienceIsOpen)
                {
                    IsModelTrainingEnabled = true;
                }
                return _isUserExperienceImprovement = AppConfiguration.Instance.UserExperienceIsOpen;
            }
            set
            {
                // Configuration is written only when the value differs from the last cached read.
                // This prevents redundant writes when the view echoes back the same value.
                if (_isUserExperienceImprovement != value)
                {
                    AppConfiguration.Instance.UserExperienceIsOpen = value;

                    // Turning the feature off also forces model training off through the
                    // IsModelTraining setter, which persists false to AppConfiguration, and then
                    // disables that switch.
                    if (!value)
                    {
                        IsModelTraining = false;
                        IsModelTrainingEnabled = false;
                    }
                    else
                    {
                        IsModelTrainingEnabled = true;
                    }
                }
                SetProperty(ref _isUserExperienceImprovement, value);
            }
        }

        /// <summary>
        /// 模型调优训练禁用状态
        /// </summary>
        private bool _isModelTrainingEnabled;

        public bool IsModelTrainingEnabled
        {
            get { return _isModelTrainingEnabled; }
            set { SetProperty(ref _isModelTrainingEnabled, value); }
        }

        /// <summary>
        /// 模型调优训练是否开启
        /// </summary>
        private bool _isModelTraining = AppConfiguration.Instance.IsModelTraining;

        /// <summary>
        /// Seeded from AppConfiguration when the view model is constructed, so a change made
        /// elsewhere after construction is not reflected here.
        /// </summary>
        public bool IsModelTraining
        {
            get { return _isModelTraining; }
            set
            {
                SetProperty(ref _isModelTraining, value);
                // Persists on every assignment, even when SetProperty saw no change.
                AppConfiguration.Instance.IsModelTraining = value;
            }
        }


        /// <summary>
        /// 当前显示的聊天轮数
        /// </summary>
        private string _turns;

        /// <summary>
        /// Kept as a string for the view but mirrored as an integer into StateManager.TurnsProperty
        /// on every set.
        /// </summary>
        public string Turns
        {
            get { return _turns; }
            set
            {
                SetProperty(ref _turns, value);
                // Convert.ToInt32 returns 0 for null and throws FormatException for non-numeric
                // text; OnChangeChatTurnsCommand guards null or empty input by substituting "0"
                // first.
                StateManager.TurnsProperty = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// 账号用户名
        /// </summary>
        private string _userName = StringResources.Login_NotLoggedIn;

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        /// <summary>
        /// 账号登录状态文本
        /// </summary>
        private string _loginStatusText = StringResources.History_Log_In;

        public string LoginStatusText
        {
            get { return _loginStatusText; }
            set { SetProperty(ref _loginStatusText, value); }
        }

        /// <summary>
        /// 账号头像
        /// </summary>
        private BitmapImage _headImageUrl = new BitmapImage(new Uri("pack://application:,,,/Theme/Images/account_def.png"));

        public BitmapImage HeadImageUrl
        {
            get { return _headImageUrl; }
            set { SetProperty(ref _headImageUrl, value); }
        }

        /// <summary>
        /// 账号头像文件路径
        /// </summary>
        private string _imageUrl = string.Empty;

        /// <summary>
        /// Holds the local file path of the avatar; assigning it also rebuilds HeadImageUrl.
        /// </summary>
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                SetProperty(ref _imageUrl, value);
                // An empty path or a file that no longer exists falls back to the bundled default
                // avatar, so HeadImageUrl is never left pointing at a missing file.
                if (!string.IsNullOrEmpty(value) && File.Exists(value))
                {
                    HeadImageUrl = _imageUrl.ImagePathToBitmapImage();
                }
                else
                {
                    HeadImageUrl = new BitmapImage(new Uri("pack://application:,,,/Theme/Images/account_def.png"));
                }
            }
        }

        /// <summary>
        /// 账号ID
        /// </summary>
        private string _evritraID;

        public string EvritraID
        {
            get { return _evritraID; }
            set { SetProperty(ref _evritraID, value); }
        }

        /// <summary>
        /// 标志用户是否登陆
        /// </summary>
        private bool _isLogin;

        public bool IsLogin
        {
            get { return _isLogin; }
            set { SetProperty(ref _isLogin, value); }
        }

        /// <summary>
        /// 开机自启动
        /// </summary>
        private bool _powerOnAutoOpenApp;

        /// <summary>
        /// Assigning a value that differs from the current field calls SetServiceConfig
        /// synchronously before the field changes. This also happens when GetServiceConfig loads a
        /// stored "1" into the default false field, which writes "1" back.
        /// </summary>
        public bool PowerOnAutoOpenApp
        {
            get { return _powerOnAutoOpenApp; }
            set
            {
                if (_powerOnAutoOpenApp != value)
                {
                    SetServiceConfig(value);
                }
                SetProperty(ref _powerOnAutoOpenApp, value);
            }
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        private bool _isShowSetTime;

        public bool IsShowSetTime
        {
            get { return _isShowSetTime; }
            set
            {
                if (_isShowSetTime != value)
                {
                    SetProperty(ref _isShowSetTime, value);
                }
            }
        }

        /// <summary>
        /// 账号注销
        /// </summary>
        private bool _isShowAccountClose;

        public bool IsShowAccountClose
        {
            get { return _isShowAccountClose; }
            set
            {
                if (_isShowAccountClose != value)
                {
                    SetProperty(ref _isShowAccountClose, value);
                }
            }
        }

        /// <summary>
        /// 高性能模式
        /// </summary>
        private bool _isHighPerformanceMode;

        public bool IsHighPerformanceMode
        {
            get
            {
                return _isHighPerformanceMode;
            }
            set
            {
                if (_isHighPerformanceMode != value)
                {

                    // The configuration is written before SetProperty, and only on an actual
                    // change. The constructor's initial assignment therefore persists only when
                    // the stored value is true.
                    AppConfiguration.Instance.IsHighPerformanceMode = value;
                    SetProperty(ref _isHighPerformanceMode, value);
                }
            }
        }
        /// <summary>
        /// 更新起点时间
        /// </summary>
        private string _startTime;

        public string StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime != value)
                {
                    SetProperty(ref _startTime, value);

                }

            }
        }

        /// <summary>
        /// 更新终点时间
        /// </summary>
        private string _endTime;

        public string EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime != value)
                {
                    SetProperty(ref _endTime, value);

                }

            }
        }

        /// <summary>
        /// 软件版本号
        /// </summary>
        private string _versionNumber;

        public string VersionNumber
        {
            get { return _versionNumber; }
            set
            {
                if (_versionNumber != value)
                {
                    SetProperty(ref _versionNumber, value);

                }

            }
        }
        #endregion

        #region 命令绑定

        /// <summary>
        /// 界面加载命令
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }

        /// <summary>
        /// GetServiceConfig, GetChatTurns and GetSensitive are async void, so they start in this
        /// order but finish independently; their results can arrive after this method returns.
        /// </summary>
        private void OnLoadedCommand()
        {
            Logs.Log("SettingsPageVM OnLoadedCommand");
            GetAccountInfo();
            GetServiceConfig();
            GetChatTurns();
            GetSensitive();
            GetVersion();
        }

        /// <summary>
        /// 改变同一会话聊天的轮数命令
        /// </summary>
        public RelayCommand<string> ChangeChatTurnsCommand { get; set; }

        /// <summary>
        /// Steps the per-session chat-turn count within 0 to 3. The name "Minus" decrements and any
        /// other value increments. The new count is shown first, then serialized and sent to the
        /// main service.
        /// </summary>
        private async void OnChangeChatTurnsCommand(string name)
        {
            try
            {
                Logs.Log("SettingsPageVM OnChangeChatTurnsCommand");
                // An empty count is treated as 0, so "Minus" on empty input only assigns "0" and
                // then stops at the lower bound.
                if (string.IsNullOrEmpty(Turns))
                {
                    Turns = "0";
                }
                int turnS = Convert.ToInt32(Turns);
                // Example: with Turns "0", Minus gives -1 and returns without sending. With Turns
                // "2", it gives 1, which is shown and sent.
                if (name is "Minus")
                {
                    turnS -= 1;
                    if (turnS < 0)
                    {
                        return;
                    }
                }
                else
                {
                    // At 3, the upper bound, the plus action returns without changing anything.
                    // From 2, it increments to 3 and sends that value.
                    if (turnS >= 3)
                    {
                        return;
                    }
                    turnS += 1;
                }
                // Updating Turns also updates StateManager, before the service call. A failed send
                // leaves the UI and StateManager at the new value and only logs the exception.
                Turns = turnS.ToString();
                var request = new ChatTurnsReq
                {
                    Turns = turnS
                };

                var requestString = request.SerializeByJsonNet();
                await MainServiceCommandControl.ChangeChatTurnsAsync(requestString);
            }
            catch (Exception ex)
            {
                Logs.Log("SettingsPageVM OnChangeChatTurnsCommand Exception " + ex.Message);
            }
        }

        /// <summary>
        /// 开启/关闭AI脱敏
        /// </summary>
        public RelayCommand<bool> OpenCommand { get; set; }

        /// <summary>
        /// Passes the toggle state straight to SettingsBusiness; IsChecked is not changed here and
        /// is only read back by GetSensitive on load.
        /// </summary>
        private void OnOpenCommand(bool isOpen)
        {
            Logs.Log("SettingsPageVM OnOpenCommand");
            _settingsBusiness.OpenSensitive(isOpen);
        }

        /// <summary>
        /// 退出登录命令
        /// </summary>
        public RelayCommand ExitCommand { get; set; }
        /// <summary>
        /// Confirms logout from the exit tip. The local account display is reset only after
        /// LogoutAsync completes. If it throws, the state is unchanged and the tip stays visible.
        /// </summary>
        private async void OnExitCommand()
        {
            Logs.Log("SettingsPageVM OnExitCommand");
            try
            {
                await AccountManager.LogoutAsync();
                LoginStatusText = StringResources.History_Log_In;
                IsLogin = false;
                // Sets the default avatar directly rather than through ImageUrl, so ImageUrl keeps
                // its previous path until GetAccountInfo runs again.
                HeadImageUrl = new BitmapImage(new Uri("pack://application:,,,/Theme/Images/account_def.png"));
                UserName = StringResources.Login_NotLoggedIn;
                IsShowExitTip = Visibility.Collapsed;
            }
            catch (Exception e)
            {
                Logs.Log("SettingsPageVM OnLoginLogoutCommand " + e.ToString());
            }

        }

        /// <summary>
        /// 取消退出登录命令
        /// </summary>
        public RelayCommand CancelCommand { get; set; }
        private void OnCancelCommand()
        {
            Logs.Log("SettingsPageVM OnCancelCommand");
            IsShowExitTip = Visibility.Collapsed;
        }

        /// <summary>
        /// 安装Office插件
        /// </summary>
        public RelayCommand InstallOfficePluginCommand { get; set; }
        /// <summary>
        /// Checks both add-ins first. If both are installed and up to date, it shows an
        /// informational box with no action. Otherwise it shows a confirmation box whose callback
        /// launches the manifest of each add-in that needs installing.
        /// </summary>
        private void OnInstallOfficePlugin()
        {
            // Both checks run before the dialog is shown, and the lambda below captures their
            // results. Registry changes made while the dialog is open are therefore not seen.
            var oIsinstall = IsAddInInstalled(OutLookName, outLookPath, appOInstallName, outlookXml);
            var pIsinstall = IsAddInInstalled(PPTName, pPTPath, appPInstallName, pptXml);
            // The non-short-circuit & is harmless here because both results are already computed.
            if (oIsinstall & pIsinstall)
            {
                MesBoxModel hideMesBox = new MesBoxModel
                {
                    ContentText = StringResources.Plugins_Already_Installed,
                    TitleText = StringResources.ApplicationName,
                    ConfirmButtonText = StringResources.ChatDevice_Btn_Confirm,
                    CancelButtonText = StringResources.KnowLedgeBase_Cancel,
                    IsChat = false,
                };
                EventAggregator.Instance.Publish("Notify_ShowMessageBox", hideMesBox);
                return;
            }
            // This box and the one above carry only text. The install action lives entirely in
            // ConfirmButtonCollback, so cancelling installs nothing.
            MesBoxModel mesBox = new MesBoxModel
            {
                ContentText = StringResources.Plugins_NewVersion_Install,
                TitleText = StringResources.ApplicationName,
                ConfirmButtonText = StringResources.ChatDevice_Btn_Confirm,
                CancelButtonText = StringResources.KnowLedgeBase_Cancel,
                IsChat = false,
                ConfirmButtonCollback = () =>
                {
                    // Only a missing or outdated add-in is launched. Example: if Outlook is
                    // current and PowerPoint is older, only the PowerPoint manifest starts.
                    if (!oIsinstall)
                    {
                        // UseShellExecute is required so the .vsto file opens through its
                        // registered file association rather than being run as an executable.
                        var oExePath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), outLookPath, outlookXml);
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = oExePath,
                            UseShellExecute = true
                        });
                    }
                    if (!pIsinstall)
                    {
                        var pExePath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), pPTPath, pptXml);
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = pExePath,
                            UseShellExecute = true
                        });
                    }
                    return;
                },
            };
            EventAggregator.Instance.Publish("Notify_ShowMessageBox", mesBox);
            // Recorded as soon as the prompt is published, regardless of whether the user
            // confirms.
            LudpNativeControl.TrackEvent("Plugins", "OfficePlugins_Install");
        }

        /// <summary>
        /// 意见反馈
        /// </summary>
        public RelayCommand ShowFeedbackPageCommand { get; set; }
        /// <summary>
        /// Opens the feedback panel and appends the null placeholder that represents the add-image
        /// slot. OnAddImageCommand depends on that trailing entry, because it inserts at Count - 1.
        /// </summary>
        private void OnShowFeedbackPageCommand()
        {
            IsShowFeedback = true;
            // OnCancelFeedbackCommand replaces ImageList with an empty collection. Each reopen
            // therefore starts with exactly one placeholder.
            ImageList.Add(null!);
        }

        /// <summary>
        /// 账号登入登出命令
        /// </summary>
        public RelayCommand LoginLogoutCommand { get; set; }
        /// <summary>
        /// Acts as a toggle based on the cached _isLogin rather than AccountManager. When logged
        /// in, it only shows the exit tip, and the real logout waits for ExitCommand. When logged
        /// out, it asks the shell to open the login side panel.
        /// </summary>
        private async void OnLoginLogoutCommand()
        {
            Logs.Log("SettingsPageVM OnLoginLogoutCommand Start");
            try
            {
                if (_isLogin)
                {
                    IsShowExitTip = Visibility.Visible;
                }
                else
                {
                    EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Login);
                    LoginStatusText = StringResources.History_Log_In;
                }
                Logs.Log("SettingsPageVM OnLoginLogoutCommand End");
            }
            catch (IOException e)
            {
                Logs.Log("SettingsPageVM OnLoginLogoutCommand" + e.ToString());
            }
        }

        /// <summary>
        /// 开关设置时间段
        /// </summary>
        public RelayCommand<bool> SetTimeCommand { get; set; }
        /// <summary>
        /// Turning the switch on only fills StartTime and EndTime from the cached vectoring range,
        /// defaulting each empty or missing side to "01:00:00" and "24:00:00". Turning it off
        /// clears the stored range.
        /// </summary>
        private void OnSetTimeCommand(bool isOpen)
        {
            if (isOpen)
            {
                if (FileCacheManager<string, int,string>.globalVectorTime != null)
                {
                    // Each side is defaulted separately. Example: Begin "03:00:00" with an empty
                    // End gives StartTime "03:00:00" and EndTime "24:00:00".
                    StartTime = string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.Begin) ? "01:00:00" : FileCacheManager<string, int, string>.globalVectorTime.Begin;
                    EndTime = string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.End) ? "24:00:00" : FileCacheManager<string, int, string>.globalVectorTime.End;
                }
                else
                {
                    StartTime = "01:00:00";
                    EndTime = "24:00:00";
                }
            }
            else
            {
                // The asynchronous call is not awaited, so this command returns before the clear
                // completes, and any exception it raises is not observed here.
                FileCacheManager<string, int, string>.Instance.SetVectoringTimeAsync("", "");
            }
        }
        /// <summary>
        ///账号注销
        /// </summary>
        public RelayCommand AccountCloseCommand { get; set; }
        /// <summary>
        /// Only toggles the visibility of the account-closure prompt; the OK command below just
        /// hides it again.
        /// </summary>
        private void OnAccountCloseCommand()
        {
            IsShowAccountClose = true;
        }
        /// <summary>
        /// 账号注销确定按钮
        /// </summary>
        public RelayCommand AccountCloseOkCommand { get; set; }
        private void OnAccountCloseOkCommand()
        {
            IsShowAccountClose = false;
        }
        #endregion

        #region 方法

        /// <summary>
        /// Wires every command to its handler and seeds state that does not depend on the page
        /// being loaded. Data that needs the service or account is fetched later by LoadedCommand.
        /// </summary>
        public SettingsPageVM()
        {
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            ChangeChatTurnsCommand = new RelayCommand<string>(OnChangeChatTurnsCommand);
            OpenCommand = new RelayCommand<bool>(OnOpenCommand);
            InstallOfficePluginCommand = new RelayCommand(OnInstallOfficePlugin);
            LoginLogoutCommand = new RelayCommand(OnLoginLogoutCommand);
            ShowFeedbackPageCommand = new RelayCommand(OnShowFeedbackPageCommand);
            ExitCommand = new RelayCommand(OnExitCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            AddImageCommand = new RelayCommand<BitmapImage>(OnAddImageCommand);
            RemoveImageCommand = new RelayCommand<BitmapImage>(OnRemoveImageCommand);
            SubmitCommand = new RelayCommand(OnSubmitCommand);
            CancelFeedbackCommand = new RelayCommand(OnCancelFeedbackCommand);
            SetTimeCommand = new RelayCommand<bool>(OnSetTimeCommand);
            AccountCloseCommand = new RelayCommand(OnAccountCloseCommand);
            AccountCloseOkCommand = new RelayCommand(OnAccountCloseOkCommand);
            // The setter only raises a change when the value differs, and the field already starts
            // false, so this assignment leaves it unchanged.
            IsShowAccountClose= false;

            // Going through the property means a stored true is written back to AppConfiguration
            // once, because the field starts false.
            IsHighPerformanceMode = AppConfiguration.Instance.IsHighPerformanceMode;
            if (StateManager.IsUpdateChecking)
            {
                IsCheckUpdating = false;
            }
            else
            {
                IsCheckUpdating = true;
            }
          
           
        }

        /// <summary>
        /// 获取当前软件版本
        /// </summary>
        private void GetVersion()
        {
            try
            {
                // Uses the WPF resource assembly's version, which is not the file version that
                // GetProjectVersion reports for feedback.
                var version = System.Windows.Application.ResourceAssembly.GetName().Version;

                if (version != null)
                {
                    // Keeps the first three components. Example: "2.1.5.1234" becomes "2.1.5". A
                    // version with fewer than three parts makes numberArray[2] throw, which is
                    // caught and leaves VersionNumber unchanged.
                    var numberArray = version.ToString().Split(".");
                    VersionNumber = $"{numberArray[0]}.{numberArray[1]}.{numberArray[2]}";
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"SettingsPageVM GetVersion Exception：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取账号的用户名和头像
        /// </summary>
        private void GetAccountInfo()
        {
            // Copies login state from AccountManager; the logged-out branch restores the same
            // defaults that OnExitCommand sets.
            Logs.Log("SettingsPageVM GetAccountInfo");
            if (AccountManager.IsLogin)
            {
                UserName = AccountManager.UserName;
                // Assigning through ImageUrl also rebuilds HeadImageUrl, or falls back to the
                // default avatar if the file is missing.
                ImageUrl = AccountManager.HeadImage;
                IsLogin = true;
                LoginStatusText = StringResources.History_Log_Out;
            }
            else
            {
                UserName = StringResources.Login_NotLoggedIn;
                ImageUrl = string.Empty;
                IsLogin = false;
                LoginStatusText = StringResources.History_Log_In;
            }
        }

        /// <summary>
        /// 获取开机自启动配置项
        /// </summary>
        private async void GetServiceConfig()
        {
            // Reads the AutoStart value from the main service and applies it through
            // PowerOnAutoOpenApp. Any failure only logs, leaving the switch as it was.
            try
            {
                Logs.Log("SettingsPageVM GetServiceConfig start");
                var requestString = "{\"key\":\"AutoStart\",\"value\":\"\"}";
                var jsonResult = await MainServiceCommandControl.ReadConfigAsync(requestString);
                if (string.IsNullOrWhiteSpace(jsonResult))
                {
                    Logs.Log("SettingsPageVM GetServiceConfig Error");
                    return;
                }
                // The reply may carry trailing null characters, which are stripped before JSON
                // deserialization.
                var requestStringobj = jsonResult.TrimEnd('\0');
                var result = requestStringobj.DeserializeByJsonNet<BaseResp<GetConfig>>();
                // A null result yields null here and falls to the default. A result whose Data is
                // null throws, and the exception is caught below.
                var value = result?.Data.Value;
                if (string.IsNullOrEmpty(value))
                {
                    value = "0";//默认值开机不自启
                }
                // The string is parsed as an integer and any non-zero value counts as on. Example:
                // "1" gives true, "0" gives false, and a non-numeric value throws and is logged.
                PowerOnAutoOpenApp = Convert.ToBoolean(Convert.ToInt32(value));
            }
            catch (Exception ex)
            {
                Logs.Log($"SettingsPageVM GetServiceConfig error :" + ex.Message);
            }
        }

        /// <summary>
        /// 获取同一会话聊天次数
        /// </summary>
        private async void GetChatTurns()
        {
            Logs.Log("SettingsPageVM GetChatTurns");
            int turns = await _settingsBusiness.GetChatTurns();
            Turns = turns.ToString();
        }

        /// <summary>
        /// 获取脱敏开关是否开启
        /// </summary>
        private async void GetSensitive()
        {
            Logs.Log("SettingsPageVM GetSensitive");
            IsChecked = await _settingsBusiness.GetSensitive();
        }

        /// <summary>
        ///设置开机自启动
        /// </summary>
        /// <param name="autoOpen"></param>
        private void SetServiceConfig(bool autoOpen)
        {
            // Serializes the AutoStart key with "1" or "0" and writes it synchronously through the
            // main service. A non-success code is logged and otherwise ignored, so the switch
            // still shows the requested state.
            try
            {
                Logs.Log("SettingsPageVM SetServiceConfig start");
                var status = string.Empty;
                var powerone = autoOpen ? "1" : "0";
                var param = new GetConfig()
                {
                    Key = "AutoStart",
                    Value = powerone
                }.SerializeByJsonNet();
                Logs.Log("SettingsPageVM GetServiceConfig WriteConfig param :" + param);
                // status is filled by the call through ref and is only logged.
                var result = MainServiceCommandControl.WriteConfig(ref status, param);
                if (result != ServiceCommandCode.Success)
                {
                    Logs.Log($"SettingsPageVM GetServiceConfig WriteConfig code :{result}");
                    return;
                }
                Logs.Log("SettingsPageVM GetServiceConfig WriteConfig result :" + status);
            }
            catch (Exception ex)
            {
                Logs.Log("SettingsPageVM SetServiceConfig error :" + ex.Message);
            }
        }

        /// <summary>
        /// 获取当前版本号
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="xmlName"></param>
        /// <returns></returns>
        private string GetCurrentAppVersion(string appName, string xmlName)
        {
            try
            {
                // Reads the packaged .vsto manifest under the add-in's folder and returns the
                // version attribute of its assemblyIdentity element. A missing file, unexpected
                // layout or parse error returns an empty string.
                var vstoPath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), appName, xmlName);
                XmlDocument xml = new XmlDocument();
                xml.Load(vstoPath);
                // ChildNodes[1] takes the document's second top-level node, which assumes a
                // declaration precedes the root element. Only direct children of that node are
                // searched, and the first assemblyIdentity match wins.
                foreach (XmlNode xn in xml.ChildNodes[1].ChildNodes)
                {
                    if (xn.Name == "assemblyIdentity")
                    {
                        string pptVersion = ((XmlElement)xn).GetAttribute("version");
                        Logs.Log("GetCurrentAppVersion: " + pptVersion);
                        return pptVersion;
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logs.Log($"SettingPageVM GetCurrentAppVersion error :" + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取注册表中外挂程序最新版本
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string CheckAddInVersion(string name)
        {
            // Scans the current user's uninstall entries and returns the DisplayVersion of the
            // first entry whose DisplayName equals name exactly. It returns an empty string when
            // the key or a match is absent, and null when a match has no string DisplayVersion.
            string uninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(uninstallKey))
            {
                if (rk != null)
                {
                    foreach (string skName in rk.GetSubKeyNames())
                    {
                        using (RegistryKey sk = rk.OpenSubKey(skName))
                        {
                            string appName = sk.GetValue("DisplayName") as string;
                            if (appName == name)
                            {
                                var appVersion = sk.GetValue("DisplayVersion") as string;
                                Logs.Log($"SettingsPageVM CheckAddInVersion appName :{appName} ,appVersion:{appVersion} ");
                                return appVersion;
                            }
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 检查插件是否安装更新
        /// </summary>
        /// <param name="addinName"></param>
        /// <param name="appPath"></param>
        /// <param name="installexeName"></param>
        /// <param name="xmlName"></param>
        private bool IsAddInInstalled(string addinName, string appPath, string installexeName, string xmlName)
        {
            try
            {
                // An add-in counts as installed only if its registration key exists and both the
                // packaged and the installed versions can be read and compared.
                using (RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(addinName))
                {
                    bool isInstall = false;

                    if (rk != null)
                    {
                        //安装
                        Logs.Log(addinName + " was installed");
                        string currentexe = GetCurrentAppVersion(appPath, xmlName);
                        string installexe = CheckAddInVersion(installexeName);
                        // Either version missing counts as not installed, which makes the caller
                        // offer installation.
                        if (string.IsNullOrEmpty(currentexe) || string.IsNullOrEmpty(installexe))
                        {
                            Logs.Log("SettingPageVM IsAddInInstalled currentexe: " + currentexe + " ,installexe : " + installexe);
                            return false;
                        }
                        Version version1 = new Version(currentexe);
                        Version version2 = new Version(installexe);
                        // CompareTo < 1 means the packaged version is not newer. Example: packaged
                        // 1.2.0 vs installed 1.2.0 gives 0, so it counts as installed. Packaged
                        // 1.3.0 vs installed 1.2.0 gives 1, so it is reported as needing install.
                        if (version1.CompareTo(version2) < 1)
                        {
                            isInstall = true;
                        }
                    }
                    else
                    {
                        // 未安装
                        Logs.Log(addinName + " Not Installed");
                    }
                    return isInstall;
                }
            }
            catch (Exception ex)
            {
                // Includes malformed version strings that make the Version constructor throw; they
                // count as not installed.
                Logs.Log("SettingPageVM IsAddInInstalled error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 发送意见反馈项
        /// </summary>
        private async void PublishCloseFeed()
        {
            // Builds the feedback request from the panel fields and device details, sends it, then
            // clears the panel and shows a success toast. It is async void, so its caller
            // continues at the first await, and failures are only logged.
            Logs.Log("SettingsPageVM PublishCloseFeed Start");
            try
            {
                List<string> list = new List<string>();
                if (ImageList != null && ImageList.Count > 0)
                {
                    foreach (var item in ImageList)
                    {
                        // Skips the null add-slot placeholder and any image without a source URI.
                        // Only local file paths are sent.
                        if (item?.UriSource != null)
                        {
                            string imagePath = item.UriSource.LocalPath;
                            list.Add(imagePath);
                        }
                    }
                }
                var imginfo = list.ToArray();
                var requestData = new FeedBackData
                {
                    appChannel = StringResources.Setting_Feed_AppChannel,
                    appSource = StringResources.Setting_Feed_AppSource,
                    appVersion = GetProjectVersion(),
                    deviceType = NativeWrapper.GetDeviceModel(),
                    mac = NativeWrapper.MacAddress,
                    osVersion = Environment.OSVersion.Version.ToString(),
                    sn = NativeWrapper.DeviceSN,
                    note = ProblemDescription,
                    quesType = (int?)FeedBackType
                };
                // At most three attachments fit the request. Example: two images fill attach1Path
                // and attach2Path and leave the third unset.
                var length = imginfo.Length;
                for (int i = 0; i < Math.Min(length, 3); i++)
                {
                    switch (i)
                    {
                        case 0:
                            requestData.attach1Path = imginfo[i];
                            break;
                        case 1:
                            requestData.attach2Path = imginfo[i];
                            break;
                        case 2:
                            requestData.attach3Path = imginfo[i];
                            break;
                    }
                }
                // Checks the contact text as phone, then email, then WeChat, then QQ, and stores
                // it only in the first field that matches. Text matching none of them is dropped.
                if (!string.IsNullOrEmpty(ContactInformation))
                {
                    if (ContactInformation.IsValidatePhoneNumber())
                    {
                        requestData.phone = ContactInformation;
                    }
                    else if (ContactInformation.IsEmail())
                    {
                        requestData.email = ContactInformation;
                    }
                    else if (ContactInformation.IsWeChat())
                    {
                        requestData.weixin = ContactInformation;
                    }
                    else if (ContactInformation.IsQQ())
                    {
                        requestData.qq = ContactInformation;
                    }
                }

                await MainServiceCommandControl.SubmitFeedbackAsync(requestData.SerializeByJsonNet());
                Logs.Log("SettingsPageVM SendFeedbackToSettingAsync Success");
                // Reset runs only after a successful submit. On failure the description, images
                // and contact stay in place even though OnSubmitCommand has already hidden the
                // panel.
                OnCancelFeedbackCommand();
                ToastModel toast = new ToastModel { ToastType = ToastType.Success, Content = StringResources.Feedback_Successful_Prompt, ShowToHome = false };
                EventAggregator.Instance.Publish("Notify_ShowToast", toast);
            }
            catch (Exception ex)
            {
                Logs.Log("SettingsPageVM PublishCloseFeed error:" + ex.Message);
            }
           
            Logs.Log("SettingsPageVM PublishCloseFeed End");
        }

        #endregion

        #region 意见反馈界面成员变量

        /// <summary>
        /// 反馈类型
        /// </summary>
        private FeedBackTypeEnum _feedBackType = FeedBackTypeEnum.FAULT;

        public FeedBackTypeEnum FeedBackType
        {
            get { return _feedBackType; }
            set { SetProperty(ref _feedBackType, value); }
        }

        /// <summary>
        /// 问题描述
        /// </summary>
        private string _problemDescription;

        public string ProblemDescription
        {
            get { return _problemDescription; }
            set { SetProperty(ref _problemDescription, value); }
        }

        /// <summary>
        /// 图片列表
        /// </summary>
        private ObservableCollection<BitmapImage> _imageList = new();

        /// <summary>
        /// Picked images followed by a null add-slot entry while fewer than three images are held.
        /// Once three are held, the placeholder is removed.
        /// </summary>
        public ObservableCollection<BitmapImage> ImageList
        {
            get { return _imageList; }
            set { SetProperty(ref _imageList, value); }
        }

        /// <summary>
        /// 当前图片
        /// </summary>
        private BitmapImage? _currentImage;

        public BitmapImage? CurrentImage
        {
            get { return _currentImage; }
            set { SetProperty(ref _currentImage, value); }
        }

        /// <summary>
        /// 联系方式
        /// </summary>
        private string _contactInformation;

        public string ContactInformation
        {
            get { return _contactInformation; }
            set { SetProperty(ref _contactInformation, value); }
        }

        #endregion

        #region 意见反馈界面命令绑定

        /// <summary>
        /// 添加图片
        /// </summary>
        public RelayCommand<BitmapImage> AddImageCommand { get; set; }

        /// <summary>
        /// 移除图片
        /// </summary>
        public RelayCommand<BitmapImage> RemoveImageCommand { get; set; }

        /// <summary>
        /// 提交意见
        /// </summary>
        public RelayCommand SubmitCommand { get; set; }

        /// <summary>
        /// 关闭意见反馈页面
        /// </summary>
        public RelayCommand CancelFeedbackCommand { get; set; }

        /// <summary>
        /// Inserts the chosen file just before the trailing placeholder. Requires at least one
        /// entry, which OnShowFeedbackPageCommand provides. The bitmapImage parameter is not used.
        /// </summary>
        private void OnAddImageCommand(BitmapImage bitmapImage)
        {
            Logs.Log("SettingsPageVM OnAddImageCommand Start");
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog { Multiselect = false, Filter = "Image files(*.jpg,*.gif,*.png)|*.jpg;*.gif;*.png|All files|*.*" };
            var result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // A count of 3 means two images plus the placeholder. The third image is inserted
                // and the placeholder dropped. Example: [a, b, null] becomes [a, b, c].
                if(ImageList.Count == 3)
                {
                    ImageList.Insert(ImageList.Count - 1, new BitmapImage(new Uri(dlg.FileName)));
                    ImageList.RemoveAt(ImageList.Count - 1);
                }
                else
                {
                   
                    // Example: [null] becomes [a, null], and [a, null] becomes [a, b, null].
                    ImageList.Insert(ImageList.Count - 1, new BitmapImage(new Uri(dlg.FileName)));
                    
                }
                
            }
            Logs.Log("SettingsPageVM OnAddImageCommand End");
        }

        /// <summary>
        /// Removes the given image and restores the placeholder if none remains. Example: [a, b, c]
        /// minus b becomes [a, c, null].
        /// </summary>
        private void OnRemoveImageCommand(BitmapImage bitmapImage)
        {
            Logs.Log("FeedbackPageVM OnRemoveImageCommand Start");
            ImageList.Remove(bitmapImage);
            // If every entry is non-null, the list was full and had lost its add slot, so one is
            // appended. Otherwise the existing placeholder is kept and no duplicate is added.
            if (ImageList.Count(c=>c != null) == ImageList.Count)
            {
                ImageList.Add(null!);
            }
            Logs.Log("SettingsPageVM OnRemoveImageCommand End");
        }

        /// <summary>
        /// Requires a problem description and shows an error toast otherwise. The panel is hidden
        /// immediately after starting the submit, before the send completes.
        /// </summary>
        private void OnSubmitCommand()
        {
            if (string.IsNullOrEmpty(ProblemDescription))
            {
                ToastModel toast = new ToastModel { ToastType = ToastType.Error, Content = StringResources.Tip_Fill_ProblemDescription, ShowToHome = false };
                EventAggregator.Instance.Publish("Notify_ShowToast", toast);
            }
            else
            {
                PublishCloseFeed();
                IsShowFeedback = false;
            }
        }

        private void OnCancelFeedbackCommand()
        {
            Logs.Log("SettingsPageVM OnCancelFeedbackCommand Start");
            ProblemDescription = string.Empty;
            // A new collection with no placeholder is assigned, so the next
            // ShowFeedbackPageCommand must add the add slot again.
            ImageList = new ObservableCollection<BitmapImage>();
            ContactInformation = string.Empty;
            IsShowFeedback = false;
            Logs.Log("SettingsPageVM OnCancelFeedbackCommand End");
        }

        /// <summary>
        /// 获取本项目当前版本
        /// </summary>
        /// <returns></returns>
        private string GetProjectVersion()
        {
            // Returns the entry assembly's file version for the feedback request, or an empty
            // string when the assembly or attribute is unavailable or reading it throws.
            try
            {
                // 获取入口程序集
                Assembly? assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    // 获取程序集的特性  
                    var attribute = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();

                    if (attribute != null)
                    {
                        return attribute.Version;
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Log("SettingsPageVM GetProjectVersion" + ex.Message);
            }
            return string.Empty;
        }
        #endregion
    }
}
