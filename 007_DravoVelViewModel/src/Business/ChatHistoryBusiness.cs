/*
 * Wraps the chat-session commands of MainServiceCommandControl in static calls that create,
 * delete, list, switch and load one session. Each call logs, serializes any session id as JSON and
 * sends the command. Where a model is returned, the call trims trailing NUL characters from the
 * reply, deserializes a BaseResp wrapper and maps its Data through DataToEntityParser. The id
 * travels in HistoryDeleteResp for deletion and in HistoryAllResp for switching and loading, so
 * these classes also serve as request bodies. A blank reply or a non-Success code gives null or
 * false; only the single-session load blocks on a ref-out call, and the rest are awaited.
 */
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Threading.Tasks;

namespace DravoVel.ViewModel.Business
{
    /// <summary>
    /// 问答历史
    /// </summary>
    public class ChatHistoryBusiness
    {
        /// <summary>
        /// 创建新对话
        /// </summary>
        public static async Task CreateChatSessionAsync()
        {
            Logs.Log("ChatHistoryBusiness CreateChatSession");
            await MainServiceCommandControl.CreateChatSessionAsync();
        }
        /// <summary>
        /// 删除聊天
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> DeleteChatSession(List<string> sid)
        {
            Logs.Log("ChatHistoryBusiness DeleteChatSession");
            // A null sid throws at ToArray before anything is sent.
            HistoryDeleteResp historyDeleteResp = new HistoryDeleteResp()
            {
                Ids = sid.ToArray()
            };

            string req = JsonSerializeAssist.SerializeByJsonNet<HistoryDeleteResp>(historyDeleteResp);
            Logs.Log("ChatHistoryBusiness DeleteChatSession Req: " + req);
            await MainServiceCommandControl.DeleteChatSessionAsync(req);
            // True only means the awaited command finished; its reply is never read.
            return true;
        }
        /// <summary>
        /// 获取所有问答历史记录
        /// </summary>
        /// <returns></returns>
        public static async Task<ObservableCollection<HistoryTalkModel>> GetAllChatSessionsAsync()
        {
            Logs.Log("ChatHistoryBusiness GetAllChatSessionsAsync");
            string message =  await MainServiceCommandControl.GetAllChatSessionsAsync();
            if (string.IsNullOrWhiteSpace(message))
            {
                // A blank reply gives null rather than an empty collection, so callers must check
                // for null.
                return null;
            }
            var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<HistoryAllResp>>>(message.TrimEnd('\0'));
            return DataToEntityParser.ChatDataToAllHistoryTalkModel(resp?.Data);
        }

        /// <summary>
        /// 切换问答历史
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static async Task<bool> SwitchChatSessionAsync(string sid)
        {
            Logs.Log("ChatHistoryBusiness SwitchChatSessionAsync");
            HistoryAllResp data = new HistoryAllResp() { Id = sid };
            string req = JsonSerializeAssist.SerializeByJsonNet<HistoryAllResp>(data);
            Logs.Log("ChatHistoryBusiness SwitchChatSessionAsync Req: " + req);
            // Checks the serializer's output before sending; a blank request returns false without
            // calling the service.
            if (string.IsNullOrWhiteSpace(req))
            {
                return false;
            }
            string resp = await MainServiceCommandControl.SwitchChatSessionAsync(req);
            if (string.IsNullOrWhiteSpace(resp))
            {
                return false;
            }
            // Success is read from the raw reply text rather than from a parsed wrapper.
            bool result = IsServiceCommandSuccess(resp);
            Logs.Log("ChatHistoryBusiness SwitchChatSessionAsync Result: " + result.ToString());
            return result;
        }
        /// <summary>
        /// 获取单条问答历史记录
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static HistoryTalkModel GetChatHistoryModels(string sid)
        {
            Logs.Log("ChatHistoryBusiness GetChatHistoryModels Start");
            string message = string.Empty;
            HistoryAllResp data = new HistoryAllResp() { Id = sid };
            string req = JsonSerializeAssist.SerializeByJsonNet<HistoryAllResp>(data);
            Logs.Log("ChatHistoryBusiness GetChatHistoryModels Req: " + req);
            // This is a blocking call. The reply arrives through the ref argument and is ignored
            // unless the code is Success.
            if (MainServiceCommandControl.GetChatHistoryData(ref message, req) != ServiceCommandCode.Success)
            {
                return null;
            }
            var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<HistoryResp>>(message.TrimEnd('\0'));
            return DataToEntityParser.ChatDataToHistoryTalkModel(resp?.Data);
        }

        /// <summary>
        /// Treats a reply as successful when, after trailing NULs are removed, it contains the
        /// exact text errorCode":0.
        /// </summary>
        private static bool IsServiceCommandSuccess(string message)
        {
            message = message.TrimEnd('\0');
            return message.Contains("errorCode\":0");
        }
    }
}
