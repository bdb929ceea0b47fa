/*
 * A view model drives an account-restriction overlay and an unblock-appeal flow. The constructor
 * starts a DispatcherTimer that fires every five seconds. On each tick, a thread-pool task asks
 * AccountRiskManager whether the account in AccountManager.LID is restricted and writes the answer
 * to IsShowRiskMask. ToolTips1 to ToolTips3 select the appeal step on screen, and each command
 * calls SetCollapsed to clear all three before raising one. Apply shows step 2 and cancel shows
 * step 1, while a successful submit shows step 3 and logout hides the mask before asking the login
 * view to open.
 */
using DravoVel.Assist.AccountRisk;
using DravoVel.Assist.EvritraId;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace DravoVel.ViewModel.ViewModel
{
    public class AccountRiskControlVM : VMBase
    {
        // 定义查询账号的 Timer
        DispatcherTimer queryDataTimer;

        /// <summary>
        /// Hidden in the constructor and on logout; afterwards it mirrors each successful status
        /// query.
        /// </summary>
        private bool _isShowRiskMask;
        public bool IsShowRiskMask
        {
            get { return _isShowRiskMask; }
            set
            {
                SetProperty(ref _isShowRiskMask, value);
            }
        }

        /// <summary>
        /// Set when the appeal step opens, cleared while a submit is pending and restored if the
        /// submit fails.
        /// </summary>
        private bool _isEnable;
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                SetProperty(ref _isEnable, value);
            }
        }

        /// <summary>
        /// Raised when an upload fails, whether by exception or a false result, and cleared at
        /// submit start and on cancel.
        /// </summary>
        private bool _isNetsOnline;
        public bool IsNetsOnline
        {
            get { return _isNetsOnline; }
            set
            {
                SetProperty(ref _isNetsOnline, value);
            }
        }

        private bool _toolTips1;
        public bool ToolTips1
        {
            get { return _toolTips1; }
            set
            {
                SetProperty(ref _toolTips1, value);
            }
        }

        private bool _toolTips2;
        public bool ToolTips2
        {
            get { return _toolTips2; }
            set
            {
                SetProperty(ref _toolTips2, value);
            }
        }

        private bool _toolTips3;
        public bool ToolTips3
        {
            get { return _toolTips3; }
            set
            {
                SetProperty(ref _toolTips3, value);
            }
        }

        #region Command
        public RelayCommand ApplyUnblockingCommand { get; set; }
        private void OnApplyUnblockingCommand()
        {
            Logs.Log("AccountRiskControl_VM OnApplyUnblockingCommand");
            SetCollapsed();
            IsEnable = true;
            ToolTips2 = true;
        }

        public RelayCommand LoginOutCommand { get; set; }
        /// <summary>
        /// The mask is hidden before logout begins, and "Notify_ShowLogin" is published only after
        /// the awaited logout completes.
        /// </summary>
        private async void OnLoginOutCommand()
        {
            Logs.Log("AccountRiskControlVM OnLoginOutCommand");
            IsShowRiskMask = false;
            await AccountManager.LogoutAsync();
            DravoVel.Framework.Notify.EventAggregator.Instance.Publish("Notify_ShowLogin", true);
        }

        public RelayCommand SubmitApplyCommand { get; set; }
        private void OnSubmitApplyCommand()
        {
            Logs.Log("AccountRiskControlVM OnSubmitApplyCommand");
            // The upload runs on a thread-pool task so the UI thread is not blocked; clearing
            // IsEnable first keeps the form from being submitted again while the call is pending.
            Task.Run(() =>
            {
                IsNetsOnline = false;
                IsEnable = false;
                var doApply = UploadRiskData();
                if (doApply)
                {
                    SetCollapsed();
                    ToolTips3 = true;
                }
                else
                {
                    // Re-enables the form so the user can retry; if UploadRiskData threw, it has
                    // already set IsNetsOnline.
                    IsNetsOnline = true;
                    IsEnable = true;
                }
            });
        }

        public RelayCommand CancelApplyCommand { get; set; }
        private void OnCancelApplyCommand()
        {
            Logs.Log("AccountRiskControl_VM OnCancelApplyCommand");
            SetCollapsed();
            ToolTips1 = true;
            IsNetsOnline = false;
        }
        #endregion

        public AccountRiskControlVM()
        {
            ApplyUnblockingCommand = new RelayCommand(OnApplyUnblockingCommand);
            SubmitApplyCommand = new RelayCommand(OnSubmitApplyCommand);
            CancelApplyCommand = new RelayCommand(OnCancelApplyCommand);
            LoginOutCommand = new RelayCommand(OnLoginOutCommand);
            // Opens at step 1 with the mask hidden; the first status query runs about five seconds
            // after construction, on the first tick.
            SetCollapsed();
            ToolTips1 = true;
            IsShowRiskMask = false;
            // 设置5秒查询一次账户状态
            queryDataTimer = new DispatcherTimer();
            queryDataTimer.Tick += QueryDataTimer_Tick;
            // The TimeSpan arguments are days, hours, minutes and seconds, so this is a
            // five-second interval.
            queryDataTimer.Interval = new TimeSpan(0, 0, 0, 5);
            queryDataTimer.Start();
        }

        ~AccountRiskControlVM()
        {
            queryDataTimer.Stop();
        }

        /// <summary>
        /// Ticks arrive on the dispatcher thread and do not wait for earlier queries, so a status
        /// call longer than five seconds can overlap the next one.
        /// </summary>
        private void QueryDataTimer_Tick(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                QueryRiskData();
            });
        }

        private void SetCollapsed()
        {
            ToolTips1 = false;
            ToolTips2 = false;
            ToolTips3 = false;
        }

        /// <summary>
        /// Returns the result of AccountRiskAPI.ApplyUnblock, or false after logging any exception
        /// thrown while building or sending the request.
        /// </summary>
        private bool UploadRiskData()
        {
            try
            {
                Logs.Log($"AccountRiskControlVM UploadRiskData");
                var testModels = new Model.Entity.AccountRisk.AccountRiskModel()
                {
                    applyReason = "test",
                    contact = "test"
                };
                testModels.userRiskLogList = new System.Collections.Generic.List<Model.Entity.AccountRisk.AccountRiskModel_Detail>()
                {
                    new Model.Entity.AccountRisk.AccountRiskModel_Detail
                    {
                        source = "test",
                        productCode =  "test", hardwareId = "test", securityModel = "test",
                        dispositionResult = "test", violationReason = "test", sensitiveWord = "test",
                        input = "test", output = "test", language = "test",
                        violationTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    }
                };
                return AccountRiskAPI.ApplyUnblock(testModels);
            }
            catch (Exception ex)
            {
                Logs.Log($"AccountRiskControlVM UploadRiskData Exception:{ex.Message}");
                IsNetsOnline = true;
                return false;
            }
        }

        /// <summary>
        /// A failed query is logged and swallowed, so IsShowRiskMask keeps its previous value until
        /// a later tick succeeds.
        /// </summary>
        private void QueryRiskData()
        {
            try
            {
                Logs.Log($"AccountRiskControlVM QueryRiskData");
                IsShowRiskMask = AccountRiskManager.AccountStatus(AccountManager.LID);
            }
            catch (Exception ex)
            {
                Logs.Log($"AccountRiskControlVM QueryRiskData Exception:{ex.Message}");
            }
        }
    }
}
