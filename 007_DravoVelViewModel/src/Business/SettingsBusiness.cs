/*
 * Reads and changes two service settings, the chat turn count and the sensitive-word filter
 * switch, through MainServiceCommandControl. Each method serializes its argument, if any, as JSON,
 * sends the command and trims trailing NULs from the reply. It then reads one field of a
 * BaseResp<ResultResp> wrapper: Result for the setters, Turn or Mode for the getters.
 * ChangeChatTurnsAsync is static while the rest need an instance, and OpenSensitive blocks on a
 * ref-out call while the others are awaited.
 */
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data;
using System;
using System.Threading.Tasks;

namespace DravoVel.ViewModel.Business
{
    public class SettingsBusiness
    {
        #region 回答轮次偏好
        public static async Task<bool> ChangeChatTurnsAsync(int turns)
        {
            Logs.Log("SettingsBusiness ChangeChatTurns");
            var req = JsonSerializeAssist.SerializeByJsonNet<ChatTurnsReq>(new ChatTurnsReq() { Turns = turns });
            string resp = await MainServiceCommandControl.ChangeChatTurnsAsync(req);
            if (string.IsNullOrWhiteSpace(resp))
            {
                Logs.Log("SettingsBusiness ChangeChatTurns Command error");
                return false;
            }
            var result = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ResultResp>>(resp.TrimEnd('\0'))?.Data;
            // A blank reply, a null wrapper and a null Data all collapse to false, the same value
            // as a refused change.
            return result?.Result ?? false;
        }

        public async Task<int> GetChatTurns()
        {
            string resp = await MainServiceCommandControl.GetChatTurnsAsync();
            if (string.IsNullOrWhiteSpace(resp))
            {
                Logs.Log("SettingsBusiness GetChatTurns Error");
                return 0;
            }
            var result = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ResultResp>>(resp.TrimEnd('\0'))?.Data;
            // Zero also serves as the error value, so a turn count of 0 from the service looks the
            // same as a failed read.
            return result?.Turn ?? 0;
        }
        #endregion

        #region 敏感词过滤
        public bool OpenSensitive(bool isOpen)
        {
            Logs.Log("SettingsBusiness OpenSensitive");
            string resp = string.Empty;
            string req = JsonSerializeAssist.SerializeByJsonNet<OpenSensitiveReq>(new OpenSensitiveReq() { Mode = isOpen });
            var result = MainServiceCommandControl.OpenSensitive(ref resp, req);
            if (result != ServiceCommandCode.Success)
            {
                Logs.Log("SettingsBusiness OpenSensitive Command error");
                return false;
            }
            var response = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ResultResp>>(resp.TrimEnd('\0'))?.Data;
            // A non-Success code, a null wrapper and a null Data all give false, so the caller
            // cannot tell a refused change from a failed call.
            return response?.Result ?? false;
        }
        public async Task<bool> GetSensitive()
        {
            string resp = await MainServiceCommandControl.GetSensitiveAsync();
            if (string.IsNullOrWhiteSpace(resp))
            {
                Logs.Log("SettingsBusiness GetSensitive Error");
                return false;
            }
            var result = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ResultResp>>(resp.TrimEnd('\0'))?.Data;
            // A failed read returns false, which cannot be told apart from the filter being
            // reported as off.
            return result?.Mode ?? false;
        }
        #endregion
    }
}
