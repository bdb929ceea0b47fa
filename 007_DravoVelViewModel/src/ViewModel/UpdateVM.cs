/*
 * View model for the standalone update window that receives the first check's results.
 * Construction wires the commands, caches the localized progress texts and runs the load step,
 * which shows the download button, subscribes to UpdateVMEvent and starts a check. UpdateStatus
 * maps status strings to button visibility and progress text on the UI dispatcher, and it tracks
 * StateManager.IsUpdateChecking. When an update is available, it publishes "Notify_NeedUpdate"
 * with the update level through EventAggregator. Cancel cancels the update, unregisters the
 * callback and ends the process; Exit shuts down the WPF application.
 */
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Notify;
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

namespace DravoVel.ViewModel.ViewModel
{
    /// <summary>
    /// 更新ViewModel类
    /// </summary>
    public class UpdateVM : VMBase
    {
        DravoVel.Communication.Service.Pipe_CallBack _updateHandle = null;

        #region 界面数据绑定属性

        /// <summary>
        /// 进度值
        /// </summary>
        private int _progressValue;
        public int ProgressValue
        {
            get { return _progressValue; }
            set { SetProperty(ref _progressValue, value); }
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        private string _status;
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
        /// 是否显示关闭按钮
        /// </summary>
        private bool _isShowCloseBt = true;
        /// <summary>
        /// Starts true here, so the close button is visible before any status arrives.
        /// </summary>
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
        /// No timeout timer is used here; the window waits for statuses from UpdateHandel.
        /// </summary>
        private async void OnLoadedCommand()
        {
            Logs.Log($"UpdateVM OnLoadedCommand");
            // The download button is visible before any check result arrives.
            IsShowDownloadBt = true; 
            IsShowRestartBt = false; 
            IsShowRestartBt = false;

            // Results arrive on this event only while the check counter in UpdateHandel is 1, that
            // is, when this CheckUpdate call is the first one made.
            VMLocator.Instance.MainVM._UpdateHandel.UpdateVMEvent += UpdateVM_UpdateHandle;
            VMLocator.Instance.MainVM._UpdateHandel.CheckUpdate();
        }

        private void UpdateVM_UpdateHandle(UpdateModel model)
        {
            UpdateStatus(model);
        }


        /// <summary>
        /// 下载
        /// </summary>
        public RelayCommand DownloadCommand { get; set; }
        /// <summary>
        /// Same sequence as in the settings view model; progress then comes back as "downloading"
        /// and "install" statuses.
        /// </summary>
        private void OnDownloadCommand()
        {
            Logs.Log($"UpdateVM OnDownloadCommand");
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
        /// One try covers both calls, so an exception from CancelUpdate skips
        /// UnregisterUpdateHandle. The process still exits afterwards.
        /// </summary>
        private void OnCancelCommand()
        {
            Logs.Log($"UpdateVM OnCancelCommand");
            try
            {
                UpdateServiceCommandControl.CancelUpdate();
                UpdateServiceCommandControl.UnregisterUpdateHandle();
            }
            catch (Exception ex)
            {
                Logs.Log("UpdateVM OnCancelCommand ex:" + ex.Message);
            }
            // Environment.Exit ends the process at once with code 0, unlike the
            // Application.Shutdown path used by OnExitCommand.
            Environment.Exit(0);
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        public RelayCommand ExitCommand { get; set; }
        /// <summary>
        /// Unregisters the callback, then cancels the update, then shuts down the WPF application.
        /// </summary>
        private void OnExitCommand()
        {
            Logs.Log($"UpdateVM OnExitCommand");
            UpdateServiceCommandControl.UnregisterUpdateHandle();
            UpdateServiceCommandControl.CancelUpdate();
            Application.Current.Shutdown();
        }


        /// <summary>
        /// 重启
        /// </summary>
        public RelayCommand RestartCommand { get; set; }
        /// <summary>
        /// Only asks the main service to restart; no state is changed here.
        /// </summary>
        private void OnRestartCommand()
        {
            Logs.Log($"UpdateVM OnRestartCommand");
            MainServiceCommandControl.RestartAPP();
        }

        /// <summary>
        /// 重试
        /// </summary>
        public RelayCommand RetryCommand { get; set; }
        /// <summary>
        /// Resets flags and sets Status to "begin" without starting a new check.
        /// </summary>
        private void OnRetryCommand()
        {
            Logs.Log($"UpdateVM OnRetryCommand");
            IsShowRetry = false;
            IsShowDownload = false;
            ProgressValue = 0;
            CanCancel = true;
            CanClose = true;
            Status = "begin";
        }
        #endregion

        /// <summary>
        /// 下载、安装进度文本
        /// </summary>
        private string _staticDownloadString = string.Empty;
        private string _staticInstallString = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateVM()
        {
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            DownloadCommand = new RelayCommand(OnDownloadCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            ExitCommand = new RelayCommand(OnExitCommand);
            RestartCommand = new RelayCommand(OnRestartCommand);
            RetryCommand = new RelayCommand(OnRetryCommand);
            _staticDownloadString = Localization.StringResources.Update_DownloadProgress;
            _staticInstallString = Localization.StringResources.Update_Installing;
           
            // The check starts during construction, as soon as this view model is created.
            this.OnLoadedCommand();
        }

        /// <summary>
        /// Runs on the callback thread. Unlike the settings view model, it listens for
        /// "CheckUpdate" rather than "checking", and it touches
        /// StateManager.IsUpdateDownloadOrInstall only when no update is found.
        /// </summary>
        private void UpdateStatus(UpdateModel model)
        {
            Logs.Log($"UpdateVM UpdateStatus: {model.Status}");
            switch (model.Status)
            {
                //先检查更新
                case "CheckUpdate":
                    // Marks a check in progress; the flag is cleared 6 seconds after "CheckUpdate
                    // Finish" arrives.
                    StateManager.IsUpdateChecking = true;
                    break;
                //检查更新
                case "CheckUpdate Finish":
                    // Waits 6 seconds on a pool thread, clears the checking flag there, and only
                    // then posts the UI changes.
                    Task.Run(() =>
                     {
                         Thread.Sleep(6000);
                         StateManager.IsUpdateChecking = false;
                         App.Current?.Dispatcher.BeginInvoke(() =>
                         {
                             if (model.Data.update)
                             {
                                 IsShowDownloadBt = true; //显示下载按钮
                                 IsShowRestartBt = false; //隐藏重启按钮
                                 IsShowProgressBar = false; 
                                 // Publishes the update's level so other subscribers to
                                 // "Notify_NeedUpdate" can react to an available update.
                                 EventAggregator.Instance.Publish<int>("Notify_NeedUpdate", model.Data.level);
                                 ProgressVersion = model.Data.name;
                                 UpdateContentString = $"{model.Data.name}{Environment.NewLine}{model.Data.newVersion}";
                             }
                             else
                             {
                                 // With no update, the download button is hidden and both
                                 // StateManager flags are cleared.
                                 IsShowDownloadBt = false; //隐藏下载按钮
                                 StateManager.IsUpdateDownloadOrInstall = false;
                                 StateManager.IsUpdateChecking = false;
                             }
                         });
                     });
                    break;
                //下载
                case "downloading":
                    // Example: Progress 75 gives the cached download text followed by "...75%".
                    App.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        Progress = model.Progress;
                        ProgressString = $"{this._staticDownloadString}...{Progress}%";
                    });
                    break;
                //安装中
                case "install":
                    App.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        // The close button is hidden during installation; "failed" is the only
                        // case here that shows it again.
                        IsShowCloseBt = false;
                        Progress = model.Progress;
                        ProgressString = $"{this._staticInstallString}...{Progress}%";
                    });
                    break;
                //安装成功
                case "install succeed":
                    App.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        // After a successful install, only the restart button stays available.
                        IsShowCloseBt = false;
                        IsShowDownloadBt = false; //隐藏下载按钮
                        IsShowRestartBt = true; //显示重启按钮
                        IsShowProgressBar = false;
                        Progress = model.Progress;
                        ProgressString = $"{this._staticInstallString}...{Progress}%";
                    });
                    break;
                //失败
                case "failed":
                    App.Current?.Dispatcher.BeginInvoke(() =>
                    {
                        // Failure shows the close button again after "install" hid it, and
                        // replaces the progress text with the failure message.
                        IsShowCloseBt = true;
                        ProgressString = Localization.StringResources.Update_Failed;
                    });
                    break;
                default:
                    break;
            }
        }
    }
}
