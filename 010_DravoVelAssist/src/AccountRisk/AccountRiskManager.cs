using DravoVel.Framework;
using DravoVel.Assist.Network;
using System;
using System.Threading.Tasks;

namespace DravoVel.Assist.AccountRisk;

public class AccountRiskManager
{
    /// <summary>
    /// 风控判断
    /// 当请求接口返回成功时，获得返回信息，返回数据可供Webview上玩具使用
    /// 返回的是机器人状态，如果返回状态 handleResult 是 BLOCK，表示被风控，返回 true，弹出提示框。提示文字是 i18n 固定写死的。
   /// </summary>
    public static bool AccountStatus(string evritraId)
    {
        Logs.Log("AccountRiskAPI AccountStatus");

        bool isRiskBlock = false; // 默认设置为 false，表示没有被风控

        Task.Run(() =>
        {
            try
            {

                var result = AccountRiskAPI.AccountStatus();
                // A block is reported only when the returned evritraId equals the one passed in.
                if (result != null && result.success == true && evritraId == result.data.evritraId && result.data.handleResult == "BLOCK")
                {
                    isRiskBlock = true; // 如果满足条件，将标志位设置为 true
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"AccountRiskAPI AccountStatus Exception:{ex.Message}");
            }
        }).Wait();

        return isRiskBlock;
    }
}
