using System.Text.Json.Serialization;

namespace DravoVel.Model.Entity
{

    /// <summary>
    /// 消息状态
    /// </summary>
    public enum ChatMessageStatus
    {
        /// <summary>
        /// 等待
        /// </summary>
        Wait,
        /// <summary>
        /// 正在处理请求
        /// </summary>
        RequestWaiting,
        /// <summary>
        /// 正在生成消息
        /// </summary>
        Requesting,
        /// <summary>
        /// 正在响应后续意图
        /// </summary>
        Responding,
        /// <summary>
        /// 完成
        /// </summary>
        Over

    }
}
