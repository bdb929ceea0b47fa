namespace DravoVel.Model.Enums
{
    public enum ApplyStatus
    {
        /// <summary>
        /// Values are explicit from 0 to 8, and an unset value reads as NOT_ENABLED.
        /// </summary>
        NOT_ENABLED = 0,
        NOT_APPLY = 1,
        UNDER_REVIEW = 2,
        APPROVED = 3,
        DAILY_REJECTED = 4,
        TOTAL_REJECTED = 5,
        REACH_DAILY_LIMIT = 6,
        REACH_TOTAL_LIMIT = 7,
        EXCEPTION = 8,
        // Set by the client itself: the reply lacked success, or the request failed.
        StandardBeta = 9,
        OpenBetaFailed = 10
    }

    public enum PublicBetaStatus
    {
        /// <summary>
        /// Numbered by position from 0, so ToApply is the default.
        /// </summary>
        ToApply,
        ApplyPosted,
        Applied,
        ApplyUnapproved,
        ApplyApproved,
        ApplyStatusGetFaild,
        ERROR
    }
}
