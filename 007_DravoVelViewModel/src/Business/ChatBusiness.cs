/*
 * Connects the chat view models to the background chat service and to the Outlook and PowerPoint
 * add-ins. Add-in messages arrive over named pipes and are refused while a chat is running.
 * Otherwise they become knowledge-base calls or ChatReq objects published through EventAggregator,
 * and an AddinResp goes back by connection id. SendChatLocalRequestAsync and
 * SendChatCloudRequestAsync record the Lid of each request. OnChatNormalHandler, registered in the
 * static constructor, drops callbacks whose Lid matches neither, resends once as FollowToGeneral
 * for unsupported intentions, and converts the rest by intention into ChatBaseModel subclasses
 * raised through CloudChatNormalReceived or LocalChatNormalReceived. Cloud free text is instead
 * cut into fragments that a timer releases at random intervals, and all of this state is static
 * and shared.
 */
using DravoVel.Assist.FeatureConfig;
using DravoVel.Assist.ServiceAssistant;
using DravoVel.Communication.Add_in;
using DravoVel.Communication.LSM;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Extension;
using DravoVel.Framework.Notify;
using DravoVel.Framework.NamedPipe;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Req;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Device;
using DravoVel.ViewModel.Global;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Media.Imaging;
using Timer = System.Timers.Timer;

using DravoVel.Localization;
using DravoVel.Assist.CloudService;

namespace DravoVel.ViewModel.Business
{
    /// <summary>
    /// All members are static, so every caller shares one set of current requests, resend flags,
    /// collected files and fragment queue, and starting a new request replaces the state of the
    /// previous one.
    /// </summary>
    internal class ChatBusiness
    {
        /// <summary>
        /// Keys include the leading dot and are matched case-sensitively by the default comparer,
        /// so GetFileIconType maps ".docx" to DOC but ".DOCX" falls through to its PDF default. Old
        /// and new Office extensions map to the same icon.
        /// </summary>
        private static Dictionary<string, ChatSelectFileIconType> FileTypeDic = new Dictionary<string, ChatSelectFileIconType>
        {
            { ".pdf", ChatSelectFileIconType.PDF},
            { ".doc", ChatSelectFileIconType.DOC },
            { ".docx", ChatSelectFileIconType.DOC },
            { ".xls", ChatSelectFileIconType.XLS },
            { ".xlsx", ChatSelectFileIconType.XLS },
            { ".ppt", ChatSelectFileIconType.PPT },
            { ".pptx", ChatSelectFileIconType.PPT },
            { ".txt", ChatSelectFileIconType.TXT },
            { ".msg", ChatSelectFileIconType.MSG }
        }; // 定义文件类型字典
        #region  方案二优化参数
        /// <summary>
        /// Intentions the handler can show. A response whose Intention is outside this set is not
        /// displayed; instead IsResendChatRequestAsync sends the current request again as
        /// FollowToGeneral, once per request. A new case in the switch of OnChatNormalHandler also
        /// needs an entry here, or its answers are replaced by that resend.
        /// </summary>
        private static readonly HashSet<ChatIntention> _chatIntentions = new HashSet<ChatIntention>
        {
            ChatIntention.SimpleChat,
            ChatIntention.EmailSummary,
            ChatIntention.EmailReply,
            ChatIntention.FusionVideoWallpaper,
            ChatIntention.AiPolish,
            ChatIntention.AiTranslate,
            ChatIntention.FindPages,
            ChatIntention.C_AskToOperateOffice,
            ChatIntention.PPTSummaryToVideo,
            ChatIntention.ImproveFromAnother,
            ChatIntention.DocumentRefinement,
            ChatIntention.C_AskToCreateKnowldegeBase,
            ChatIntention.C_AskToCreateImageText,
            ChatIntention.C_AskToGenerateText,
            ChatIntention.C_AskToDiscussIdeas,
            ChatIntention.C_AskToGenerateImage,
            ChatIntention.LocalClose,
            ChatIntention.FindFiles,
            ChatIntention.FileSummary,
            ChatIntention.FollowToGeneral,
            ChatIntention.DualFusion,
            ChatIntention.ExitDualFusion,
            ChatIntention.TemporaryAvatar,
            ChatIntention.ExitTemporaryAvatar,
            ChatIntention.ConsultVantage,
            ChatIntention.LocalCommandCancel,
            ChatIntention.FailToFindAnswer,
            ChatIntention.C_AskToCloseCurrentApp,
            ChatIntention.C_AskToPEQuestion,
            ChatIntention.C_AskToCompleteSetupForDevice,
            ChatIntention.C_AskToOperateDevice,
            ChatIntention.C_ConsultDeviceHelp,
            ChatIntention.C_AskToExplainVideoContent
        };

        /// <summary>
        /// Intentions answered in a single callback. OnChatNormalHandler forces Done to true for
        /// them and gives the local request a new Lid, so any later callback carrying the old Lid
        /// fails IsValidLid and is dropped.
        /// </summary>
        private static readonly HashSet<ChatIntention> _respOnceChats = new HashSet<ChatIntention> {
            ChatIntention.DualFusion,
            ChatIntention.ExitDualFusion,
            ChatIntention.TemporaryAvatar,
            ChatIntention.ExitTemporaryAvatar,
            ChatIntention.C_AskToOperateDevice,
            ChatIntention.C_AskToPEQuestion,
            ChatIntention.C_AskToCompleteSetupForDevice
        };
        #endregion
        // 方舟语音生成接口判断
        private static readonly HashSet<string> _validVantageTypes = new HashSet<string>
        {
            // 高性能状态
            "power_power_modes_get",
            // 超频
            "power_rapid_charge_get",
            // 续航设置
            "battery_modes_get_null",
            "battery_modes_get_common",
            "battery_modes_get_rapid_charge",
            "battery_modes_get_threshold",
            "battery_modes_set_enable",
            // 充电设置
            "battery_modes_support",
            "battery_modes_support_common",
            "battery_modes_support_rapid_charge",
            "battery_modes_support_threshold",
            //色彩自定义
            "color_management_get_null",
            "color_management_support",
            //超级夜视仪
            "color_management_set_enable",
            // 电源模式
            "power_power_modes_support",
            "power_power_modes_support_intelligent",
            "power_power_modes_support_energy_saving",
            "power_power_modes_support_beast",
            "power_power_modes_support_geek",
            "power_power_modes_set_enable"
        };

        /// <summary>
        /// ConsultVantage types shown with the Doby card. The same set is checked again against
        /// _lastDeviceType, so later fragments with no VantageType keep that card type.
        /// </summary>
        private static readonly HashSet<string> _validVantageDobyTypes = new HashSet<string>
        {
            "sound_dolby_atmos_get",
            "sound_dolby_atmos_support",
            "sound_dolby_atmos_support_dynamic",
            "sound_dolby_atmos_support_movie",
            "sound_dolby_atmos_support_music",
            "sound_dolby_atmos_support_game",
            "sound_dolby_atmos_support_voice"
        };
        #region 事件和Handler
        /// <summary>
        /// Holds the callback registered with MainServiceCommandControl in the static constructor;
        /// the static field keeps the delegate reachable for the life of the process.
        /// </summary>
        private static Pipe_CallBack? _chatNormalHandler;

        /// <summary>
        /// 云端Chat对话完成后发送事件
        /// </summary>
        public static event Action<EntityResult<ChatBaseModel>> CloudChatNormalReceived;

        /// <summary>
        /// 本地Chat对话完成后发送事件
        /// </summary>
        public static event Action<EntityResult<ChatBaseModel>> LocalChatNormalReceived;
        #endregion

        #region  方案二速度定时器
        /// <summary>
        /// Drives the typewriter output. As a System.Timers.Timer it raises Elapsed, and so the
        /// events fired from OnChatSpeedTimer, on thread-pool threads. It is started only by the
        /// cloud free-text branch of OnChatNormalHandler and by SelfCognition, and stopped when an
        /// end fragment is dequeued, when a cloud request is sent successfully or when a local
        /// answer is stopped.
        /// </summary>
        private static Timer _chatSpeedTimer;
        /// <summary>
        /// Fragments waiting to be raised, filled by SplitFreeChatText and drained one per tick;
        /// the concurrent queue lets the handler enqueue while a timer thread dequeues.
        /// </summary>
        private static ConcurrentQueue<ChatBaseModel> _chatQueue;
        /// <summary>
        /// Current tick length in milliseconds, picked again on every tick from _minMS and _maxMS.
        /// </summary>
        private static int _chatSpeedMS;
        /// <summary>
        /// Length of the last text chunk, drawn again from 1 to 3 for each piece cut in
        /// SplitFreeChatText.
        /// </summary>
        private static int _chatSpeedCount;
        /// <summary>
        /// Bounds for the tick interval. They start from AppConfiguration but are overwritten with
        /// 60 and 80 whenever a cloud stream starts an idle timer, and with 50 and 70 by
        /// SelfCognition; OnChatSpeedTimer uses 60 to 80 when the pair is unusable.
        /// </summary>
        private static int _minMS = AppConfiguration.Instance.MinTickMS;
        private static int _maxMS = AppConfiguration.Instance.MaxTickMS;
        /// <summary>
        /// Serialises OnChatSpeedTimer, because System.Timers.Timer can raise Elapsed again on
        /// another thread before the previous handler has returned.
        /// </summary>
        private static readonly object _chatSpeedLock = new object();
        #endregion

        #region 云端对话
        /// <summary>
        /// 当前云端请求数据
        /// </summary>
        private static ChatReq _currentCloudChatReq = new ChatReq();

        /// <summary>
        /// 是否可以云端重发
        /// </summary>
        private static bool _canCloudResend = true;

        /// <summary>
        /// 历史文件数据
        /// </summary>
        private static List<AnswerRelevantFileResp> _fileResps = new();
        #endregion

        #region 本地对话参数
        /// <summary>
        /// Card type of the last ConsultVantage fragment that named one. It holds a VantageType
        /// string or one of the markers "system_get_os", "text", "Toggle" or "No result", and
        /// fragments with an empty VantageType are rendered by looking it up. It is not cleared
        /// between answers.
        /// </summary>
        private static string _lastDeviceType = string.Empty;
        /// <summary>
        /// 当前对话请求数据
        /// </summary>
        private static ChatReq _currentLocalChatReq = new ChatReq();

        /// <summary>
        /// 是否可以Normal重发
        /// </summary>
        private static bool _canLocalResend = true;
        #endregion
        /// <summary>
        /// 启动Outlook插件通信
        /// </summary>
        public static void StartAddInConnection()
        {
            Logs.Log("ChatBusiness StartAddInConnection");
            // Registers the Outlook pipe callback. The id passed in identifies the client
            // connection and is handed to every handler, so its AddinResp goes back to the same
            // client through SendDataToOutlook.
            OutlookAddinControl.StartNamedPipeServer((id, message, pipeName) =>
            {
                if (pipeName != NamedPipeService._OutLookToDravoVelName)  // 只处理 OutLook ，防止其他Pipe影响 逻辑
                    return;
                // Empty messages are ignored and get no reply.
                if (!string.IsNullOrEmpty(message))
                {
                    try
                    {
                        // Trailing NUL characters are trimmed before parsing. The payload is a
                        // JSON list; only the first item's OCommand picks the handler, but
                        // AskAIQuestion, SummaryMail, MeetingInvitationMethod and
                        // CheckKnowledgeIsExist read the EmailPath of every item.
                        var ress = JsonSerializeAssist.DeserializeByJsonNet<List<OutlookAddinResq>>(message.TrimEnd('\0'));
                        Logs.Log($"StartAddInConnection OutlookAddinControl StartNamedPipeServer data :{message}");
                        // A null or empty list is dropped with no reply; this check is what lets
                        // the handlers below read data[0] without an index error.
                        if (ress == null || ress.Count <= 0)
                        {
                            return;
                        }
                        // Unknown commands fall to default and get no reply. Several handlers are
                        // async void, so this switch returns once they reach their first await,
                        // and exceptions thrown inside them do not reach the catch below.
                        switch (ress[0].OCommand)
                        {
                            case OutlookCommand.AddToKB:
                                AddKnowledge(ress, id);
                                break;
                            case OutlookCommand.AIQuestion:
                                AskAIQuestion(ress, id);
                                break;
                            case OutlookCommand.EmailSummary:
                                SummaryMail(ress, id);
                                break;
                            case OutlookCommand.MeetingInvitation:
                                MeetingInvitationMethod(ress, id);
                                break;
                            case OutlookCommand.RemoveToKB:
                                RemoveKnowLedge(ress, id);
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parse or dispatch errors are only logged; the add-in receives no answer
                        // in that case.
                        Logs.Log($"OutlookAddinControl StartNamedPipeServer error:{ex.Message}");
                    }
                }


            });

            // Registers the PowerPoint pipe callback. Unlike the Outlook pipe, each message holds
            // a single PPTAddInResp object rather than a list.
            PPTAddinControl.StartNamedPipeServer((id, message, pipeName) =>
            {
                if (pipeName != NamedPipeService._PPTToDravoVelName)  // 只处理 PPTToAnNow ，防止其他Pipe影响 逻辑
                    return;

                try
                {
                    Logs.Log($"StartAddInConnection PPTAddinControl StartNamedPipeServer message :{message}");
                    // Empty messages, and messages that parse to null, end with no reply.
                    if (!string.IsNullOrEmpty(message))
                    {
                        PPTAddInResp pres = JsonSerializeAssist.DeserializeByJsonNet<PPTAddInResp>(message.TrimEnd('\0'));
                        if (pres == null)
                        {
                            return;
                        }
                        switch (pres.OCommand)
                        {
                            // FindPages, FindFiles and CopyWriting publish a ChatReq that differs
                            // only in Intention and IsUsingLVC, while PPTGoToDravoVel publishes
                            // the selected text alone.
                            case PPTCommand.OnFindPages:
                                FindPages(pres, id); break;
                            case PPTCommand.OnFindFiles:
                                FindFiles(pres, id); break;
                            case PPTCommand.OnGoToDravoVelAction:
                                PPTGoToDravoVel(pres, id); break;
                            case PPTCommand.OnCopyWriting:
                                CopyWriting(pres, id); break;
                            default: break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logs.Log($"PPTAddinControl StartNamedPipeServer error:{ex.Message}");
                }

            });
        }
        /// <summary>
        /// PPT 查找文件问答
        /// </summary>
        /// <param name="message"></param>
        /// <param name="id"></param>
        public static void FindFiles(PPTAddInResp? message, string id)
        {
            Logs.Log($"FindPages param message:{JsonSerializeAssist.SerializeByJsonNet(message)}, id :{id}");

            // New add-in questions are refused while a chat is active. Only the Wait and
            // Over states accept a new one, and the add-in receives Result=false with a
            // message.
            if (StateManager.ChatManager.Status != ChatMessageStatus.Wait
                && StateManager.ChatManager.Status != ChatMessageStatus.Over)    // 有一问题正在处理中
            {
                var sss = new AddinResp()
                {
                    Result = false,
                    Message = "AI Now 正在处理问题，请等待当前问题处理完成后再进行提问"
                };

                var ddd = JsonSerializeAssist.SerializeByJsonNet(sss);
                SendDataToPPT(id, ddd);
                return;
            }
            // A null message or empty selection ends the method without any reply to the add-in,
            // even though the busy check passed.
            if (message != null && !string.IsNullOrEmpty(message.SelectionText)) //发送数据 到AINow 处理问题
            {
                // Text shown to the user, joined with a full-width colon: OperateName "Find" and
                // selection "budget" give "Find：budget".
                var opertionName = $"{message.OperateName}：{message.SelectionText}";

                // Each request gets a fresh Guid as its Lid; FileList is null because only the
                // selected text is asked about.
                var chatReq = new ChatReq
                {
                    Msg = message.SelectionText,
                    Lid = Guid.NewGuid().ToString(),
                    FileList = null,
                    Intention = ChatIntention.FindFiles.ToString(),
                    IsUsingLVC = true
                };
                Logs.Log($"FindFiles reqModel:{JsonSerializeAssist.SerializeByJsonNet(chatReq)}");

                var tuple = new Tuple<ChatReq?, string?>(chatReq, opertionName);
                // Nothing is sent to the service here; the request and its display text go to
                // whoever handles Notify_OnSendRequestAddin.
                EventAggregator.Instance.Publish("Notify_OnSendRequestAddin", tuple);
                // Result=true is returned as soon as the request is published, before any answer
                // exists, so it only means the question was accepted.
                var ddd = JsonSerializeAssist.SerializeByJsonNet(new AddinResp() { Result = true });
                SendDataToPPT(id, ddd);
                // Brings the main window forward so the user sees the question being answered.
                Application.Current.MainWindow.Activate();
            }
        }
        /// <summary>
        /// PPT 查找片段问答
        /// </summary>
        /// <param name="message"></param>
        /// <param name="id"></param>
        public static void FindPages(PPTAddInResp? message, string id)
        {
            Logs.Log($"FindPages param message:{JsonSerializeAssist.SerializeByJsonNet(message)}, id :{id}");

            if (StateManager.ChatManager.Status != ChatMessageStatus.Wait
                && StateManager.ChatManager.Status != ChatMessageStatus.Over)    // 有一问题正在处理中
            {
                var sss = new AddinResp()
                {
                    Result = false,
                    Message = "AI Now 正在处理问题，请等待当前问题处理完成后再进行提问"
                };

                var ddd = JsonSerializeAssist.SerializeByJsonNet(sss);
                SendDataToPPT(id, ddd);
                return;
            }
            if (message != null && !string.IsNullOrEmpty(message.SelectionText)) //发送数据 到AINow 处理问题
            {

                var opertionName = $"{message.OperateName}：{message.SelectionText}";

                // Same flow as FindFiles with the FindPages intention, whose answers
                // OnChatNormalHandler turns into the PPT index model.
                var chatReq = new ChatReq
                {
                    Msg = message.SelectionText,
                    Lid = Guid.NewGuid().ToString(),
                    FileList = null,
                    Intention = ChatIntention.FindPages.ToString(),
                    IsUsingLVC = true
                };
                Logs.Log($"FindPages reqModel:{JsonSerializeAssist.SerializeByJsonNet(chatReq)}");

                var tuple = new Tuple<ChatReq?, string?>(chatReq, opertionName);
                EventAggregator.Instance.Publish("Notify_OnSendRequestAddin", tuple);
                var ddd = JsonSerializeAssist.SerializeByJsonNet(new AddinResp() { Result = true });
                SendDataToPPT(id, ddd);
                Application.Current.MainWindow.Activate();

            }
        }
        /// <summary>
        /// PPT 帮我写写文案
        /// </summary>
        /// <param name="message"></param>
        /// <param name="id"></param>
        public static void CopyWriting(PPTAddInResp? message, string id)
        {
            Logs.Log($"CopyWriting param message:{JsonSerializeAssist.SerializeByJsonNet(message)}, id :{id}");
            if (StateManager.ChatManager.Status != ChatMessageStatus.Wait
                && StateManager.ChatManager.Status != ChatMessageStatus.Over)    // 有一问题正在处理中
            {
                var sss = new AddinResp()
                {
                    Result = false,
                    Message = "AI Now 正在处理问题，请等待当前问题处理完成后再进行提问"
                };

                var ddd = JsonSerializeAssist.SerializeByJsonNet(sss);
                SendDataToPPT(id, ddd);
                return;
            }
            if (message != null && !string.IsNullOrEmpty(message.SelectionText)) //发送数据 到AINow 处理问题
            {


                var opertionName = $"{message.OperateName}：{message.SelectionText}";

                // The selected slide text is sent with the AiPolish intention and IsUsingLVC
                // false; the other two PPT requests set that flag to true.
                var chatReq = new ChatReq
                {
                    Msg = message.SelectionText,
                    Lid = Guid.NewGuid().ToString(),
                    FileList = null,
                    Intention = ChatIntention.AiPolish.ToString(),
                    IsUsingLVC = false
                };
                Logs.Log($"CopyWriting reqModel ：{JsonSerializeAssist.SerializeByJsonNet(chatReq)}");

                var tuple = new Tuple<ChatReq?, string?>(chatReq, opertionName);
                EventAggregator.Instance.Publish("Notify_OnSendRequestAddin", tuple);
                var ddd = JsonSerializeAssist.SerializeByJsonNet(new AddinResp() { Result = true });
                SendDataToPPT(id, ddd);
                Application.Current.MainWindow.Activate();

            }
        }
        /// <summary>
        /// PPT 打开 DravoVel
        /// </summary>
        /// <param name="message"></param>
        /// <param name="id"></param>
        public static void PPTGoToDravoVel(PPTAddInResp? message, string id)
        {
            Logs.Log($"PPTGoToDravoVel param message:{JsonSerializeAssist.SerializeByJsonNet(message)}, id :{id}");
            if (StateManager.ChatManager.Status != ChatMessageStatus.Wait
                && StateManager.ChatManager.Status != ChatMessageStatus.Over)    // 有一问题正在处理中
            {
                var sss = new AddinResp()
                {
                    Result = false,
                    Message = "AI Now 正在处理问题，请等待当前问题处理完成后再进行提问"
                };

                var ddd = JsonSerializeAssist.SerializeByJsonNet(sss);
                SendDataToPPT(id, ddd);
                return;
            }
            if (message != null && !string.IsNullOrEmpty(message.SelectionText)) //发送数据 到AINow  Home 页面，不处理问题 DravoVel 处理输入文本成链接
            {
                // No ChatReq is built; only the raw selection is published on
                // Notify_PPTAskToDravoVel, so this class produces no answer for it.
                EventAggregator.Instance.Publish("Notify_PPTAskToDravoVel", message.SelectionText);
                var ddd = JsonSerializeAssist.SerializeByJsonNet(new AddinResp() { Result = true });
                SendDataToPPT(id, ddd);
                Application.Current.MainWindow.Activate();

            }
        }
        /// <summary>
        /// Makes sure the email is in the knowledge base and, on success, switches the side panel
        /// to the knowledge base. Being async void, it returns to the pipe callback at its first
        /// await, and the reply is sent when the check completes.
        /// </summary>
        public static async void AddKnowledge(List<OutlookAddinResq> data, string id)
        {
            // Only data[0] goes into filepath, so the length check passes for any non-empty list;
            // CheckKnowledgeIsExist still receives every EmailPath.
            var filepath = new string[] { data[0].EmailPath };
            Logs.Log($"AddKnowledge data : {JsonSerializeAssist.SerializeByJsonNet(data)}");
            if (filepath != null && filepath.Length > 0)
            {
                bool res = await CheckKnowledgeIsExist(data.Select(c => c.EmailPath).ToArray());
                Logs.Log($"AddKnowledge result :{res}");
                AddinResp ddd = new AddinResp();
                ddd.Result = res;
                // Result mirrors the check: true only when every path was already present or was
                // added.
                if (res)
                {

                    EventAggregator.Instance.Publish<object>("Notify_SideChanged", SideExtendMode.KnowledgeBase);
                }
                else
                {
                    ddd.Message = "Add Knowledge fail！";
                }
                var respJson = JsonSerializeAssist.SerializeByJsonNet(ddd);
                SendDataToOutlook(id, respJson);
                Application.Current.MainWindow.Activate();

            }
        }
        public static void RemoveKnowLedge(List<OutlookAddinResq> data, string id)
        {
            var filepath = data.Select(c => c.EmailPath).ToArray();
            Logs.Log($"RemoveKnowLedge data : {JsonSerializeAssist.SerializeByJsonNet(data)}");
            if (filepath != null && filepath.Length > 0)
            {
                // No busy check is made before removing. Success means DeleteDocument returned any
                // non-null value; the content of that value is not inspected.
                bool? res = KnowledgeBaseBusiness.DeleteDocument(filepath) != null;
                Logs.Log($"RemoveKnowLedge result :{res}");
                AddinResp ddd = new AddinResp();
                ddd.Result = (bool)res;
                if (!(bool)res)
                {
                    ddd.Message = "Remove Knowledge fail！";
                }
                var respJson = JsonSerializeAssist.SerializeByJsonNet(ddd);
                SendDataToOutlook(id, respJson);
                Application.Current.MainWindow.Activate();

            }
        }
        /// <summary>
        /// Publishes each email as a FileModel for the UI to attach to a question; it does not send
        /// a chat request itself. The Wait/Over check keeps it from running while another answer is
        /// in progress.
        /// </summary>
        public static async void AskAIQuestion(List<OutlookAddinResq> data, string id)
        {
            try
            {
                if (StateManager.ChatManager.Status != ChatMessageStatus.Wait
                && StateManager.ChatManager.Status != ChatMessageStatus.Over)    // 有一问题正在处理中
                {
                    var sss = new AddinResp()
                    {
                        Result = false,
                        Message = StringResources.Current_Task_In_Progress
                    };
                    SendDataToOutlook(id, JsonSerializeAssist.SerializeByJsonNet(sss));
                    return;
                }
                // Adds any email missing from the knowledge base before its info is read back
                // through GetDocInfo.
                bool res = await CheckKnowledgeIsExist(data.Select(c => c.EmailPath).ToArray());
                Logs.Log($"AskAIQuestion res :{res}");
                if (res)
                {

                    foreach (OutlookAddinResq item in data)
                    {
                        var path = item.EmailPath;
                        // Only the first document record returned for a path is used.
                        var docInfo = GetDocInfo(path).FirstOrDefault();
                        Logs.Log($"AskAIQuestion GetDocInfo :{docInfo}");
                        // A path with no record ends the whole method: later items are not
                        // published and no AddinResp is sent, while items already published stay
                        // published.
                        if (docInfo == null)
                        {
                            return;
                        }
                        // FileName comes from the stored document name here, whereas SummaryMail
                        // and MeetingInvitationMethod use the email path itself.
                        FileModel fileModel = new FileModel()
                        {
                            FileName = docInfo?.DocumentName,
                            Path = docInfo?.DocumentPath,
                            LinkPath = docInfo?.DocumentLinkPath
                        };
                        // The icon follows the email path's extension through GetFileIconType, so
                        // ".msg" maps to MSG and an unknown extension to PDF.
                        string extension = System.IO.Path.GetExtension(item.EmailPath);
                        fileModel.FileType = GetFileIconType(extension);
                        Logs.Log(JsonSerializeAssist.SerializeByJsonNet(fileModel) ?? "");
                        EventAggregator.Instance.Publish("Notify_OutLookAskAIQuestion", fileModel);
                    }
                }
                AddinResp ddd = new AddinResp();
                ddd.Result = res;
                if (!res)
                {
                    ddd.Message = "Add Knowledge fail！";
                }
                var respJson = JsonSerializeAssist.SerializeByJsonNet(ddd);
                SendDataToOutlook(id, respJson);
                Application.Current.MainWindow.Activate();

            }
            catch (Exception ex)
            {

                // Errors are only logged; the add-in gets no reply.
                Logs.Log("AskAIQuestion error :" + ex.Message);
                return;
            }

        }

        /// <summary>
        /// Builds one EmailSummary request covering all selected emails and publishes it for the UI
        /// to send, after making sure every email is in the knowledge base.
        /// </summary>
        public static async void SummaryMail(List<OutlookAddinResq> data, string id)
        {
            try
            {
                if (StateManager.ChatManager.Status != ChatMessageStatus.Wait
                && StateManager.ChatManager.Status != ChatMessageStatus.Over)    // 有一问题正在处理中
                {
                    var sss = new AddinResp()
                    {
                        Result = false,
                        Message = StringResources.Current_Task_In_Progress
                    };
                    SendDataToOutlook(id, JsonSerializeAssist.SerializeByJsonNet(sss));
                    return;
                }
                bool res = await CheckKnowledgeIsExist(data.Select(c => c.EmailPath).ToArray());
                Logs.Log($"SummaryMail CheckKnowledgeIsExist result :{res}");

                if (res)
                {
                    List<FileModel> files = new List<FileModel>();
                    foreach (var item in data)
                    {
                        var path = item.EmailPath;
                        var docInfo = GetDocInfo(path).FirstOrDefault();
                        Logs.Log($"SummaryMail GetDocInfo :" + JsonSerializeAssist.SerializeByJsonNet(docInfo));
                        if (docInfo == null)
                        {
                            Logs.Log($"docInfo is null SummaryMail fild!!!");
                            return;
                        }
                        FileModel fileModel = new FileModel()
                        {
                            FileName = item.EmailPath,
                            Path = docInfo?.DocumentPath,
                            LinkPath = docInfo?.DocumentLinkPath
                        };
                        string extension = System.IO.Path.GetExtension(item.EmailPath);
                        fileModel.FileType = GetFileIconType(extension);
                        files.Add(fileModel);
                    }

                    // The question text is the first item's OperateName; OperateName on later
                    // items is not read.
                    var Msg = data[0].OperateName;
                    // FileList carries the knowledge-base link paths rather than the email paths;
                    // an email whose record has no link path adds a null entry.
                    var FileList = files.Select(c => c.LinkPath).ToArray();
                    ChatReq req = new ChatReq
                    {
                        Msg = Msg,
                        Lid = Guid.NewGuid().ToString(),
                        FileList= FileList,
                        Intention = ChatIntention.EmailSummary.ToString(),
                        IsUsingLVC = false
                    };
                    Logs.Log($"SummaryMail OnSendRequestAddin param :{JsonSerializeAssist.SerializeByJsonNet(req)}");
                    var tuple = new Tuple<ChatReq?, string?>(req, Msg);
                    // Published before the reply is written, so Result=true again means only that
                    // the request was accepted.
                    EventAggregator.Instance.Publish("Notify_OnSendRequestAddin", tuple);
                }
                AddinResp ddd = new AddinResp();
                ddd.Result = res;
                if (!res)
                {
                    ddd.Message = "Add Knowledge fail！";
                }
                var respJson = JsonSerializeAssist.SerializeByJsonNet(ddd);
                SendDataToOutlook(id, respJson);
                Application.Current.MainWindow.Activate();

            }
            catch (Exception ex)
            {

                Logs.Log("SummaryMail error :" + ex.Message);
                return;
            }

        }

        /// <summary>
        /// Same steps as SummaryMail, but the request carries the EmailReply intention, whose
        /// answers OnChatNormalHandler converts with the meeting invitation model.
        /// </summary>
        public static async void MeetingInvitationMethod(List<OutlookAddinResq> data, string id)
        {
            try
            {
                if (StateManager.ChatManager.Status != ChatMessageStatus.Wait
                && StateManager.ChatManager.Status != ChatMessageStatus.Over)    // 有一问题正在处理中
                {
                    var sss = new AddinResp()
                    {
                        Result = false,
                        Message = StringResources.Current_Task_In_Progress
                    };
                    SendDataToOutlook(id, JsonSerializeAssist.SerializeByJsonNet(sss));
                    return;
                }
                bool res = await CheckKnowledgeIsExist(data.Select(c => c.EmailPath).ToArray());
                Logs.Log($"MeetingInvitationMethod CheckKnowledgeIsExist result :{res}");

                if (res)
                {
                    List<FileModel> files = new List<FileModel>();
                    foreach (var item in data)
                    {
                        var path = item.EmailPath;
                        var docInfo = GetDocInfo(path).FirstOrDefault();
                        Logs.Log($"MeetingInvitationMethod GetDocInfo :" + JsonSerializeAssist.SerializeByJsonNet(docInfo));
                        if (docInfo == null)
                        {
                            Logs.Log($"GetDocInfo is null MeetingInvitationMethod Fild!!");
                            return;
                        }
                        FileModel fileModel = new FileModel()
                        {
                            FileName = item.EmailPath,
                            Path = docInfo?.DocumentPath,
                            LinkPath = docInfo?.DocumentLinkPath
                        };
                        string extension = System.IO.Path.GetExtension(item.EmailPath);
                        fileModel.FileType = GetFileIconType(extension);
                        files.Add(fileModel);
                    }

                    var Msg = data[0].OperateName;
                    ChatReq req = new ChatReq
                    {
                        Msg = Msg,
                        Lid = Guid.NewGuid().ToString(),
                        FileList= files.Select(c => c.LinkPath).ToArray(),
                        Intention = ChatIntention.EmailReply.ToString(),
                        IsUsingLVC = false
                    };
                    Logs.Log($"MeetingInvitationMethod OnSendRequestAddin param :{JsonSerializeAssist.SerializeByJsonNet(req)}");
                    var tuple = new Tuple<ChatReq?, string?>(req, Msg);
                    EventAggregator.Instance.Publish("Notify_OnSendRequestAddin", tuple);
                }
                AddinResp ddd = new AddinResp();
                ddd.Result = res;
                if (!res)
                {
                    ddd.Message = "Add Knowledge fail！";
                }
                var respJson = JsonSerializeAssist.SerializeByJsonNet(ddd);
                SendDataToOutlook(id, respJson);
                Application.Current.MainWindow.Activate();

            }
            catch (Exception ex)
            {

                Logs.Log("MeetingInvitationMethod error :" + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Checks each path in turn and adds any that is missing, returning false at the first
        /// empty service reply or failed add. Paths added before a failure stay in the knowledge
        /// base, and an empty array returns true without calling the service.
        /// </summary>
        public static async Task<bool> CheckKnowledgeIsExist(string[] filePath)
        {
            foreach (string item in filePath)
            {
                AllDocReq existModel = new AllDocReq();
                existModel.FileList = new string[] { item };
                string existReq = JsonSerializeAssist.SerializeByJsonNet(existModel);
                Logs.Log($"ChatAddinBusiness CheckKnowledgeIsExist req :" + existReq);
                // Each path is checked with its own request, so n paths cost n existence calls
                // plus one add call for each missing path.
                string? existResp = await MainServiceCommandControl.IsDocsExistAsync(existReq);
                if (string.IsNullOrWhiteSpace(existResp))
                {
                    Logs.Log($"ChatAddinBusiness CheckKnowledgeIsExist IsDocsExist error");
                    return false;
                }
                //Resp
                var r001Res = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<IsExistDocResp>>>(existResp.TrimEnd('\0'))?.Data;
                Logs.Log($"ChatAddinBusiness CheckKnowledgeIsExist resp :" + existResp.Trim('\0'));
                // A path counts as present only when Data is non-empty and its first entry has
                // Result true; a null or empty list, or a false result, sends the path to
                // AddDocument.
                if (r001Res != null && r001Res.Count > 0 && r001Res.FirstOrDefault()!.Result)
                {
                    Logs.Log($"AskAIQuestion IsDocsExist res = :{r001Res}");

                }
                else
                {
                    // AddDocument receives this single path and an empty second argument; a null
                    // or empty result list counts as failure and stops the loop.
                    var addDocRes = KnowledgeBaseBusiness.AddDocument(new string[] { item }, "");
                    if (addDocRes == null || addDocRes.Count == 0)
                    {
                        Logs.Log($"AddDocument result is null");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Worked example: ".xlsx" returns XLS, while ".csv", ".XLSX" or an empty string return the
        /// PDF default.
        /// </summary>
        public static ChatSelectFileIconType GetFileIconType(string extension)
        {

            if (!FileTypeDic.TryGetValue(extension, out var value))
                return ChatSelectFileIconType.PDF;

            return value;
        }

        /// <summary>
        /// A null id means there is no client to answer, so the message is logged and dropped.
        /// </summary>
        public static void SendDataToOutlook(string? id, string message)
        {
            if (id == null)
            {
                Logs.Log("ChatBusiness SendDataToOutlook Parameters error");
                return;
            }
            OutlookAddinControl.SendMessageToOutlook(id, message);
        }
        /// <summary>
        /// Mirrors SendDataToOutlook for the PowerPoint pipe: a null id is logged and the message
        /// dropped.
        /// </summary>
        public static void SendDataToPPT(string? id, string message)
        {
            if (id == null)
            {
                Logs.Log("ChatBusiness SendDataToOutlook Parameters error");
                return;
            }
            PPTAddinControl.SendMessageToPPT(id, message);
        }
        /// <summary>
        /// Chat回答速度类构造
        /// </summary>
        static ChatBusiness()
        {
            Logs.Log("ChatBusiness Constructor");
            // Registration of the chat callback starts the first time any static member of this
            // class is used, so no chat answers are handled before then.
            _chatNormalHandler = new Pipe_CallBack(OnChatNormalHandler);
            MainServiceCommandControl.RegisteChatHandlerAsync(_chatNormalHandler);
            #region 方案二语速相关处理
            _chatSpeedTimer = new Timer();
            _chatQueue = new ConcurrentQueue<ChatBaseModel>();
            // The timer is configured but not started here; the 1 ms interval only lasts until the
            // first tick replaces it.
            _chatSpeedMS = 1;
            _chatSpeedCount = 2;
            _chatSpeedTimer.Interval = _chatSpeedMS;
            _chatSpeedTimer.Elapsed += OnChatSpeedTimer;
            #endregion
        }

        #region 语音配置
        /// <summary>
        /// 设置上下文LID
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> SendSetLIDRequestAsync(bool isLogin)
        {
            Logs.Log("ChatBusiness SendSetLIDRequestAsync Start");

            // When isLogin is false an empty BaseReq is sent, with no account fields.
            BaseReq req = new BaseReq();
            if (isLogin)
            {
                // A logged-in request carries the account LID and both tokens from AccountManager.
                req = new BaseReq
                {
                    Lid = Assist.EvritraId.AccountManager.LID,
                    Token = Assist.EvritraId.AccountManager.Token,
                    AccessToken = Assist.EvritraId.AccountManager.AccessToken,
                    Realm = "account.realm.example"
                };
            }
            var reqStr = JsonSerializeAssist.SerializeByJsonNet(req);
            // Only the flag is logged; the serialised request with its tokens is not written to
            // the log.
            Logs.Log($"ChatBusiness SendSetLIDRequestAsync Result:req isLogin={isLogin}");
            var res = await MainServiceCommandControl.AccountSetLIDAsync(reqStr!);
            Logs.Log($"ChatBusiness SendSetLIDRequestAsync Result: {res}");
            // The service result is returned directly, with no retry.
            return res;
        }
        #endregion

        #region 共有方法
        /// <summary>
        /// Entry point for every streamed chat callback, local or cloud. Steps run in a fixed
        /// order: read, drop uuid messages, parse, check the Lid, maybe resend, mark errors,
        /// collect relevant files, skip running fragments, then convert by intention and raise an
        /// event. Being async void, a call that reaches an await returns to its caller, so another
        /// callback may start before it finishes.
        /// </summary>
        private static async void OnChatNormalHandler(nint ptrBytes)
        {
            Logs.Log("ChatBusiness OnChatNormalHandler");
            var model = new EntityResult<ChatBaseModel>();
            // The pointer is read as a NUL-terminated UTF-8 string; a zero pointer gives null.
            var message = Marshal.PtrToStringUTF8(ptrBytes);
            Logs.Log($"ChatBusiness OnChatNormalHandler Response message: {message}");
            if (message == null)
            {
                Logs.Log("ChatBusiness OnChatNormalHandler Message is null");
                // With no Result set, InvokeChatNormalBase routes this error to
                // LocalChatNormalReceived, even for a cloud request.
                model.HasError = true;
                model.ErrorCode = EntityResultErrorCode.ResponseNullMessage;
                InvokeChatNormalBase(model);
                return;
            }
            // A plain substring test over the raw JSON: any message containing "uuid" anywhere is
            // dropped before parsing.
            if (message.Contains("uuid"))//返回硬件上下文UUID，暂不处理
            {
                return;
            }
            var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ChatResp>>(message);
            if (resp == null)
            {
                Logs.Log("ChatBusiness OnChatNormalHandler Json serialize failed");
                model.HasError = true;
                model.ErrorCode = EntityResultErrorCode.JsonSerialize;
                InvokeChatNormalBase(model);
                return;
            }
            // Callbacks for a request that was replaced or stopped carry an old Lid and are
            // dropped here without any event.
            if (!IsValidLid(resp))
            {
                Logs.Log("ChatBusiness OnChatNormalHandler Invalid Lid");
                return;
            }
            // When a resend is issued, this fragment is discarded and the answers to the resent
            // request take its place.
            if (await IsResendChatRequestAsync(resp))
            {
                Logs.Log("ChatBusiness OnChatNormalHandler ResendChatRequest");
                return;
            }

            //处理回调异常
            if (!string.IsNullOrWhiteSpace(resp.Data?.ErrorMessage))
            {
                // An error message turns the reply into the null-answer model through the
                // FailToFindAnswer case.
                resp.Intention = ChatIntention.FailToFindAnswer;
            }
            // Any non-null Safety value does the same, whatever its content.
            if (resp?.Data?.Safety != null)
            {
                resp.Intention = ChatIntention.FailToFindAnswer;
            }

            // Relevant-file fragments carry a JSON string inside AnswerRelevantFileJson. Each
            // parsed file is appended to _fileResps, and a fragment that is not Done stops here;
            // the collected list is attached to the final model when the answer ends.
            if (resp.Data?.AnswerRelevantFileJson is not null)
            {
                Logs.Log("ChatBusiness OnChatNormalHandler AnswerRelevantFileJson Parser");
                // Undefined is the ValueKind of a default JsonElement, which means the field was
                // absent.
                if (resp.Data.AnswerRelevantFileJson.ValueKind != JsonValueKind.Undefined)
                {
                    string? fileJsonString = resp.Data.AnswerRelevantFileJson.GetString();
                    if (!string.IsNullOrWhiteSpace(fileJsonString))
                    {
                        AnswerRelevantFileResp? fileResp = JsonSerializeAssist.DeserializeByJsonNet<AnswerRelevantFileResp>(fileJsonString);
                        if (fileResp != null)
                            _fileResps.Add(fileResp);
                        // fileResp结束符，Done=false
                        if (!resp.Done) return;
                    }
                }
            }
            // Fragments whose Status is "running" carry nothing to show and are skipped.
            if (resp.Data?.Status == "running") return;
            // The local Lid is replaced even when the answer came from the cloud request, since
            // only _currentLocalChatReq is changed.
            if (_respOnceChats.Contains(resp.Intention))
            {
                _currentLocalChatReq.Lid = Guid.NewGuid().ToString();
                resp.Done = true;
            }

            // Starts as an empty base model, so a case that assigns nothing still reaches the tail
            // below with a non-null result.
            ChatBaseModel result = new ChatBaseModel();
            switch (resp?.Intention)
            {
                case ChatIntention.FailToFindAnswer:
                case ChatIntention.LocalCommandCancel:
                    // Cancelled commands and failed answers share the same null-answer model.
                    result = resp.ChatDataToChatAnswerNullModel();
                    break;

                // Plain text answers. Local replies, or any reply when DisableCloudChatSpeed is
                // set, go straight through the common tail below; cloud replies are cut into
                // fragments for the typewriter timer instead.
                case ChatIntention.SimpleChat:
                case ChatIntention.FollowToGeneral:
                case ChatIntention.C_ConsultDeviceHelp:
                    result = resp.ChatDataToChatAnswerNormalModel()!;
                    // A null conversion breaks to the null check below, which reports an error
                    // only on the final fragment.
                    if (result == null) break;
                    result.IsUseCloud = resp.IsUseCloud;

                    // 禁用动画打字机
                    if (AppConfiguration.Instance.DisableCloudChatSpeed)
                    {
                        break;
                    }

                    // If IsUseCloud is false, splits are not run: local messages don't need to go through the typewriter split.
                    if (!result.IsUseCloud)
                    {
                        break;
                    }

                    // Fragments are only queued here and OnChatSpeedTimer raises them later, so
                    // the common tail, including file attachment, is skipped;
                    // DispatchFilesWhenChatEnd does that work on the last fragment.
                    SplitFreeChatText(result);
                    // The interval range is reset only when the timer is idle, so a stream already
                    // playing keeps its range, including the 50 to 70 ms set by SelfCognition.
                    if (!_chatSpeedTimer.Enabled)
                    {
                        _minMS = 60;
                        _maxMS = 80;
                        _chatSpeedTimer.Start();
                    }
                    return;

                case ChatIntention.FindFiles:
                    result = resp.ChatDataToChatAnswerRelavantsModel();
                    break;

                // Generated images are stamped before display. ThumbImages is replaced with a new
                // collection holding only entries that have RawData, so entries without it are
                // left out of the answer.
                case ChatIntention.C_AskToGenerateImage:
                    result = resp.ChatDataToChatAnswerImageModel()!;
                    var imageModel = (ChatAnswerImageModel)result;
                    // If MappingID does not parse as a long, the images are returned unchanged,
                    // without ImageDataBytes or Thumb being set.
                    if (!long.TryParse(CommonInfoProd.MappingID, out var mappingId))
                    {
                        Logs.Log("ChatBusiness OnChatNormalHandler MappingIDNotAvailable");
                        break;
                    }
                    var visibleOptions = new AliVisibleWatermarkOptions(mappingId) { };

                    if (imageModel.ThumbImages?.Count > 0)
                    {
                        ObservableCollection<ImageInfo> addThumbImages = [];
                        for (int i = 0; i < imageModel.ThumbImages.Count; i++)
                        {
                            ImageInfo _sourceThumbImage = imageModel.ThumbImages[i];
                            if (_sourceThumbImage.RawData != null)
                            {
                                ImagesInfo imagesInfo = _sourceThumbImage.RawData;

                                _sourceThumbImage.TaskId = imagesInfo.TaskId;
                                _sourceThumbImage.ImageData = imagesInfo.ImageBase64;
                                // ImageData keeps the original base64 text and ImageDataBytes its
                                // decoded bytes, both taken before any watermark is applied.
                                _sourceThumbImage.ImageDataBytes = imagesInfo.ImageBase64.Base64ToByteArray();

                                AliImageMetaDataParameter aliImageMetaDataParameter = new()
                                {
                                    ContentId = _sourceThumbImage.TaskId
                                };
                                // Each stage reads the previous one as a byte array and yields a
                                // new stream: a text label in the corner, a visible watermark,
                                // then metadata with the task id as ContentId. The using
                                // declarations dispose these streams at the end of each loop pass.
                                using var imageStreamSource = new MemoryStream(_sourceThumbImage.ImageDataBytes!); //目标图片的二进制流数据
                                using var textWatermark = WatermarkImageProcess.AddTextWatermark(imageStreamSource, "AI 作图"); //增加右下角AI标识
                                using var visibleWatermark = (MemoryStream)WatermarkImageProcess.ImageBatchProcess(textWatermark.ToArray(), visibleOptions, 1, 100); //添加可见水印
                                using var newImageStream = ImageMetadataProcess.Process(visibleWatermark.ToArray(), aliImageMetaDataParameter); //嵌入元数据
                                //-----------base64 image
                                BitmapImage bitmapImage = new BitmapImage();
                                bitmapImage.BeginInit();
                                // OnLoad makes the bitmap read the whole stream during EndInit, so
                                // the stream can be disposed at the end of this pass.
                                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                bitmapImage.StreamSource = newImageStream;
                                bitmapImage.EndInit();
                                // Freezing lets the bitmap be used from threads other than the one
                                // that created it.
                                bitmapImage.Freeze();

                                _sourceThumbImage.Thumb = bitmapImage;
                                // ImageDataWatermarked holds the final stamped image as base64.
                                _sourceThumbImage.ImageDataWatermarked = newImageStream.StreamToBase64String();
                                addThumbImages.Add(_sourceThumbImage);
                            }
                        }
                        imageModel.ThumbImages = addThumbImages;
                    }
                    break;

                case ChatIntention.EmailSummary:
                    result = resp.ChatDataToChatAnswerEmailSummaryModel();
                    break;

                case ChatIntention.TemporaryAvatar:
                    result = resp.ChatDataToTemporaryAvatarModel();
                    break;

                case ChatIntention.ExitTemporaryAvatar:
                    result = resp.ChatDataToChatAnswerExitTemporaryAvatar();
                    break;

                case ChatIntention.EmailReply:
                    result = resp.ChatDataToChatAnswerMeetingInvitationModel();
                    break;

                case ChatIntention.ConsultVantage:
                    // The raw message is parsed a second time as a device response, because
                    // VantageType and Content are read from DeviceResp.
                    var deviceResp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<DeviceResp>>(message);
                    if (deviceResp == null)
                    {
                        Logs.Log("ChatBusiness OnChatNormalHandler Json serialize failed");
                        model.HasError = true;
                        model.ErrorCode = EntityResultErrorCode.JsonSerialize;
                        InvokeChatNormalBase(model);
                        return;
                    }
                    // With no Data the result stays the empty base model set above.
                    if (deviceResp.Data == null) break;

                    // A known VantageType picks the card and is remembered in _lastDeviceType for
                    // the fragments that follow.
                    if (_validVantageTypes.Contains(deviceResp.Data.VantageType))
                    {
                        result = deviceResp.ChatDataToChatChatAnswerDeviceListPerformanceModel();
                        _lastDeviceType = deviceResp.Data.VantageType;
                    }
                    else if (deviceResp.Data.VantageType == "power_battery_charge_capacity_get")
                    {
                        result = deviceResp.ChatDataToChatAnswerDeviceBatteryModel();
                        _lastDeviceType = deviceResp.Data.VantageType;
                    }
                    else if (_validVantageDobyTypes.Contains(deviceResp.Data.VantageType))
                    {
                        result = deviceResp.ChatDataToChatAnswerDeviceDolbyModel();
                        _lastDeviceType = deviceResp.Data.VantageType;
                    }
                    else if (deviceResp.Data.VantageType == "power_always_on_usb_get" || deviceResp.Data.VantageType == "power_always_on_usb_support")
                    {
                        result = deviceResp.ChatDataToChatAnswerDeviceUSBModel();
                        _lastDeviceType = deviceResp.Data.VantageType;
                    }
                    else if (deviceResp.Data.VantageType == "sound_microphone_settings_get_null"
                        || deviceResp.Data.VantageType == "sound_microphone_settings_set_enable"
                        || deviceResp.Data.VantageType == "sound_microphone_settings_set_disable")
                    {
                        result = deviceResp.ChatDataToChatAnswerDeviceMicrophoneModel();
                        _lastDeviceType = deviceResp.Data.VantageType;
                    }
                    else if (deviceResp.Data.VantageType == "get_pe_support_state_internal")
                    {
                        result = deviceResp.ChatDataToDeviceToPEModel();
                        _lastDeviceType = deviceResp.Data.VantageType;
                    }
                    else if (deviceResp.Data.VantageType == "get_device_info_internal")
                    {
                        result = deviceResp.ChatDataToDeviceToAskCardModel();
                        _lastDeviceType = deviceResp.Data.VantageType;
                    }
                    else if (deviceResp.Data?.Content != null)
                    {
                        // With no known VantageType, Content decides: a hardware list gives the
                        // hardware card, no button gives plain setup text, a Toggle button gives
                        // the switch card and any other button the generic device card.
                        if (deviceResp.Data?.Content?.HardwareList != null)
                        {
                            result = deviceResp.ChatDataToChatAnswerHardwareInfoModel();
                            _lastDeviceType = "system_get_os";
                        }
                        else if (deviceResp.Data?.Content.Button == null)
                        {
                            result = deviceResp.ChatDataToChatAnswerCompleteSetupDeviceModel();
                            _lastDeviceType = "text";
                        }
                        else if (deviceResp.Data?.Content.Button?.Type == "Toggle")
                        {
                            result = deviceResp.ChatDataToChatAnswerDeviceSwitchModel();
                            _lastDeviceType = "Toggle";
                        }
                        else
                        {
                            result = deviceResp.ChatDataToChatAnswerDeviceModel();
                            _lastDeviceType = deviceResp.Data.VantageType;
                        }
                    }

                    // Only fragments with an empty VantageType go past this point; for them the
                    // card is rebuilt from _lastDeviceType, replacing any result set above. For
                    // example, after a "battery_modes_support" fragment, a following fragment with
                    // no VantageType becomes an empty performance-list model whose IsEnd copies
                    // Done.
                    if (!string.IsNullOrEmpty(deviceResp.Data.VantageType))
                    {
                        break;
                    }
                    // 后续片段沿用上一次的设备卡片类型
                    if (_validVantageTypes.Contains(_lastDeviceType))
                    {
                        result = new ChatAnswerDeviceListPerformanceModel() { ChatType = ChatType.DeviceListPerformance, IsEnd = deviceResp.Done };
                        break;
                    }
                    // A non-empty Action in a continuation fragment gives the null-answer model
                    // and records "No result", so later empty fragments use the no-result card. It
                    // is tested after the performance-list check, which takes precedence.
                    if (!string.IsNullOrEmpty(deviceResp.Data?.Action))
                    {
                        result = deviceResp.ChatDataToChatAnswerNullModel();
                        _lastDeviceType = "No result";
                        break;
                    }
                    if (_lastDeviceType == "text")
                    {
                        result = new ChatAnswerDeviceModel() { ChatType = ChatType.DeviceCompleteSetup, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "No result")
                    {
                        result = new ChatAnswerDeviceModel() { ChatType = ChatType.DeviceNoResult, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "Toggle")
                    {
                        result = new ChatAnswerDeviceSwitchModel() { ChatType = ChatType.DeviceSwitch, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "system_get_os")
                    {
                        result = new ChatAnswerHardwareInfoModel() { ChatType = ChatType.DeviceHardware, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "power_battery_charge_capacity_get")
                    {
                        result = new ChatAnswerDeviceBatteryModel() { ChatType = ChatType.DeviceBattery, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_validVantageDobyTypes.Contains(_lastDeviceType))
                    {
                        result = new ChatAnswerDeviceDolbyModel() { ChatType = ChatType.DeviceDolby, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "power_always_on_usb_get" || _lastDeviceType == "power_always_on_usb_support")
                    {
                        result = new ChatAnswerDeviceUSBModel() { ChatType = ChatType.DeviceUSB, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "sound_microphone_settings_set_enable"
                        || _lastDeviceType == "sound_microphone_settings_get_null"
                        || _lastDeviceType == "sound_microphone_settings_set_disable")
                    {
                        result = new ChatAnswerDeviceMicrophoneModel() { ChatType = ChatType.DeviceMicrophone, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "get_pe_support_state_internal")
                    {
                        result = new DeviceToPEModel() { ChatType = ChatType.DevicePE, IsEnd = deviceResp.Done };
                        break;
                    }
                    if (_lastDeviceType == "get_device_info_internal")
                    {
                        result = new DeviceToAskCardModel() { ChatType = ChatType.DeviceToAskCard, IsEnd = deviceResp.Done };
                        break;
                    }
                    // Used when _lastDeviceType matches none of the known values, including its
                    // starting empty string.
                    result = new ChatAnswerDeviceModel() { ChatType = ChatType.Device, IsEnd = deviceResp.Done };
                    break;

                case ChatIntention.DualFusion:
                    result = resp.ChatDataToChatAnswerDualFusionModel();
                    break;

                case ChatIntention.ExitDualFusion:
                    result = resp.ChatDataToChatAnswerExitDualFusionModel();
                    break;

                case ChatIntention.FileSummary:
                    result = resp.ChatDataToChatAnswerDocumentRefineModel()!;
                    break;

                case ChatIntention.AiTranslate://暂未分离出来
                    result = resp.ChatDataToChatAnswerTranslationModel()!;
                    break;

                case ChatIntention.FindPages:        //PPT片段
                    // .Result waits synchronously for the PPT index conversion, holding this
                    // callback until it completes.
                    result = resp.ChatDataToChatAnswerPPTIndexModel().Result;
                    break;

                case ChatIntention.AiPolish:
                    result = resp.ChatDataToChatAnswerDocumentPolishingModel()!;
                    break;
                case ChatIntention.C_AskToCloseCurrentApp:
                    result = resp.ChatDataToChatAnswerLocalCLoseModel()!;
                    break;
                case ChatIntention.C_AskToOperateOffice:
                    result = resp.ChatDataToAiPptIntentModel()!;
                    break;
                case ChatIntention.LocalClose:
                    result = resp.ChatDataToChatAnswerLocalCLoseModel()!;
                    break;
                case ChatIntention.C_AskToOperateDevice:
                    // Maintenance info is looked up by this machine's serial number; an empty
                    // serial or no match gives the default model below with IsNoSearch true.
                    string localSerial = SAService.GetMachineSerialNumber();
                    ChatAnswerDeviceMaintenceModel device = null;
                    if (!string.IsNullOrEmpty(localSerial))
                    {
                        device = await SAService.GetMaintenceInfos(localSerial);
                        if (device != null)
                        {
                            // SentenceId takes the response Lid, and IsEnd is true because this
                            // intention is answered in one callback.
                            device.SentenceId = resp.Lid;
                            device.IsEnd = true;
                            device.ChatType = ChatType.DeviceMaintenceInfo;
                            device.ContentText = StringResources.DeviceMaintenceInfo_Title;
                            // Three rows are built, name, warranty start and warranty end, each
                            // labelled from StringResources.
                            device.MaintenceInfoList = new List<MaintenceInfos>
                            {
                                new MaintenceInfos()
                                {
                                    InfoName = StringResources.DeviceMaintenceInfo_Name,
                                    InfoValue = device.Name
                                },
                                new MaintenceInfos()
                                {
                                    InfoName = StringResources.DeviceMaintenceInfo_WarrantyStartDate,
                                    InfoValue = device.WarrantyStartDate
                                },
                                new MaintenceInfos()
                                {
                                    InfoName = StringResources.DeviceMaintenceInfo_WarrantyEndDate,
                                    InfoValue = device.WarrantyEndDate
                                }
                            };
                            device.IsNoSearch = false;
                        }
                    }
                    // 未找到数据，IsNoSearch为true，创建一个默认的模型
                    if (device == null)
                    {
                        device = new ChatAnswerDeviceMaintenceModel();
                        device.ChatText = StringResources.Device_NoSearch_Repair;
                        device.SentenceId = resp.Lid;
                        device.IsEnd = true;
                        device.ChatType = ChatType.DeviceMaintenceInfo;
                        // NoSearch直接赋值模型嵌入字段
                        device.IsNoSearch = true;
                    }
                    result = device;
                    break;
                case ChatIntention.C_AskToPEQuestion:
                    if (!resp.Done)
                    {
                        break;
                    }
                    result = resp.ChatDataToBaiyingServiceModel();
                    break;
                case ChatIntention.C_AskToExplainVideoContent:
                    result = resp.ChatDataToTipCardModel();
                    break;
                case ChatIntention.C_AskToCompleteSetupForDevice:
                    if (!resp.Done)
                    {
                        break;
                    }
                    result = resp.ChatDataToBaiyingOnlineModel();
                    break;
                default:
                    // Supported intentions without a case of their own, such as
                    // DocumentRefinement, get the plain text model here, without the typewriter
                    // split.
                    result = resp.ChatDataToChatAnswerNormalModel();
                    break;
            }
            // A null model counts as an error only on the last fragment; earlier null fragments
            // are dropped without any event.
            if (result is null)
            {
                if (resp.Done)
                {
                    Logs.Log("ChatBusiness OnChatNormalHandler model is null");
                    model.HasError = true;
                    model.ErrorCode = EntityResultErrorCode.NormalBusinessModelIsNull;
                    InvokeChatNormalBase(model);
                }
                return;
            }
            // The cloud flag is copied from the response so InvokeChatNormalBase raises the
            // matching event.
            result.IsUseCloud = resp.IsUseCloud;
            if (result.IsEnd)
            {
                // When at least one file was collected, one extra entry with Id 1 is appended
                // before de-duplication; an answer without files gets none.
                if (_fileResps.Count > 0)
                {
                    _fileResps.Add(new AnswerRelevantFileResp()
                    {
                        Id = 1,
                        RelevantFile = new KnowledgeBaseItem()
                        {
                            MD5 = "...",
                            DocName = "..."
                        }
                    });
                }
                // DistinctBy keeps the first entry for each RelevantFile.MD5, and entries with a
                // null RelevantFile share one null key, so only one of them remains.
                var relevantFiles = _fileResps?.DistinctBy(f => f.RelevantFile?.MD5)?.ToList() ?? [];

                result.Files = relevantFiles.AnswerRelevantFileRespsToFileModels();
                result.HasRelevant = relevantFiles.Count > 0;
                // Clearing here makes the next answer start with an empty file list.
                _fileResps.Clear();
                relevantFiles.Clear();
            }
            model.Result = result;
            Logs.Log($"ChatBusiness OnChatNormalHandler Execute");
            InvokeChatNormalBase(model);
        }

        /// <summary>
        /// 意图不在支持列表或被隐藏时，以通用意图重发
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static async Task<bool> IsResendChatRequestAsync(BaseResp<ChatResp> data)
        {
            // An unsupported intention is resent at most once per request: each new send sets the
            // flag true and the resend sets it false, so the resend's own unsupported answer is
            // shown instead of resent again.
            if (!_chatIntentions.Contains(data.Intention))
            {
                if (data.IsUseCloud && _canCloudResend)
                {
                    await ResendCloudChatWithGeneralAsync();
                    return true;
                }
                if (!data.IsUseCloud && _canLocalResend)
                {
                    await ResendLocalChatWithGeneralAsync();
                    return true;
                }
            }
            // Hidden intentions trigger a resend only for local answers; cloud answers with a
            // hidden intention go on to be shown.
            if (FeatureConfigHelper.GetInstance().IsHideIntentionFeature(data) && !data.IsUseCloud && _canLocalResend)
            {
                await ResendLocalChatWithGeneralAsync();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 回答是否属于当前请求
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsValidLid(BaseResp<ChatResp> data)
        {
            // Answers for either the current local or the current cloud request are accepted, so a
            // local and a cloud stream can both be live at once.
            if (data.Lid == _currentLocalChatReq.Lid)
            {
                return true;
            }
            return data.Lid == _currentCloudChatReq?.Lid;
        }
        #endregion

        #region 云端对话
        /// <summary>
        /// 发送Chat云端请求包
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static async Task<EntityResult<bool>> SendChatCloudRequestAsync(ChatReq? data)
        {

            Logs.Log("ChatCloudBusiness SendChatCloudRequestAsync Begin");
            // A null request is rejected before any state is changed.
            if (data == null)
            {
                Logs.Log("ChatCloudBusiness SendChatCloudRequestAsync data is null");
                return new EntityResult<bool>
                {
                    HasError = true,
                    ErrorCode = EntityResultErrorCode.ParameterNull
                };
            }
            // Every cloud request shares one session id until
            // StateManager.ChatManager.CloudSessionId is cleared; CreateSessionId makes a new one
            // only when it is blank.
            data.CloudSessionId = CreateSessionId();
            var req = JsonSerializeAssist.SerializeByJsonNet(data);
            Logs.Log("ChatCloudBusiness SendChatNormalRequest Request: " + req);
            if (req == null)
            {
                return new EntityResult<bool>
                {
                    HasError = true,
                    ErrorCode = EntityResultErrorCode.JsonSerialize
                };
            }

            // The request becomes current before sending, so callbacks arriving during the await
            // already match its Lid; after a failed send it stays current.
            _currentCloudChatReq = data;
            _canCloudResend = true;

            var res = await SendCloudDataAsync(data);
            Logs.Log("ChatCloudBusiness SendChatCloudRequestAsync isSuccess: " + res.ToString());
            if (res)
            {
                // After a successful send the typewriter is stopped and pending fragments of the
                // previous answer are discarded so they do not play into the new one.
                _chatSpeedTimer.Stop();
                _chatQueue.Clear();
                return new EntityResult<bool>
                {
                    HasError = false
                };
            }
            return new EntityResult<bool>
            {
                HasError = true,
                ErrorCode = EntityResultErrorCode.ResponseBasicTypeFalse
            };
        }

        /// <summary>
        /// 停止云端Chat回答
        /// </summary>
        /// <param name="lidJson"></param>
        /// <returns></returns>
        public static async Task<bool> StopCloudRespondingAsync(string lidJson)
        {

            try
            {
                Logs.Log("ChatCloudBusiness StopCloudRespondingAsync");
                string resp = await MainServiceCommandControl.StopChatRespondingAsync(lidJson);
                Logs.Log($"ChatCloudBusiness StopCloudRespondingAsync Resp: {resp}");
                if (string.IsNullOrWhiteSpace(resp))
                {
                    return false;
                }
                // Once the service replies, the cloud Lid is replaced so fragments of the stopped
                // answer fail IsValidLid; this happens before ErrorCode is checked, so it applies
                // even when stopping reports an error.
                _currentCloudChatReq.Lid = Guid.NewGuid().ToString();

                var chatResp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ChatBaseModel>>(resp);
                // Success means ErrorCode 0; a reply that does not parse gives false.
                return chatResp?.ErrorCode == 0;
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatCloudBusiness StopCloudRespondingAsync Exception : {ex.Message}");
                return false;
            }
        }
        #endregion

        #region 云端Command
        /// <summary>
        /// 发送云端Command
        /// </summary>
        /// <param name="chat"></param>
        /// <returns></returns>
        private static async Task<bool> SendCloudDataAsync(ChatReq chat)
        {

            Logs.Log("ChatCloudBusiness SendCloudDataAsync Begin");
            // Document intentions send only the first file path and the Lid: AiPolish with
            // FileList ["a.docx", "b.docx"] sends just "a.docx", and a null or empty FileList
            // sends a null path.
            var cloudChat = new ChatCloudReq
            {
                FilePath = chat.FileList?.FirstOrDefault(),
                Lid = chat.Lid
            };
            var cloudreq = JsonSerializeAssist.SerializeByJsonNet(cloudChat);
            if (cloudreq == null)
            {
                Logs.Log("ChatCloudBusiness SendCloudDataAsync cloud req is null");
                return false;
            }
            bool res;
            // Intention is compared as the enum name string, so the ChatReq must hold exactly that
            // text to reach a document command.
            if (chat.Intention == ChatIntention.FileSummary.ToString())
            {
                res = await MainServiceCommandControl.CloudDocSummaryAsync(cloudreq);
            }
            else if (chat.Intention == ChatIntention.AiPolish.ToString())
            {
                res = await MainServiceCommandControl.CloudDocPolishAsync(cloudreq);
            }
            else if (chat.Intention == ChatIntention.AiTranslate.ToString())
            {
                res = await MainServiceCommandControl.CloudDocTranslationAsync(cloudreq);
            }
            else if (chat.Intention == ChatIntention.ToBeContinued.ToString())
            {
                res = await MainServiceCommandControl.CloudDocContinuationAsync(cloudreq);
            }
            else
            {
                var req = JsonSerializeAssist.SerializeByJsonNet(chat);
                if (req == null)
                {
                    Logs.Log("ChatCloudBusiness SendCloudDataAsync local req is null");
                    return false;
                }

                // Every other intention sends the full ChatReq through the same
                // SendChatNormalAsync call the local path uses.
                res = await MainServiceCommandControl.SendChatNormalAsync(req);
            }

            Logs.Log("ChatCloudBusiness SendCloudDataAsync End");
            return res;
        }

        /// <summary>
        /// 发送重新生成问题
        /// </summary>
        /// <returns></returns>
        private static async Task<EntityResult<bool>> ResendCloudChatWithGeneralAsync()
        {

            Logs.Log("ChatCloudBusiness ResendCloudChatWithGeneralAsync");
            if (_currentCloudChatReq == null)
            {
                Logs.Log("ChatCloudBusiness ResendCloudChatWithGeneralAsync _currentCloudChatReq is null");
                return new EntityResult<bool>
                {
                    HasError = true,
                    ErrorCode = EntityResultErrorCode.ParameterNull
                };
            }
            // Only the intention changes; the Lid stays the same, so answers to the resend still
            // pass IsValidLid, and no stop is sent for the first answer.
            _currentCloudChatReq.Intention = ChatIntention.FollowToGeneral.ToString();

            var result = await SendChatCloudRequestAsync(_currentCloudChatReq);
            // Cleared after the awaited send, because SendChatCloudRequestAsync sets the flag back
            // to true.
            _canCloudResend = false;
            return result;
        }

        /// <summary>
        /// 生成SessionId
        /// </summary>
        /// <returns></returns>
        private static string CreateSessionId()
        {
            var sessionId = StateManager.ChatManager.CloudSessionId;
            if (string.IsNullOrWhiteSpace(sessionId))
            {
                sessionId = Guid.NewGuid().ToString();
                StateManager.ChatManager.CloudSessionId = sessionId;
            }
            return sessionId;
        }
        #endregion

        #region 本地对话方法
        /// <summary>
        /// 发送Chat本地请求包
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static async Task<EntityResult<bool>> SendChatLocalRequestAsync(ChatReq? data)
        {

            Logs.Log("ChatLocalBusiness SendChatNormalRequest Begin");
            if (data == null)
            {
                Logs.Log("ChatLocalBusiness SendChatNormalRequest data is null");
                return new EntityResult<bool>
                {
                    HasError = true,
                    ErrorCode = EntityResultErrorCode.ParameterNull
                };
            }
            // The request becomes current before serialising, so even a failed send makes
            // callbacks of the previous local request fail IsValidLid. Unlike the cloud path, this
            // does not stop the typewriter or clear its queue.
            _currentLocalChatReq = data;
            _canLocalResend = true;

            var req = JsonSerializeAssist.SerializeByJsonNet(data);
            Logs.Log("ChatLocalBusiness SendChatNormalRequest Request: " + req);
            if (req == null)
            {
                return new EntityResult<bool>
                {
                    HasError = true,
                    ErrorCode = EntityResultErrorCode.JsonSerialize
                };
            }

            if (await MainServiceCommandControl.SendChatNormalAsync(req))
            {
                return new EntityResult<bool>
                {
                    HasError = false
                };
            }
            else
            {
                return new EntityResult<bool>
                {
                    HasError = true,
                    ErrorCode = EntityResultErrorCode.ResponseBasicTypeFalse
                };
            }
        }

        /// <summary>
        /// 发送重新生成问题
        /// </summary>
        /// <returns></returns>
        private static async Task<EntityResult<bool>> ResendLocalChatWithGeneralAsync()
        {
            Logs.Log("ChatLocalBusiness ResendChatRequestWithGeneral");
            if (_currentLocalChatReq == null)
            {
                return new EntityResult<bool>
                {
                    HasError = true,
                    ErrorCode = EntityResultErrorCode.ParameterNull
                };
            }
            // The old Lid is kept only to stop that answer; the request gets its new Lid before
            // the stop is sent, so fragments arriving in between already fail IsValidLid.
            var oldLid = _currentLocalChatReq.Lid;
            _currentLocalChatReq.Intention = ChatIntention.FollowToGeneral.ToString();
            _currentLocalChatReq.Lid = Guid.NewGuid().ToString();
            // The stop result is not checked; the resend goes ahead whatever it returns.
            await MainServiceCommandControl.StopChatRespondingAsync(JsonSerializeAssist.SerializeByJsonNet(new StopChatReq()
            {
                Lid = oldLid
            }));
            var result = await SendChatLocalRequestAsync(_currentLocalChatReq);
            // Cleared after the send for the same reason as the cloud flag:
            // SendChatLocalRequestAsync sets it back to true.
            _canLocalResend = false;
            return result;
        }
        #endregion

        #region 云测无法运行使用的功能
        /// <summary>
        /// 文件是否已存在于NOW知识库
        /// </summary>
        /// <param name="docPath"></param>
        /// <returns></returns>
        public static async Task<bool> IsExistDoc(string docPath)
        {
            Logs.Log("ChatLocalBusiness IsExistDoc");
            if (docPath == null)
            {
                return false;
            }
            AllDocReq existModel = new AllDocReq();
            existModel.FileList = new string[] { docPath };
            string existReq = JsonSerializeAssist.SerializeByJsonNet(existModel);
            Logs.Log($"ChatLocalBusiness IsExistDoc Req: " + existReq);
            if (existReq == null)
            {
                return false;
            }
            var existResp = await MainServiceCommandControl.IsDocsExistAsync(existReq);
            Logs.Log("ChatLocalBusiness IsExistDoc Resp: " + existResp.Trim('\0'));
            if (string.IsNullOrWhiteSpace(existResp))
            {
                return false;
            }
            var r001Res = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<IsExistDocResp>>>(existResp.TrimEnd('\0'))?.Data;
            // Only the first entry's Result is returned, since a single path was sent.
            return r001Res != null && r001Res.FirstOrDefault()!.Result;
        }

        /// <summary>
        /// 添加文件到NOW知识库
        /// </summary>
        /// <param name="docPath"></param>
        /// <returns></returns>
        public static KnowledgeBaseItem? AddDocToKB(string docPath)
        {
            Logs.Log("ChatLocalBusiness AddDocToKB");
            if (docPath == null)
            {
                return null;
            }
            string outData = string.Empty;
            AllDocReq addModel = new AllDocReq();
            addModel.FileList = new string[] { docPath };
            string addReq = JsonSerializeAssist.SerializeByJsonNet(addModel);
            Logs.Log($"ChatLocalBusiness AddDocToKB Req: " + addReq);
            // CreateDocs is synchronous and writes its JSON reply into outData; a non-Success code
            // returns null without parsing.
            var addResp = MainServiceCommandControl.CreateDocs(ref outData, addReq);
            Logs.Log("ChatLocalBusiness AddDocToKB Resp: " + outData.Trim('\0'));
            if (addResp != ServiceCommandCode.Success)
            {
                return null;
            }
            var addRes = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<KnowledgeBaseItem>>>(outData.TrimEnd('\0'))?.Data;
            if (addRes == null)
            {
                return null;
            };
            // Returns the first created item, or null when the list is empty.
            return addRes.FirstOrDefault();
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="docPath"></param>
        /// <returns></returns>
        public static ObservableCollection<KnowledgeModel>? GetDocInfo(string docPath)
        {
            try
            {

                Logs.Log("ChatLocalBusiness GetDocInfo");
                if (docPath == null)
                {
                    return null;
                }
                string outData = string.Empty;
                AllDocReq infoModel = new AllDocReq();
                infoModel.FileList = new string[] { docPath };
                string infoReq = JsonSerializeAssist.SerializeByJsonNet(infoModel);
                Logs.Log($"ChatLocalBusiness GetDocInfo Req: " + infoReq);
                // GetDocumentsInfo runs synchronously and fills outData through the ref parameter.
                var infoResp = MainServiceCommandControl.GetDocumentsInfo(ref outData, infoReq);
                Logs.Log("ChatLocalBusiness GetDocInfo Resp: " + outData.Trim('\0'));
                if (infoResp != ServiceCommandCode.Success)
                {
                    return null;
                }
                // Only a Success service code is treated as success. A failure inside the
                // conversion is logged and returns null.
                return JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<KnowledgeBaseItem>>>(outData.TrimEnd('\0'))?.Data.NewKnowledgeBaseDatasToKnowledgeModels();
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and turned into null, which callers
                // have to handle.
                Logs.Log($"ChatLocalBusiness GetDocInfo error{ex.StackTrace.ToString()}");
                return null;
            }
        }
        #endregion

        #region 重发剩余 本地停答/触发形象
        /// <summary>
        /// 停止本地Chat回答
        /// </summary>
        /// <param name="lidJson"></param>
        /// <returns></returns>
        public static async Task<bool> StopLocalRespondingAsync(string lidJson)
        {
            try
            {
                Logs.Log("ChatLocalBusiness StopLocalRespondingAsync");
                // 清理正在队列动画，防止再出结果
                _chatSpeedTimer.Stop();
                _chatQueue.Clear();

                // The queued fragments are cleared before the service call, so they are gone even
                // if stopping fails.
                string resp = await MainServiceCommandControl.StopChatRespondingAsync(lidJson);
                Logs.Log($"ChatLocalBusiness StopLocalRespondingAsync Resp: {resp}");
                if (string.IsNullOrWhiteSpace(resp))
                {
                    return false;
                }
                // The local Lid is replaced once the service replies, so later fragments of the
                // stopped answer are dropped.
                _currentLocalChatReq.Lid = Guid.NewGuid().ToString();

                var chatResp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ChatBaseModel>>(resp);
                return chatResp?.ErrorCode == 0;
            }
            catch (Exception ex)
            {
                Logs.Log($"ChatLocalBusiness StopLocalRespondingAsync Exception : {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 激活临时形象
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> ActiveTempAvatar()
        {
            Logs.Log("ChatLocalBusiness ActiveTempAvatar");
            // Returns the LSM command result directly; no chat request or Lid is involved.
            return await LSMCommandControl.SendLSMCommandAsync(LSMCommand.ActivateTemporaryAvatar);
        }

        /// <summary>
        /// 退出临时形象
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> ExitTempAvatar()
        {
            Logs.Log("ChatLocalBusiness ExitTempAvatar");
            return await LSMCommandControl.SendLSMCommandAsync(LSMCommand.ExitTemporaryAvatar);
        }
        #endregion

        #region 设备对话方法
        /// <summary>
        /// 发送控制设备指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static async Task<bool> DeviceCommand(DeviceReq? data)
        {
            Logs.Log("ChatLocalBusiness DeviceCommand");
            if (data == null)
            {
                return false;
            }
            // The device request's Lid becomes the current local Lid, so answers to this command
            // pass IsValidLid while answers to the previous local request are dropped.
            _currentLocalChatReq.Lid = data.Lid;

            string json = JsonSerializeAssist.SerializeByJsonNet(data);
            string req = json.Replace(@"\u0022", "\\\"");
            Logs.Log("ChatLocalBusiness DeviceCommand Command: " + json);
            var code = ServiceCommandCode.Success;
            // SendDeviceCommand is synchronous, so it runs on a thread-pool thread; the captured
            // code variable holds the service's result once the await completes.
            await Task.Run(() =>
            {
                code = MainServiceCommandControl.SendDeviceCommand(req);
                Logs.Log("ChatLocalBusiness DeviceCommand Code: " + code);
            });
            if (code != ServiceCommandCode.Success)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 自我认知UI点击催化事件

        /// <summary>
        /// 自我认知 用于捏造对话窗口数据
        /// </summary>
        public static void SelfCognition()
        {
            // 认知发言，拉长一点思考时间
            string? selfCognitionAnswerText = StringResources.Asswer_AIPaintingMode;
            // Bounds of 50 to 70 ms are set for this scripted answer; they remain until a cloud
            // stream finds the timer idle and resets them.
            _minMS = 50;
            _maxMS = 70;
            var sentenceId = Guid.NewGuid().ToString();
            // A new local request with a fresh Lid makes any local answer still streaming fail
            // IsValidLid from now on.
            _currentLocalChatReq = new ChatReq()
            {
                Lid = sentenceId
            };
            // 反序列化json带来的性能开销，所以直接分析了
            var firstModel = new ChatAnswerNormalModel()
            {
                ChatText = selfCognitionAnswerText,
                ChatType = ChatType.Chat,
                SentenceId = sentenceId
            };
            // The empty second model carries IsEnd, which queues it whole and lets
            // OnChatSpeedTimer stop and attach files when it is reached.
            var secondModel = new ChatAnswerNormalModel()
            {
                ChatText = "",
                ChatType = ChatType.Chat,
                SentenceId = sentenceId,
                IsEnd = true
            };
            SplitFreeChatText(firstModel);
            SplitFreeChatText(secondModel);
            // Start the speeding task timer
            _chatSpeedTimer.Interval = new Random().Next(800, 1000);
            _chatSpeedTimer.Start();
        }
        #endregion
        #region 方案二 SplitFreeChatText  OnChatSpeedTimer
        /// <summary>
        /// 方案二：正文输出结果加速句子和字符分段
        /// </summary>
        /// <param name="model"></param>
        private static void SplitFreeChatText(ChatBaseModel model)
        {
            // Whitespace-only, non-final fragments add nothing and are skipped; a final fragment
            // is always queued, even when empty, because its IsEnd stops the timer.
            if (string.IsNullOrWhiteSpace(model.ChatText) && !model.IsEnd)
                return;
            // 出现了根标点符号，但长度较短，可以启用单次加载模式
            if (model.IsEnd || model.ChatText?.Length < 4)
            {
                // Final fragments and texts under 4 characters are queued whole, as the original
                // object.
                _chatQueue.Enqueue(model);
                Logs.Log("ChatBusiness SplitFreeChatText chatText: " + model.ChatText);
            }
            else    // 打字机模式
            {
                var Random = new Random();
                var chatTemp = model.ChatText;
                do
                {
                    // Chunks are 1 to 3 characters long: for "Hello!" with draws 2, 3 and 1 the
                    // queue gets "He", "llo" and "!".
                    _chatSpeedCount = Random.Next(1, 4);
                    var chatLength = Math.Min(chatTemp.Length, _chatSpeedCount);
                    // Each chunk is a separate copy made by a JSON round trip into
                    // ChatAnswerNormalModel, so queued items are plain text models whatever the
                    // input subtype.
                    var modelNew = JsonSerializeAssist.DeserializeByJsonNet<ChatAnswerNormalModel>(JsonSerializeAssist.SerializeByJsonNet(model));
                    // The loop ends once the remainder is whitespace only, so trailing spaces and
                    // line breaks are not queued.
                    modelNew!.ChatText = chatTemp.Substring(0, chatLength);
                    Logs.Log("ChatBusiness SplitFreeChatText chatText: " + modelNew.ChatText);
                    _chatQueue.Enqueue(modelNew);
                    // 更新字符串
                    chatTemp = chatTemp.Substring(chatLength);
                } while (!string.IsNullOrWhiteSpace(chatTemp));
            }
        }

        /// <summary>
        /// 方案二：聊天输出动画调整-定时器
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void OnChatSpeedTimer(object? o, ElapsedEventArgs e)
        {
            lock (_chatSpeedLock)
            {
                // Adjust this value to change the animation speed!
                var Random = new Random();
                // The range is used only when max exceeds min and min is non-zero, otherwise 60 to
                // 80 ms; with the upper bound excluded, 60 and 80 give 60 to 79 ms.
                if (_maxMS > _minMS && _minMS != 0)
                {
                    _chatSpeedMS = Random.Next(_minMS, _maxMS);
                }
                else
                {
                    _chatSpeedMS = Random.Next(60, 80);
                }
                // Setting Interval on a running System.Timers.Timer restarts its count, so the new
                // length applies to the next tick.
                _chatSpeedTimer.Interval = _chatSpeedMS;
                // One fragment per tick; an empty queue leaves the timer running idle until more
                // fragments arrive or it is stopped.
                if (_chatQueue.TryDequeue(out ChatBaseModel? result))
                {
                    var model = new EntityResult<ChatBaseModel>();
                    model.Result = result;
                    Logs.Log("ChatBusiness OnChatSpeedTimer chatText: " + result.ChatText);
                    InvokeChatNormalBase(model);
                    // The end fragment is raised twice: once as text, then again after
                    // DispatchFilesWhenChatEnd has filled Files and HasRelevant on the same
                    // object.
                    if (result.IsEnd)
                    {
                        Logs.Log("ChatBusiness OnChatSpeedTimer stop");
                        // As the last item has been processed, wait for all the 
                        // chat text to animate before dispatching the output to the main message
                        _chatSpeedTimer.Stop();
                        DispatchFilesWhenChatEnd(result);
                        var model2 = new EntityResult<ChatBaseModel>();
                        model2.Result = result;
                        Logs.Log("ChatBusiness OnChatSpeedTimer chatText: " + result.ChatText);
                        InvokeChatNormalBase(model2);
                    }
                }
            }
        }
        #endregion

        #region 方案二 分发方法
        /// <summary>
        /// 方案二：聊天结束时分发数据
        /// </summary>
        /// <param name="model"></param>
        private static void DispatchFilesWhenChatEnd(ChatBaseModel model)
        {
            // Same file attachment as the tail of OnChatNormalHandler, used on the typewriter
            // path, where that tail is skipped.
            if (_fileResps.Count > 0)
            {
                _fileResps.Add(new AnswerRelevantFileResp()
                {
                    Id = 1,
                    RelevantFile = new KnowledgeBaseItem()
                    {
                        MD5 = "...",
                        DocName = "..."
                    }
                });
            }

            var relevantFiles = _fileResps?.DistinctBy(f => f.RelevantFile?.MD5)?.ToList() ?? [];

            model.Files = relevantFiles.AnswerRelevantFileRespsToFileModels();
            model.HasRelevant = relevantFiles.Count > 0;
            _fileResps.Clear();
            relevantFiles.Clear();
        }

        // 代替触发事件
        private static void InvokeChatNormalBase(EntityResult<ChatBaseModel> model)
        {
            // Models with a Result go to the cloud or local event by IsUseCloud; a model without
            // Result, which is how errors are reported, always goes to LocalChatNormalReceived.
            if (model != null && model.Result != null)
            {
                if (model.Result.IsUseCloud)
                {
                    CloudChatNormalReceived?.Invoke(model);
                }
                else
                {
                    LocalChatNormalReceived?.Invoke(model);
                }
            }
            else
            {
                LocalChatNormalReceived?.Invoke(model);
            }
        }
        #endregion
    }
}
