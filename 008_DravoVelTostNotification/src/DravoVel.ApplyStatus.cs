namespace DravoVel.TostNotification
{
    /// <summary>
    /// Enumeration of ApplyStatusEnum
    /// </summary>
    public enum ApplyStatus
    {
        /// <summary>
        /// 未开启/User did not Enable
        /// </summary>
        NOT_ENABLED,
        /// <summary>
        /// 未申请/Enabled but not applied yet
        /// </summary>
        NOT_APPLY,
        /// <summary>
        /// 审核中/已申请/Under Review/Applied
        /// </summary>
        UNDER_REVIEW,
        /// <summary>
        /// 审核失败/Rejected
        /// </summary>
        REJECTED,
        /// <summary>
        /// 审核成功/Approved
        /// </summary>
        APPROVED
    }
}
