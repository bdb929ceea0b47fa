using DravoVel.Assist.AccountRisk;
using DravoVel.Assist.Beta;
using DravoVel.Assist.FeedBack;
using DravoVel.Framework.Configuration;
using DravoVel.Model.Entity.AccountRisk;
using DravoVel.Model.Entity.FeedBack;
using DravoVel.Model.Enums;

namespace DravoVel.Tests.Assist;

// Each client reads its URL from ParamConfig the first time it is used, so each test sets it first.
public class CloudClientTests
{
    [Fact]
    public async Task Answer_feedback_is_posted_as_json_and_the_reply_status_decides_the_result()
    {
        using var server = new LoopbackServer((200, "{}"), (500, "{}"));
        AppConfiguration.Instance.ParamConfig.CardFeedBackUrl = server.Url;

        var data = new FeedBackToCardData { description = "wrong answer", content = "the answer", feedbackType = "dislike" };
        Assert.True(await FeedBackAPI.Instance.SendFeedbackAsync(data));
        Assert.False(await FeedBackAPI.Instance.SendFeedbackAsync(data));

        var sent = server.Requests[0];
        Assert.Equal("POST", sent.Method);
        Assert.Contains("\"description\":\"wrong answer\"", sent.Body);
        Assert.Contains("\"feedbackType\":\"dislike\"", sent.Body);
    }

    [Fact]
    public void Beta_apply_status_is_read_from_the_reply_and_failures_are_told_apart()
    {
        using var server = new LoopbackServer(
            (200, "{\"success\":true,\"data\":{\"openBetaTestApplyStatus\":\"UNDER_REVIEW\"}}"),
            (200, "{\"success\":false}"),
            (500, "{}"));
        AppConfiguration.Instance.ParamConfig.ApplyStatusUrl = server.Url;

        Assert.Equal(ApplyStatus.UNDER_REVIEW, PublicBetaServices.GetApplyStatus("13800138000", "tk"));
        Assert.Equal(ApplyStatus.StandardBeta, PublicBetaServices.GetApplyStatus("13800138000", "tk"));
        Assert.Equal(ApplyStatus.OpenBetaFailed, PublicBetaServices.GetApplyStatus("13800138000", "tk"));

        Assert.Equal("13800138000", server.Requests[0].Headers["phone"]);
        Assert.Equal("tk", server.Requests[0].Headers["token"]);
    }

    [Fact]
    public void Account_is_blocked_only_when_the_reply_names_this_account_and_an_appeal_needs_a_success_reply()
    {
        // Both URLs are read together when AccountRiskAPI is first used, so both are set here.
        const string blocked = "{\"success\":true,\"data\":{\"evritraId\":\"42\",\"handleResult\":\"BLOCK\"}}";
        using var server = new LoopbackServer((200, blocked), (200, blocked), (500, blocked),
            (200, "{\"success\":true}"), (200, "{\"success\":false,\"code\":\"E1\"}"));
        AppConfiguration.Instance.ParamConfig.AccountStatusUrl = server.Url;
        AppConfiguration.Instance.ParamConfig.ApplyUnblockUserUrl = server.Url;

        Assert.True(AccountRiskManager.AccountStatus("42"));
        Assert.False(AccountRiskManager.AccountStatus("7"));
        Assert.False(AccountRiskManager.AccountStatus("42"));

        var appeal = new AccountRiskModel { applyReason = "mistake", contact = "13800138000", userRiskLogList = new() };
        Assert.True(AccountRiskAPI.ApplyUnblock(appeal));
        Assert.False(AccountRiskAPI.ApplyUnblock(appeal));

        Assert.Equal("GET", server.Requests[0].Method);
        Assert.Equal("POST", server.Requests[3].Method);
        Assert.Contains("\"applyReason\":\"mistake\"", server.Requests[3].Body);
    }
}
