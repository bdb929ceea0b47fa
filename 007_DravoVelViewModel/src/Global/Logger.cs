/*
 * Formats a message with string.Format and passes it to Logs.Log, so a brace mismatch throws
 * FormatException before anything is queued.
 */
using DravoVel.Framework;

namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// 格式化日志，写入 Logs
    /// </summary>
    public static class Logger
    {
        public static void Info(string format, params object[] args)
        {
            Logs.Log(string.Format(format, args));
        }
    }
}
