/*
 * View model for the update dialog opened from settings. Construction wires the commands, caches
 * the localized progress texts, clears the busy flag and runs the load step at once. Loading
 * starts a one-second countdown timer, subscribes to UpdateHandel's settings events and starts a
 * check. Statuses from UpdateHandel go through UpdateStatus, which maps each status string to
 * button visibility and progress text on the UI dispatcher. If no result replaces it within 16
 * ticks, the timer shows the no-new-version text and the close button. Cancel unsubscribes and
 * cancels the update; Exit also unregisters the callback and shuts the application down.
 */
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel.Update;
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using App = System.Windows.Application;
using DravoVel.Localization;

namespace DravoVel.ViewModel.ViewModel
{
    /// <summary>
    /// 设置更新ViewModel类
    /// </summary>
    public class UpdateSettingVM : VMBase
    {
        // 回调
        DravoVel.Communication.Service.Pipe_CallBack _updateHandle = null;

        /// <summary>
        /// 计时器
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timer;

        /// <summary>
        /// 静态超时计数
        /// </summary>
        private const int _staticTimerOver = 16;

        #region 界面数据绑定属性

        /// <summary>
        /// 进度值
        /// </summary>
        private int _progressValue;
        /// <summary>
        /// Set only by OnRetryCommand in this class.
        /// </summary>
        public int ProgressValue
        {
            get { return _progressValue; }
            set { SetProperty(ref _progressValue, value); }
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        private string _status;
        /// <summary>
        /// Set to "begin" by OnRetryCommand; UpdateStatus reads the model's status, not this
        /// property.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        /// <summary>
        /// 是否能取消
        /// </summary>
        private bool _canCancel = true;
        public bool CanCancel
        {
            get { return _canCancel; }
            set { SetProperty(ref _canCancel, value); }
        }

        /// <summary>
        /// 更新文本
        /// </summary>
        private string _updateText = Localization.StringResources.Update_Checking;
        public string UpdateText
        {
            get { return _updateText; }
            set { SetProperty(ref _updateText, value); }
        }


        /// <summary>
        /// 是否显示下载
        /// </summary>
        private bool _isShowDownload;
        public bool IsShowDownload
        {
            get { return _isShowDownload; }
            set { SetProperty(ref _isShowDownload, value); }
        }

        /// <summary>
        /// 是否能关闭
        /// </summary>
        private bool _canClose = true;
        public bool CanClose
        {
            get { return _canClose; }
            set { SetProperty(ref _canClose, value); }
        }

        /// <summary>
        /// 是否显示重启
        /// </summary>
        private bool _isShowRestart;
        public bool IsShowRestart
        {
            get { return _isShowRestart; }
            set { SetProperty(ref _isShowRestart, value); }
        }

        /// <summary>
        /// 是否显示失败重试
        /// </summary>
        private bool _isShowRetry;
        public bool IsShowRetry
        {
            get { return _isShowRetry; }
            set { SetProperty(ref _isShowRetry, value); }
        }

        /// <summary>
        /// 升级内容
        /// </summary>
        private string _updateContentString = string.Empty;
        public string UpdateContentString
        {
            get { return _updateContentString; }
            set { SetProperty(ref _updateContentString, value); }
        }

        /// <summary>
        /// 升级版本
        /// </summary>
        private string _progressVersion = string.Empty;
        public string ProgressVersion
        {
            get { return _progressVersion; }
            set { SetProperty(ref _progressVersion, value); }
        }

        /// <summary>
        /// 进度
        /// </summary>
        private int _progress = 0;
        public int Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        /// <summary>
        /// 进度字符串
        /// </summary>
        private string _progressString = string.Empty;
        public string ProgressString
        {
            get { return _progressString; }
            set { SetProperty(ref _progressString, value); }
        }

        /// <summary>
        /// 是否显示下载按钮
        /// </summary>
        private bool _isShowDownloadBt;
        public bool IsShowDownloadBt
        {
            get { return _isShowDownloadBt; }
            set { SetProperty(ref _isShowDownloadBt, value); }
        }

        /// <summary>
        /// 是否显示重启按钮
        /// </summary>
        private bool _isShowRestartBt;
        public bool IsShowRestartBt
        {
            get { return _isShowRestartBt; }
            set { SetProperty(ref _isShowRestartBt, value); }
        }

        /// <summary>
        /// 是否显示进度条
        /// </summary>
        private bool _isShowProgressBar;
        public bool IsShowProgressBar
        {
            get { return _isShowProgressBar; }
            set { SetProperty(ref _isShowProgressBar, value); }
        }


        /// <summary>
        /// 升级文本
        /// </summary>
        private string _needUpdateTxt;
        public string NeedUpdateTxt
        {
            get { return _needUpdateTxt; }
            set { SetProperty(ref _needUpdateTxt, value); }
        }

        /// <summary>
        /// 是否显示关闭按钮
        /// </summary>
        private bool _isShowCloseBt;
        public bool IsShowCloseBt
        {
            get { return _isShowCloseBt; }
            set { SetProperty(ref _isShowCloseBt, value); }
        }

        #endregion

        #region Command区
        /// <summary>
        /// 窗口加载事件
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// Runs from the constructor as well as from LoadedCommand; it has no awaits, so it runs
        /// synchronously to the end.
        /// </summary>
        private async void OnLoadedCommand()
        {
            Logs.Log($"UpdateSettingVM OnLoadedCommand");
            _timer = new System.Windows.Threading.DispatcherTimer();
            // One-second ticks combined with the 16-tick countdown give a check timeout of about
            // 16 seconds.
            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Tick += _timer_Tick;
            // All action buttons stay hidden while checking, so the user cannot close or download
            // until a result or the timeout arrives.
            IsShowCloseBt = false;
            IsShowDownloadBt = false;
            IsShowRestartBt = false;
            IsShowRestartBt = false;
            NeedUpdateTxt = Localization.StringResources.Update_Checking;
            // The timer starts before subscribing and requesting, so the timeout covers the whole
            // check, including the connect retries.
            _timer.Start();
            // Both subscriptions stay in place until OnCancelCommand removes them.
            VMLocator.Instance.MainVM._UpdateHandel.UpdateSettingVMEvent += UpdateSettingVM_UpdateHandle;
            VMLocator.Instance.MainVM._UpdateHandel.UpdateSettingVMMessageEvent += UpdateSettingVM_UpdateMessageHandle;
            // Results reach this view model only when an earlier CheckUpdate call has already run,
            // because the first call routes results to UpdateVMEvent instead.
            VMLocator.Instance.MainVM._UpdateHandel.CheckUpdate();
        }

        /// <summary>
        /// ConnectUpdateService raises this off the UI thread, so the text change is posted to the
        /// dispatcher; it is skipped when there is no current application.
        /// </summary>
        private void UpdateSettingVM_UpdateMessageHandle(string message)
        {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(() =>
            {
                NeedUpdateTxt = message;
            });
        }

        /// <summary>
        /// Runs on the service callback thread; UpdateStatus does its own dispatching.
        /// </summary>
        private void UpdateSettingVM_UpdateHandle(UpdateModel model)
        {
            UpdateStatus(model);
        }

        /// <summary>
        /// 下载、安装进度文本
        /// </summary>
        private string _staticDownloadString = string.Empty;
        private string _staticInstallString = string.Empty;

        /// <summary>
        /// Remaining ticks before the check is treated as having found nothing; it starts at the
        /// 16-tick constant.
        /// </summary>
        private int _timerOver = _staticTimerOver;
        private void _timer_Tick(object? sender, EventArgs e)
        {
            // Example: ticks 1 to 15 take the counter from 15 down to 1 and rewrite the checking
            // text. Tick 16 reaches 0, resets the counter to 16, shows the no-new-version text and
            // the close button, and stops the timer. The reset gives a restarted timer another
            // full 16 ticks.
            _timerOver--;
            if (0 == _timerOver)
            {
                _timerOver = _staticTimerOver;
                NeedUpdateTxt = StringResources.Update_NoNewVersion;
                IsShowCloseBt = true;
                _timer.Stop();
            }
            else
            {
                // Interpolating a single string yields the same checking text, so each tick writes
                // the same value again.
                NeedUpdateTxt = $"{Localization.StringResources.Update_Checking}";
            }
        }

        /// <summary>
        /// 下载
        /// </summary>
        public RelayCommand DownloadCommand { get; set; }
        /// <summary>
        /// Hides the choice buttons and shows the progress bar. Progress then arrives from the
        /// service as "downloading" and "install" statuses through UpdateStatus.
        /// </summary>
        private void OnDownloadCommand()
        {
            Logs.Log($"UpdateSettingVM OnDownloadCommand");
            IsShowDownloadBt = false;
            IsShowRestartBt = false;
            IsShowProgressBar = true;
            MainServiceCommandControl.AutoUpdate();
        }

        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand CancelCommand { get; set; }
        /// <summary>
        /// Unsubscribing first stops later statuses from this check reaching this view model. The
        /// countdown timer is not stopped here.
        /// </summary>
        private void OnCancelCommand()
        {
            Logs.Log($"UpdateSettingVM OnCancelCommand");
            VMLocator.Instance.MainVM._UpdateHandel.UpdateSettingVMEvent -= UpdateSettingVM_UpdateHandle;
            VMLocator.Instance.MainVM._UpdateHandel.UpdateSettingVMMessageEvent -= UpdateSettingVM_UpdateMessageHandle;
            UpdateServiceCommandControl.CancelUpdate();
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        public RelayCommand ExitCommand { get; set; }
        /// <summary>
        /// Unregisters the callback, then cancels, then ends the WPF application.
        /// </summary>
        private void OnExitCommand()
        {
            Logs.Log($"UpdateSettingVM OnExitCommand");
            UpdateServiceCommandControl.UnregisterUpdateHandle();
            UpdateServiceCommandControl.CancelUpdate();
            Application.Current.Shutdown();
        }


        /// <summary>
        /// 重启
        /// </summary>
        public RelayCommand RestartCommand { get; set; }
        /// <summary>
        /// The restart itself is done by the main service; this view model only sends the request.
        /// </summary>
        private void OnRestartCommand()
        {
            Logs.Log($"UpdateSettingVM OnRestartCommand");
            MainServiceCommandControl.RestartAPP();
        }

        /// <summary>
        /// 重试
        /// </summary>
        public RelayCommand RetryCommand { get; set; }
        /// <summary>
        /// Resets the retry and download flags, the progress value and the cancel and close flags,
        /// and sets Status to "begin". It does not start a new check.
        /// </summary>
        private void OnRetryCommand()
        {
            Logs.Log($"UpdateSettingVM OnRetryCommand");
            IsShowRetry = false;
            IsShowDownload = false;
            ProgressValue = 0;
            CanCancel = true;
            CanClose = true;
            Status = "begin";
        }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateSettingVM()
        {
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            DownloadCommand = new RelayCommand(OnDownloadCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            ExitCommand = new RelayCommand(OnExitCommand);
            RestartCommand = new RelayCommand(OnRestartCommand);
            RetryCommand = new RelayCommand(OnRetryCommand);
            _staticDownloadString = Localization.StringResources.Update_DownloadProgress;
            _staticInstallString = Localization.StringResources.Update_Installing;
            // Cleared before loading; the check started by OnLoadedCommand sets it to true again
            // on its worker thread.
            StateManager.IsUpdateDownloadOrInstall = false;
            // Loading runs in the constructor, so a check starts as soon as this view model is
            // created.
            this.OnLoadedCommand();
        }

        /// <summary>
        /// Runs on the callback thread. It sets the StateManager flag directly and posts property
        /// changes to the dispatcher. Status strings are matched exactly, and unknown ones fall to
        /// default and are ignored.
        /// </summary>
        private void UpdateStatus(UpdateModel model)
        {
            Logs.Log($"UpdateSettingVM UpdateStatus: {model.Status}");
            switch (model.Status)
            {
                //先检查更新
                case "checking":
                    // The "checking" status only raises the busy flag; the visible text is left to
                    // the timer.
                    StateManager.IsUpdateDownloadOrInstall = true;
                    break;
                //检查更新 1.是否有新版本2已经存在最新版本
                case "CheckUpdate Finish":
                    StateManager.IsUpdateDownloadOrInstall = true;
                    // The result is shown 6 seconds after it arrives, on a pool thread, while the
                    // countdown keeps ticking. Example: a result arriving at tick 12 shows at
                    // about 18 s, after the 16-tick timeout has already shown the no-new-version
                    // text; the result then overwrites that text.
                    Task.Run(() =>
                    {
                        Thread.Sleep(6000);
                        App.Current?.Dispatcher.BeginInvoke(() =>
                        {
                            this._timer.Stop();
                            this.IsShowCloseBt = true;
                            // When an update exists, the download button and version details are
                            // shown; otherwise only the checked-content text is set. The close
                            // button is shown either way.
                            if (model.Data.update)
                            {
                                NeedUpdateTxt = string.Empty;
                                IsShowDownloadBt = true; //显示下载按钮
                                IsShowRestartBt = false; //隐藏重启按钮
                                IsShowProgressBar = false;
                                ProgressVersion = model.Data.name;
                                // Combines the update's name and new version on two lines.
                                UpdateContentString = $"{model.Data.name}{Environment.NewLine}{model.Data.newVersion}";
                            }
                            else
                            {
                                NeedUpdateTxt = StringResources.Update_CheckUpdateContent;
                            }
                        });
                    });
                    break;
                //下载
                case "downloading":
                    StateManager.IsUpdateDownloadOrInstall = true;
                    // Example: Progress 42 gives the cached download text followed by "...42%".
                    App.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        Progress = model.Progress;
                        ProgressString = $"{this._staticDownloadString}...{Progress}%";
                    });
                    break;
                //安装中
                case "install":
                    StateManager.IsUpdateDownloadOrInstall = true;
                    App.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        // The close button is hidden during installation and is not shown again by
                        // the later install cases here.
                        IsShowCloseBt = false;
                        Progress = model.Progress;
                        ProgressString = $"{this._staticInstallString}...{Progress}%";
                    });
                    break;
                //安装成功
                case "install succeed":
                    StateManager.IsUpdateDownloadOrInstall = true;
                    App.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        // After a successful install, the restart button replaces the download
                        // button and the progress bar is hidden. The text keeps the install prefix
                        // with the final progress.
                        IsShowDownloadBt = false; //隐藏下载按钮
                        IsShowRestartBt = true; //显示重启按钮
                        IsShowProgressBar = false;
                        Progress = model.Progress;
                        ProgressString = $"{this._staticInstallString}...{Progress}%";
                    });
                    break;
                //失败
                case "failed":
                    // Failure changes only the progress text; the busy flag stays raised and
                    // button visibility is unchanged.
                    StateManager.IsUpdateDownloadOrInstall = true;
                    Application.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        ProgressString = Localization.StringResources.Update_Failed;
                    });
                    break;
                default:
                    break;
            }
        }
    }
}
