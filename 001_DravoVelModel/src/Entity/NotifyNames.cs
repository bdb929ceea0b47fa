/*
 * Collects the string keys that name notification events across the app, one public const per
 * event. Each value is the key itself, so two events stay apart only while their strings differ.
 * All values here are distinct, and any new constant must keep them so. Because these are const,
 * their values are compiled into every assembly that uses them, and changing one means rebuilding
 * those callers too. Refer to the constant rather than retyping the literal, since some values do
 * not follow their constant names letter for letter.
 */
namespace DravoVel.Model.Entity
{
    /// <summary>
    /// 通知事件名称
    /// </summary>
    public class NotifyNames
    {
        /// <summary>
        /// Values follow the pattern "Notify_" plus a mixed-case form of the constant name, as most
        /// keys below do.
        /// </summary>
        public const string NOTIFY_SHOWOOBEPAGE = "Notify_ShowOOBEPage";
        public const string NOTIFY_SHOWOOBENEXTPAGE = "Notify_ShowOOBENextPage";
        /// <summary>
        /// Plain login key. NOTIFY_OOBELOGIN, NOTIFY_SLIENTLOGIN and NOTIFY_SHOWLOGIN below are
        /// separate keys, and each of the four is its own event.
        /// </summary>
        public const string NOTIFY_LOGIN = "Notify_Login";
        /// <summary>
        /// 窗口置顶，隐藏标题栏最小化按钮，避免聊天窗口或者OOBE窗口作为MaxPopup先后弹出时，前一个窗口在顶层者父窗口最小化的都会导致后置窗口无法操作
        /// </summary>
        public const string NOTIFY_WINDOWTOPMOST = "Notify_WindowTopmost";
        /// <summary>
        /// 打开反馈小窗口
        /// </summary>
        public const string NOTIFY_FEEDBACKPOPUP = "Notify_FeedbackPopup";
        /// <summary>
        /// 推送知识库更新状态
        /// </summary>
        public const string NOTIFY_KBDOCSTATUS = "Notify_KBDocStatus";
        /// <summary>
        /// 通知开始缓存本地知识库
        /// </summary>
        public const string NOTIFY_KBSTARTCACHE = "Notify_KBStartCache";
        /// <summary>
        /// Separate from NOTIFY_EXITDUALFUSION further down, so handling one of these keys does not
        /// cover the other.
        /// </summary>
        public const string NOTIFY_DISABLEDUALFUSION = "Notify_DisableDualFusion";
        /// <summary>
        /// 在OOBE页面收到通知需要重新登录
        /// </summary>
        public const string NOTIFY_OOBELOGIN = "Notify_OOBELogin";
        /// <summary>
        /// 首页无感知自动登录
        /// </summary>
        public const string NOTIFY_SLIENTLOGIN = "Notify_SlientLogin";
        /// <summary>
        /// 接收账号状态
        /// </summary>
        public const string NOTIFY_ACCOUNTSTATUS = "Notify_AccountStatus";
        /// <summary>
        /// 预览本地文件
        /// </summary>
        public const string NOTIFY_CHECKPREVIEW = "Notify_CheckPreview";
        /// <summary>
        /// 会议小助手接收呼出会议室通知
        /// </summary>
        public const string NOTIFY_MEETINGINVITE = "Notify_MeetingInvite";
        /// <summary>
        /// 复制文字
        /// </summary>
        public const string NOTIFY_COPYTEXT = "Notify_CopyText";
        /// <summary>
        /// 发送变位通知
        /// </summary>
        public const string NOTIFY_RESETTOAST = "Notify_ResetToast";
        /// <summary>
        /// 新建会话
        /// </summary>
        public const string NOTIFY_CREATNEWCHAT = "Notify_CreatNewChat";

        /// <summary>
        /// 从聊天会话列表中新建聊天窗口
        /// </summary>
        public const string NOTIFY_CREATECONVERFUNCTION = "Notify_CreateConverFunction";
        /// <summary>
        /// 重置聊天面板
        /// </summary>
        public const string NOTIFY_CLEARCONVERSATION = "Notify_ClearConversation";
        /// <summary>
        /// 获取首页Card卡片列表
        /// </summary>
        public const string NOTIFY_SHOWHOMEPAGECARD = "Notify_ShowHomepageCard";
        /// <summary>
        /// 获取五分钟机制首页Card卡片列表
        /// </summary>
        public const string NOTIFY_SHOWHOMEPAGE5MINSCARD = "Notify_ShowHomepage5MinsCard";
        /// <summary>
        /// 接收显示主页通知
        /// </summary>
        public const string NOTIFY_SHOWMAINWINDOW = "Notify_ShowMainWindow";

        /// <summary>
        /// 首页展示tip
        /// </summary>
        public const string NOTIFY_SHOWTIP = "Notify_ShowTip";

        /// <summary>
        /// itr登录
        /// </summary>
        public const string NOTIFY_SHOWLOGIN = "Notify_ShowLogin";
        /// <summary>
        /// 通过按钮来通知弹窗消息
        /// </summary>
        public const string NOTIFY_SHOWBTNTOAST = "Notify_ShowBtnToast";
        /// <summary>
        /// A toast key of its own, apart from NOTIFY_SHOWBTNTOAST, NOTIFY_SHOWTOAST and
        /// NOTIFY_RESETTOAST.
        /// </summary>
        public const string NOTIFY_SHOWCHATPANELTOAST = "Notify_ShowChatPanelToast";
        /// <summary>
        /// 公共消息弹窗
        /// </summary>
        public const string NOTIFY_SHOWTOAST = "Notify_ShowToast";
        /// <summary>
        /// 关闭PPT
        /// </summary>
        public const string NOTIFY_QUITPPT = "Notify_QuitPPT";

        /// <summary>
        /// The constants from here to NOTIFY_INPUTTBENABLE have no summary. Their values repeat the
        /// constant names in mixed case.
        /// </summary>
        public const string NOTIFY_EXITDUALFUSION = "Notify_ExitDualFusion";
        public const string NOTIFY_CLOSEFEEDBACKPAGE = "Notify_CloseFeedBackPage";
        public const string NOTIFY_SIDECHANGED = "Notify_SideChanged";
        public const string NOTIFY_PLAYSTOP = "Notify_PlayStop";
        public const string NOTIFY_CLOSEOOBE = "Notify_CloseOOBE";
        public const string NOTIFY_HIDEPEPANEL = "Notify_HidePEPanel";
        public const string NOTIFY_INPUTTBENABLE = "Notify_InputTBEnable";
        /// <summary>
        /// 接收来自家庭版知识库的任务
        /// </summary>
        public const string NOTIFY_KBTOCHATASK = "Notify_KBToChatAsk";
        /// <summary>
        /// 接收Addin发来的请求消息
        /// </summary>
        public const string NOTIFY_ONSENDREQUESTADDIN = "Notify_OnSendRequestAddin";
        /// <summary>
        /// 接受OutlookAIContrral请求AINow问题
        /// </summary>
        public const string NOTIFY_OUTLOOKASKQUESTION = "Notify_OutLookAskAIQuestion";
        /// <summary>
        /// 接受PPT请求AINow问题
        /// </summary>
        public const string NOTIFY_PPTASKTOAINOW = "Notify_PPTAskToDravoVel";
        /// <summary>
        /// 知识库重置
        /// </summary>
        public const string NOTIFY_KBRESETADNOR = "Notify_KBResetAdnor";
        /// <summary>
        /// 基于知识库输入框拖拽任务
        /// </summary>
        public const string NOTIFY_KBDRAGTASK = "Notify_KBDragTask";
        /// <summary>
        /// 知识库页面上传操作
        /// </summary>
        public const string NOTIFY_KBGETINPUTFILES = "Notify_KBGetInputFiles";
        /// <summary>
        /// 视频主界面切换通知
        /// </summary>
        public const string NOTIFY_VIDEOMAINSWITH = "Notify_VideoMainSwith";

        /// <summary>
        /// 停止生成
        /// </summary>
        public const string NOTIFY_STOPGENERATE = "Notify_StopGenerate";

        /// <summary>
        /// 屏幕发生变化
        /// </summary>
        public const string NOTIFY_SCREENCHANGE = "Notify_ScreenChange";
        public const string NOTIFY_CHATPANELWIDTH = "Notify_ChatPanelWidth";
        /// <summary>
        /// 通知导出文件
        /// </summary>
        public const string NOTIFY_EXPORTFILE = "Notify_EXPORTFILE";

        /// <summary>
        /// 本地化文件列表面页面是否隐藏StatusBar
        /// </summary>
        public const string NOTIFY_LOCALHIDEFILESATUSBAR = "Notify_LocalHideFielStatusBar";

        /// <summary>
        /// NOTIFY_SWITCHHISTORYSID and NOTIFY_INITCHATSESSION are distinct keys, so a handler for
        /// one is not reached by the other.
        /// </summary>
        public const string NOTIFY_SWITCHHISTORYSID = "Notify_SwitchHistorySid";

        public const string NOTIFY_INITCHATSESSION = "Notify_InitChatSession";

        public const string NOTIFY_UPDATESHOWPETODEVICE = "Notify_UpdateShowPEToDevice";
        /// <summary>
        /// NOTIFY_NEEDUPDATE and NOTIFY_SHOWUPDATEWINDOW are separate keys, so an event raised
        /// under one is not seen by handlers keyed on the other.
        /// </summary>
        public const string NOTIFY_NEEDUPDATE = "Notify_NeedUpdate";
        public const string NOTIFY_SHOWUPDATEWINDOW = "Notify_ShowUpdateWindow";
        /// <summary>
        /// This plain message-box key is distinct from the next one, which names a separate event.
        /// </summary>
        public const string NOTIFY_SHOWMESSAGEBOX = "Notify_ShowMessageBox";
        /// <summary>
        /// The constant name contains AINOW, but its value contains DRAVOVEL. A lookup by literal
        /// must use "Notify_ShowDRAVOVELMessageBox", not a form built from the constant name.
        /// </summary>
        public const string NOTIFY_SHOWAINOWMESSAGEBOX = "Notify_ShowDRAVOVELMessageBox";
        public const string NOTIFY_STATICPROPERTYCHANGED = "Notify_StaticPropertyChanged";
        public const string NOTIFY_CLOSEWARMSTEPS = "Notify_CloseWarmSteps";
        /// <summary>
        /// 通知modelpage封印账户角标
        /// </summary>
        public const string NOTIFY_TOSEALACCOUNT = "Notify_ToSealAccount";
        /// <summary>
        /// 通知窗口获取输入焦点
        /// </summary>
        public const string NOTIFY_TOSEALACCOUNTGETFOCUS = "Notify_ToSealAccountGetFocus";
    }
}
