/*
 * One shared instance writes each message to Logs, prefixed with its module in brackets: Chat with
 * "hi" gives "[Chat] hi".
 */
using DravoVel.Framework;

namespace DravoVel.ViewModel.Helper
{
    /// <summary>
    /// 日志模块
    /// </summary>
    public enum LogModule
    {
        Chat
    }

    /// <summary>
    /// 按模块写日志，日志写入 Logs
    /// </summary>
    public class LogHelper
    {
        public static LogHelper Instance { get; } = new LogHelper();

        public void Info(LogModule module, string message)
        {
            Logs.Log($"[{module}] {message}");
        }
    }
}
