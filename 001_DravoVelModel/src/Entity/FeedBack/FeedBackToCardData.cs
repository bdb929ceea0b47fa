/*
 * Feedback data for a card: description, content and a feedbackType string, all nullable.
 */
namespace DravoVel.Model.Entity.FeedBack
{
    public class FeedBackToCardData
    {
        public string? description { get; set; }
        //开始【设备助手】闪退，用户反馈，请跟进。
        public string? content { get; set; }
        //发布到个人看板/Me/Notice 
        //提交反馈到discover
        public string? feedbackType { get; set; }
    }
}
