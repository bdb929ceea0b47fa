/*
 * Backs a form in which the user enters a name, phone and email to apply, and submits them
 * together with sn and mtm through ExplorerService. Validation flags set from outside block
 * submission. IsSubmitting drives the button caption. The service result fills ErrMsg, IfHasSubmit
 * and a stored configuration flag. Every bound property raises change notification through
 * SetProperty.
 */
using DravoVel.Assist.Explorer;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Localization;


namespace DravoVel.ViewModel.ViewModel.Explorer
{
    public class ExplorerViewModel : VMBase
    {
        /// <summary>
        /// sn and mtm are plain fields with no change notification. They are sent as they are with
        /// each submission, so set them before SubmitCommand runs.
        /// </summary>
        public string sn = string.Empty;
        public string mtm = string.Empty;

        private string _name = string.Empty;
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        private string _phone = string.Empty;
        public string Phone { get => _phone; set => SetProperty(ref _phone, value); }
        private string _email = string.Empty;
        public string Email { get => _email; set => SetProperty(ref _email, value); }

        private bool _ifHasSubmit;
        /// <summary>
        /// 进行本次机型是否已经提交过信息的判断（有可能当前机型已有提交，但从cfg中可能返回值是0）
        /// </summary>
        public bool IfHasSubmit { get => _ifHasSubmit; set => SetProperty(ref _ifHasSubmit, value); }

        private bool _isSubmitting;
        /// <summary>
        /// 是否在提交过程中，此时不允许客户重复点击提交按钮
        /// </summary>
        public bool IsSubmitting { get => _isSubmitting; set 
            {
                // The field is stored first so the branch below reads the new value and picks the
                // matching caption.
                SetProperty(ref _isSubmitting, value);
                if (_isSubmitting)
                {
                    SubmitBtnText = StringResources.Explorer_IsSubmitting;
                }
                else
                {
                    SubmitBtnText = StringResources.Explorer_ToApply;
                }
            } 
        }

        /// <summary>
        /// The starting caption matches the not-submitting state.
        /// </summary>
        private string _submitBtnText = StringResources.Explorer_ToApply;
        /// <summary>
        /// 用于提交按钮的Text显示
        /// </summary>
        public string SubmitBtnText { get => _submitBtnText; set => SetProperty(ref _submitBtnText, value); }

        private string _errMsg = string.Empty;
        /// <summary>
        /// 错误时的提示信息
        /// </summary>
        public string ErrMsg { get => _errMsg; set => SetProperty(ref _errMsg, value); }

        private bool _hasErrPhoneTip = false;
        /// <summary>
        /// 电话号码是否在输入法规则之外
        /// </summary>
        public bool HasErrPhoneTip { get => _hasErrPhoneTip; set => SetProperty(ref _hasErrPhoneTip, value); }

        private bool _hasErrEmailTip = false;
        /// <summary>
        /// 邮件地址是否在输入法规则之外
        /// </summary>
        public bool HasErrEmailTip { get => _hasErrEmailTip; set => SetProperty(ref _hasErrEmailTip, value); }

        private bool _hasErrNameTip = false;
        /// <summary>
        /// 姓名是否在输入法规则之外
        /// </summary>
        public bool HasErrNameTip { get => _hasErrNameTip; set => SetProperty(ref _hasErrNameTip, value); }

        private bool _ifRejected = false;
        /// <summary>
        /// 已经拒绝申请时的状态显示会有变化
        /// </summary>
        public bool IfRejected { get => _ifRejected; set => SetProperty(ref _ifRejected, value); }

        public RelayCommand SubmitCommand { get; set; }

        public ExplorerViewModel()
        {
            SubmitCommand = new RelayCommand(OnSubmitCommand);
        }

        /// <summary>
        /// The service returns a nullable bool. Null means the call itself failed, false means the
        /// server refused the data with a code and message, and true means the data was accepted.
        /// </summary>
        private async void OnSubmitCommand()
        {
            // 存在边框变红提示用户修改不允许提交的情况，此处做判断
            if (HasErrPhoneTip || HasErrEmailTip || HasErrNameTip) return;

            // Set before awaiting so the caption shows the submitting text while the request runs.
            IsSubmitting = true;
            var (isSucc, ErrCode, ErrMsgnew) = await ExplorerService.PostExplorerInfos(sn, mtm, Name, Phone, Email);
            if (isSucc != null)//接口调用成功
            {
                if (isSucc == true)//提交信息成功
                {
                    IfHasSubmit = true;
                    ErrMsg = string.Empty;
                    //提交成功后存储hasSubmit
                    AppConfiguration.Instance.ExplorerFlag = 2;
                }
                else
                {
                    // For example, code 1001 with message "x" shows "1001:x".
                    ErrMsg = ErrCode + ":" + ErrMsgnew;
                }
            }
            else//接口调用不成功
            {
                ErrMsg = StringResources.Explorer_SubmitFailed;
            }
            // Reached on every outcome, which restores the apply caption.
            IsSubmitting = false;
        }
    }
}
