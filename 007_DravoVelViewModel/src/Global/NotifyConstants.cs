/*
 * Event aggregator notification names. Each value equals its own constant name through nameof, so
 * publishers and subscribers match on that text, for example Notify_SideChanged.
 */
namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// EventAggregator 通知名
    /// </summary>
    public static class NotifyConstants
    {
        public const string Notify_SideChanged = nameof(Notify_SideChanged);
        public const string Notify_ShowHomepageCard = nameof(Notify_ShowHomepageCard);
        public const string Notify_ShowChatPanelToast = nameof(Notify_ShowChatPanelToast);
        public const string Notify_VideoMainSwith = nameof(Notify_VideoMainSwith);
        public const string Notify_MeetingInvite = nameof(Notify_MeetingInvite);
        public const string Notify_CopyText = nameof(Notify_CopyText);
    }
}
