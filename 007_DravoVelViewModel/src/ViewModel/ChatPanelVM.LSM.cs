/*
 * Drives the temporary-avatar and dual-fusion states of the chat panel through LSM commands,
 * aggregator events and flags on conversation entries. InitializeLSMCommand creates the commands
 * and subscribes to Notify_DisableDualFusion. InitialTempAvatarTimer must create the one-second
 * countdown timer before any handler stops it. When the LSM connection reports the leave state
 * off, its handler unsubscribes itself, stops state polling and resets the latest temporary-avatar
 * entry through ExitTemporaryAvatar. Dual-fusion exit marks the last dual-fusion answer as
 * exit-disabled, and only the command path also publishes Notify_ExitDualFusion.
 */
namespace DravoVel.ViewModel.ViewModel
{
    using DravoVel.ViewModel.Business;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using DravoVel.Assist.Helper;
    using DravoVel.Assist.LocalPlayer;
    using DravoVel.Framework.Command;
    using DravoVel.Framework.Configuration;
    using DravoVel.Framework.Notify;
    using DravoVel.Localization;
    using DravoVel.Model;
    using DravoVel.Model.Data;
    using DravoVel.Model.Entity;
    using DravoVel.Model.Entity.Device;
    using DravoVel.ViewModel.Global;
    using DravoVel.ViewModel.Helper;
    using DravoVel.Communication.LSM;
    public partial class ChatPanelVM : VMBase
    {
        public RelayCommand OpenDualFusionCommand { get; set; }

        private async void OnOpenDualFusionCommand()
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnOpenDualFusionCommand Begin");
          
            // On a true result the connection handler is detached, so it stops reacting to LSM
            // changes. The entry is then exited only if the very last conversation item is itself
            // a temporary-avatar model.
            if (await LSMCommandControl.SendLSMCommandAsync(LSMCommand.GetDigitalAvatarState))
            {
                LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnOpenDualFusionCommand TempAvatar Exist");
                // 判断正在临时空间
                LSMCommandConnect.LSMConnectCommandChanged -= LSMCommandConnect_LSMConnectCommandChanged;
                if (_conversations.LastOrDefault() as ChatTemporaryAvatarModel is ChatTemporaryAvatarModel chatTemporaryAvatar)
                {
                    ExitTemporaryAvatar(chatTemporaryAvatar);
                }

            }
            // Published whether or not a temporary avatar was found, so the side switches to dual
            // fusion in both cases.
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.DualFusion);
           
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnOpenDualFusionCommand End");
        }
        public RelayCommand ExitDualFusionCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 退出双显
        /// </summary>
        private void OnExitDualFusionCommand()
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnExitDualFusionCommand Begin");
            // Passes true as the value published with Notify_ExitDualFusion; nothing is published
            // when no dual-fusion answer exists.
            DisableDualFusionExit(true);
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnExitDualFusionCommand End");

        }

        #region LSM



        /// <summary>
        /// Leave The Room (标记根据按键传过来的标签判断最后进行恢复正常执行就可以了)
        /// </summary>
        public RelayCommand<ChatTemporaryAvatarModel> LeaveTheRoomCommand { get; set; }
        /// <summary>
        /// 回来了
        /// </summary>
        public RelayCommand<ChatTemporaryAvatarModel> ComeBackNowCommand { get; set; }
        /// <summary>
        /// The argument is not read; the exit goes entirely through ChatBusiness.ExitTempAvatar.
        /// </summary>
        private async void OnComeBackNowCommand(ChatTemporaryAvatarModel chatTemporaryAvatar)
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM ComeBackNowCommand Begin");
            await ChatBusiness.ExitTempAvatar();
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM ComeBackNowCommand End");
        }
        /// <summary>
        /// 取消倒计时
        /// </summary>
        public RelayCommand<ChatTemporaryAvatarModel> CancelCountdownCommand { get; set; }
        private async void OnCancelCountdownCommand(ChatTemporaryAvatarModel chatTemporaryAvatar)
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnCancelCountdownCommand Begin");
            // Throws if InitialTempAvatarTimer has not run, since timer is still null. Stopping
            // first keeps Timer_Tick from overwriting the flags set next.
            timer.Stop();
            chatTemporaryAvatar.IsShowRecording = false;
            chatTemporaryAvatar.IsShowUsingVirtualAvatar = true;
            await LSMCommandControl.SendLSMCommandAsync(LSMCommand.Command_ResetEnableAll);
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnCancelCountdownCommand End");
        }
        /// <summary>
        /// 打开AVATARSTORE
        /// </summary>
        public RelayCommand<ChatAnswerStoreModel> NavStoreDownloadCommand { get; set; }
        private async void OnNavStoreDownloadCommand(ChatAnswerStoreModel storeModel)
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnNavStoreDownloadCommand Begin");

            // A null model returns before navigation, so only the Begin log line is written.
            if (storeModel == null)
            {
                return;
            }
            await LSMCommandControl.NavigateToStoreAsync();

            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM OnNavStoreDownloadCommand End");
        }

        private void InitializeLSMCommand()
        {
            OpenDualFusionCommand = new RelayCommand(OnOpenDualFusionCommand);
            ExitDualFusionCommand = new RelayCommand(OnExitDualFusionCommand);
            LeaveTheRoomCommand = new RelayCommand<ChatTemporaryAvatarModel>(OnLeaveTheRoomCommand);
            ComeBackNowCommand = new RelayCommand<ChatTemporaryAvatarModel>(OnComeBackNowCommand);
            CancelCountdownCommand = new RelayCommand<ChatTemporaryAvatarModel>(OnCancelCountdownCommand);
            NavStoreDownloadCommand = new RelayCommand<ChatAnswerStoreModel>(OnNavStoreDownloadCommand);
            EventAggregator.Instance.Subscribe("Notify_DisableDualFusion", Notify_DisableDualFusionExit);
        }
        private void LSMCommandConnect_LSMConnectCommandChanged(object sender, LSMServiceCommand command)
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM LSMCommandConnect_LSMConnectCommandChanged Command: {command?.ToString()}");
  
            if (command == null)
            {
                return;
            }
            // Invoke blocks the calling thread until the UI work finishes; with no current
            // Application, nothing is done.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                // leaveTheRoom
                if (!command.IsLeaveOn)
                {
                    // The handler removes itself, so only the first leave-off report is acted on
                    // and later reports are ignored until it is subscribed again.
                    LSMCommandConnect.LSMConnectCommandChanged -= LSMCommandConnect_LSMConnectCommandChanged;
                    LSMCommandConnect.StopGetDravoVelAllStateForever();
                    StateManager.IsTempAvatarActive = false;
                   
                    // 重置toast提示
                    EventAggregator.Instance.Publish("Notify_ResetToast");

                    // Unlike OnOpenDualFusionCommand, this searches the whole list for the last
                    // temporary-avatar entry, not just the final item.
                    ChatTemporaryAvatarModel chatTemporaryAvatar = _conversations.OfType<ChatTemporaryAvatarModel>().LastOrDefault();
                    LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM LSMCommandConnect_LSMConnectCommandChanged Exist temp avatar: {(chatTemporaryAvatar != null).ToString()}");
                    if (chatTemporaryAvatar != null)
                    {
                        ExitTemporaryAvatar(chatTemporaryAvatar);
                    }
                }
            });
        }

        private async void ExitTemporaryAvatarAsync()
        {
            await ChatBusiness.ExitTempAvatar();

        }
        /// <summary>
        /// Resets one entry to the left state: only IsShowLeaveTheAvatar stays on, and the
        /// panel-level IsShowUsingVirtualAvatar is cleared too.
        /// </summary>
        private void ExitTemporaryAvatar(ChatTemporaryAvatarModel chatTemporaryAvatar)
        {
            // 重置toast提示
            EventAggregator.Instance.Publish("Notify_ResetToast");
            chatTemporaryAvatar.IsShowLeaveTheAvatar = true;
            chatTemporaryAvatar.IsShowUsingVirtualAvatar = false;
            IsShowUsingVirtualAvatar = false;
            chatTemporaryAvatar.IsShowLeaveTheRoom = false;
            chatTemporaryAvatar.IsShowLoadingAvatar = false;
            chatTemporaryAvatar.IsShowRecording = false;
 
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The countdown belongs to the last temporary-avatar entry; with none left the
                // timer stops.
                ChatTemporaryAvatarModel currentData = Conversations.OfType<ChatTemporaryAvatarModel>().LastOrDefault();
                if (currentData == null)
                {
                    timer.Stop();
                    return;
                }
                // Example: a countdown of 3 becomes 2 and the timer keeps running; from 1 it
                // reaches 0, so the timer stops and the entry switches from recording to using the
                // virtual avatar. A value already at 0 is clamped back to 0.
                currentData.Countdown--;
                if (currentData.Countdown > 0)
                {
                    currentData.Countdown = currentData.Countdown;
                }
                else
                {
                    currentData.Countdown = 0;
                    timer.Stop();
                    currentData.IsShowRecording = false;
                    currentData.IsShowUsingVirtualAvatar = true;
                    IsShowUsingVirtualAvatar = true;
                }
                
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the timer keeps ticking unless it was stopped before
                // the throw.
                LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM Timer_Tick{ex.ToString()}");

            }
        }

        private void InitialTempAvatarTimer()
        {
            // Created but not started. As a DispatcherTimer it ticks on the dispatcher of the
            // thread that runs this, once per second after Start.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += Timer_Tick;
        }

        #region 退出扩展

        private void DisableDualFusionExit(bool isNotifyLSM)
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM DisableDualFusionExit");
            // Only the last DualFusion entry that is a ChatAnswerDualFusionModel counts; without
            // one, neither the flag is set nor the event published.
            if (_conversations.LastOrDefault(p => p.ChatType == ChatType.DualFusion) is ChatAnswerDualFusionModel chatAnswerDualFusionModel)
            {
                chatAnswerDualFusionModel.DisableExit = true;
                EventAggregator.Instance.Publish("Notify_ExitDualFusion", isNotifyLSM);
                
            }
        }
        private void Notify_DisableDualFusionExit()
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM Notify_DisableDualFusionExit");

            // Same lookup as DisableDualFusionExit, but nothing is published, so handling
            // Notify_DisableDualFusion does not raise another exit event.
            if (_conversations.LastOrDefault(p => p.ChatType == ChatType.DualFusion) is ChatAnswerDualFusionModel chatAnswerDualFusionModel)
            {
                chatAnswerDualFusionModel.DisableExit = true;

            }
        }
        #endregion
        #endregion
    }
}
