/*
 * Holds the command and event names used with the service as string constants, grouped by area:
 * app lifecycle, chat, knowledge base, power, update, cloud documents, account and settings. Their
 * values equal the literals passed to NotifyMethod, CallMethod and RegisterHandler in
 * MainServiceCommandControl and UpdateServiceCommandControl. Those classes write the literals out
 * rather than referencing these constants, so a renamed command has to be changed in both places.
 * The UPDATE_ entries are short phase strings such as "downloading", not command names.
 */
namespace DravoVel.Communication.Service
{
    public class ServiceCommandInterfaceName
    {
        public const string APP_STARTUP = "AppStart";
        public const string APP_EXIT = "AppExit";
        public const string APP_UIVISIBLE = "MainUIStart";
        public const string APP_UIHIDEN = "MainUIExit";
        public const string APP_LLMREADY = "IsModesReady";
        public const string APP_SERVICEREADY = "IsServiceReady";
        public const string APP_WRITECFG = "SetSoftConfig";
        public const string APP_READCFG = "GetSoftConfig";
        public const string APP_RESTART = "RestartMainUI";

        /// <summary>
        /// AIGC_CHAT is both a notification name, used by SendChatNormalAsync, and an event name,
        /// used by RegisteChatHandlerAsync.
        /// </summary>
        public const string AIGC_CHAT = "AIGCChat";

        public const string AIGC_CREATESESSION = "AIGCCreateSession";
        public const string AIGC_DELETESESSION = "AIGCDeleteSession";
        public const string AIGC_SWITCHSESSION = "AIGCSwitchSession";
        /// <summary>
        /// The value is "AIGCAddSessionInterval", which is what RefreshRoundChatSession sends, even
        /// though the constant's name says split.
        /// </summary>
        public const string AIGC_SPLITSESSION = "AIGCAddSessionInterval";
        public const string AIGC_GETALLSESSIONS = "AIGCGetAllSession";
        public const string AIGC_GETHISTORY = "AIGCGetHistoryBySession";

        public const string AIGC_STOPRESPONDING = "AIGCStopChat";

        public const string AIGC_CHATTURNS = "SetModelChatTurns";
        public const string AIGC_GETCHATTURNS = "GetModelChatTurns";
        public const string AIGC_OPENSENSITIVE = "SetSensitiveMode";
        public const string AIGC_GETSENSITIVE = "GetSensitiveMode";
        public const string AIGC_TYPING = "MessageTyping";
        public const string AIGC_DEVICECOMMAND = "DeviceControl";
        public const string AIGC_SETPERFORMANCE = "SetAppPerformance";
        public const string AIGC_GETPERFORMANCE = "GetAppPerformance";
        public const string AIGC_SETSYSPERFORMANCE = "SetSysPerformance";
        public const string AIGC_GETSYSPERFORMANCE = "GetSysPerformance";
        /// <summary>
        /// This is the value that GetCheckDGPUOnlyMode sends.
        /// </summary>
        public const string AIGC_CHECKIGPUONLYMODE = "CheckiGPUOnlyMode";

        public const string KB_ALLDOC = "GetAllDocFavInfo";
        public const string KB_DOCISEXIST = "IsDocFav";
        public const string KB_GETDOCINFO = "GetSrcFileFavInfo";
        public const string KB_CREATEFOLDER = "CreateFavFolder";
        public const string KB_DELETEFOLDER = "DeleteFavFolder";
        public const string KB_CREATEDOC = "AddFileToFav";
        public const string KB_DELETEDOC = "RemoveFromFav";
        public const string KB_VECTORRIZATIONSTATUS = "SetKBVectorizationStatus";
        /// <summary>
        /// These two are event names passed to RegisterHandler, not commands sent with NotifyMethod
        /// or CallMethod.
        /// </summary>
        public const string KB_FILEUPDATEHANDLE = "KBFilesChanged";
        public const string KB_FILELOADERR = "KBFilesLoadErr";
        public const string KB_SETVECTORINGTIME = "SetKBVectoringTime";
        public const string KB_GETVECTORINGTIME = "GetKBVectoringTime";
        public const string KB_SETROOTKBPATH = "SetRootKBPath";
        public const string KB_GETROOTKBPATH = "GetRootKBPath";

        public const string APM_SUSPEND = "SystemSuspend";
        public const string APM_RESUME = "SystemResume";

        /// <summary>
        /// Event name for update progress from the main service.
        /// </summary>
        public const string OTHER_UPDATE = "UpdateStatus";
        /// <summary>
        /// "OTAStatus" is the event UpdateServiceCommandControl registers, while OTHER_UPDATE is
        /// registered by MainServiceCommandControl.
        /// </summary>
        public const string OTHER_OTASTATUS = "OTAStatus";
        public const string OTHER_CANCELUPDATE = "CancelUpdate";
        public const string OTHER_AUTOUPDATE = "StartUpdate";
        public const string OTHER_MANUALUPDATE = "CheckUpdate";

        /// <summary>
        /// Compare these values exactly. For example, "install succeed" contains "succeed", so a
        /// Contains or EndsWith test against UPDATE_SUCCEED would also match UPDATE_INSTALLSUCCEED.
        /// </summary>
        public const string UPDATE_BEGIN = "begin";
        public const string UPDATE_CHECKING = "checking";
        public const string UPDATE_NEWVERSION = "new version";
        public const string UPDATE_DOWNLOADING = "downloading";
        public const string UPDATE_INSTALL = "install";
        public const string UPDATE_INSTALLSUCCEED = "install succeed";
        public const string UPDATE_SUCCEED = "succeed";
        public const string UPDATE_FAILED = "failed";
        public const string UPDATE_CANCEL = "cancelled";
        /// <summary>
        /// Has the same value, "CheckUpdate", as OTHER_MANUALUPDATE, so the string alone cannot
        /// tell them apart.
        /// </summary>
        public const string UPDATE_CHECKUPDATE = "CheckUpdate";
        public const string UPDATE_CHECKUPDATEFINISH = "CheckUpdate Finish";

        public const string CLOUD_DOCSUMMARY = "DocumentSummary";
        public const string CLOUD_DOCPOLISH = "DocumentPolish";
        public const string CLOUD_DOCTRANSLATION = "DocumentTranslation";
        public const string CLOUD_DOCCONTINUATION = "DocumentContinuation";

        public const string ACCOUNT_SETLID = "SetLID";
        public const string ACCOUNT_GETSTATUS = "GetUserStatus";
        public const string ACCOUNT_UNBLOCKUSER = "ApplyUnblockUser";
        public const string ACCOUNT_TOSEAL = "ToSealAccount";

        public const string SETTING_SUBMITFEEDBACK = "SubmitFeedback";

        /// <summary>
        /// The command IsUsingLVC uses for its registry query.
        /// </summary>
        public const string OTHER_REGISTER = "RegisterUtil";
    }
}
