namespace DravoVel.Model.Entity.FeedBack
{
    /// <summary>
    /// 点赞反馈类型
    /// </summary>
    public enum LikeFeedbackType
    {
        /// <summary>
        /// 回答的内容有错别字、无意义或存在误解
        /// </summary>
        MISUNDERSTANDING = 0,

        /// <summary>
        /// 我的问题或任务没有被理解
        /// </summary>
        WRONG_ANSWER = 1,

        /// <summary>
        /// 超出当前对话的上下文范围或与历史指令无关
        /// </summary>
        CONTEXT_MISUNDERSTANDING = 2,

        /// <summary>
        /// 涉及政治敏感、机密数据的回答
        /// </summary>
        ILLEGAL_INFORMATION = 3,

        /// <summary>
        /// 其他
        /// </summary>
        OTHERS = 4,
    }

    /// <summary>
    /// 反馈建议类型 1报错 2咨询 3建议 4举报 5投诉 6账号安全
    /// </summary>
    public enum FeedBackTypeEnum
    {
        /// <summary>
        /// 故障报错
        /// </summary>
        FAULT = 1,

        /// <summary>
        /// 使用咨询
        /// </summary>
        CONSULT = 2,

        /// <summary>
        /// 功能建议
        /// </summary>
        ADVICE = 3,

        /// <summary>
        /// 信息举报
        /// </summary>
        ACCUSE = 4,


        /// <summary>
        /// 业务投诉
        /// </summary>
        COMPLAIN = 5,

        /// <summary>
        /// 账号安全报警
        /// </summary>
        ACCOUNTANDSECURITY = 6
    }
}
