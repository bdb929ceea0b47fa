/*
 * Drives the cloud clients against a LoopbackServer on this machine, built with a list of (status,
 * body) replies that a test's calls meet in turn, so the nth call meets the nth reply and each
 * test's expected results line up with its reply list. The server's Url goes into the ParamConfig
 * settings, and its recorded Requests give each call's method, path, headers and body. Two tests
 * also count Notify_SlientLogin events to see whether a silent login was asked for.
 */
using DravoVel.Assist.AccountRisk;
using DravoVel.Assist.Beta;
using DravoVel.Assist.CloudVoice.CloudToken;
using DravoVel.Assist.CloudVoice.STTConvertText;
using DravoVel.Assist.CloudVoice.TTSConvertVoice;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Explorer;
using DravoVel.Assist.FeedBack;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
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
        // The first send meets the 200 reply and gives true, and the second meets the 500 and
        // gives false, so with the same body the result follows the reply status alone.
        using var server = new LoopbackServer((200, "{}"), (500, "{}"));
        AppConfiguration.Instance.ParamConfig.CardFeedBackUrl = server.Url;

        var data = new FeedBackToCardData { description = "wrong answer", content = "the answer", feedbackType = "dislike" };
        Assert.True(await FeedBackAPI.Instance.SendFeedbackAsync(data));
        Assert.False(await FeedBackAPI.Instance.SendFeedbackAsync(data));

        // Requests[0] is the first send, and the fields appear in its JSON body under the model's
        // own property names.
        var sent = server.Requests[0];
        Assert.Equal("POST", sent.Method);
        Assert.Contains("\"description\":\"wrong answer\"", sent.Body);
        Assert.Contains("\"feedbackType\":\"dislike\"", sent.Body);
    }

    [Fact]
    public void Beta_apply_status_is_read_from_the_reply_and_failures_are_told_apart()
    {
        // A 200 with success true gives the status named in data, a 200 with success false gives
        // StandardBeta, and a 500 gives OpenBetaFailed, so a refused reply and a failed request
        // are told apart.
        using var server = new LoopbackServer(
            (200, "{\"success\":true,\"data\":{\"openBetaTestApplyStatus\":\"UNDER_REVIEW\"}}"),
            (200, "{\"success\":false}"),
            (500, "{}"));
        AppConfiguration.Instance.ParamConfig.ApplyStatusUrl = server.Url;

        Assert.Equal(ApplyStatus.UNDER_REVIEW, PublicBetaServices.GetApplyStatus("13800138000", "tk"));
        Assert.Equal(ApplyStatus.StandardBeta, PublicBetaServices.GetApplyStatus("13800138000", "tk"));
        Assert.Equal(ApplyStatus.OpenBetaFailed, PublicBetaServices.GetApplyStatus("13800138000", "tk"));

        // The phone number and token travel as request headers named phone and token.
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

        // The first call meets a BLOCK reply naming 42 and asks about 42, so it gives true. The
        // second meets the same reply but asks about 7, so it gives false. The third meets a 500
        // and gives false even though its body would block 42.
        Assert.True(AccountRiskManager.AccountStatus("42"));
        Assert.False(AccountRiskManager.AccountStatus("7"));
        Assert.False(AccountRiskManager.AccountStatus("42"));

        var appeal = new AccountRiskModel { applyReason = "mistake", contact = "13800138000", userRiskLogList = new() };
        // The fourth and fifth replies go to the appeals: success true gives true, and success
        // false with code E1 gives false.
        Assert.True(AccountRiskAPI.ApplyUnblock(appeal));
        Assert.False(AccountRiskAPI.ApplyUnblock(appeal));

        // The three status checks are GETs, and Requests[3], the first appeal, is a POST that
        // carries the model as JSON.
        Assert.Equal("GET", server.Requests[0].Method);
        Assert.Equal("POST", server.Requests[3].Method);
        Assert.Contains("\"applyReason\":\"mistake\"", server.Requests[3].Body);
    }

    [Fact]
    public async Task Trial_status_for_the_serial_becomes_the_number_the_start_gate_reads_and_a_failure_gives_minus_one()
    {
        const string ok = "{\"success\":true,\"data\":{\"enable\":";
        using var server = new LoopbackServer(
            (200, ok + "\"0\"}}"),
            (200, ok + "\"1\"}}"),
            (200, ok + "\"1\",\"handleProgress\":\"PROCESSING\"}}"),
            (200, ok + "\"1\",\"handleProgress\":\"PROCESSED\",\"handleResult\":\"APPROVED\"}}"),
            (200, ok + "\"1\",\"handleProgress\":\"PROCESSED\",\"handleResult\":\"REJECTED\"}}"),
            (200, "{\"success\":false}"),
            (500, "{}"));
        // Both URLs are read together when ExplorerService is first used.
        AppConfiguration.Instance.ParamConfig.ExplorerGetUrl = server.Url;
        AppConfiguration.Instance.ParamConfig.ExplorerPostUrl = server.Url;

        // The seven replies map in order: enable 0 gives 0, enable 1 gives 1, PROCESSING gives 2,
        // PROCESSED with APPROVED gives 3, PROCESSED with REJECTED gives 4, and both success false
        // and a 500 give -1.
        foreach (var expected in new[] { 0, 1, 2, 3, 4, -1, -1 })
        {
            Assert.Equal(expected, await ExplorerService.GetExplorerStatus("PF3ABCDE"));
        }
        // The serial goes in the query of the first request as sn.
        Assert.Equal("/?sn=PF3ABCDE", server.Requests[0].Path);
    }

    [Fact]
    public async Task Id_login_asks_for_a_nonce_first_and_without_one_sends_no_token_request_and_a_forced_silent_login_is_requested()
    {
        using var server = new LoopbackServer((200, "{\"code\":1}"), (500, "{}"));
        var param = AppConfiguration.Instance.ParamConfig;
        param.UrlCsf = param.UrlAuthority = param.UrlRefreshAuthority = server.Url;
        // The three URLs are read once; had they been read before, requests would leave this machine.
        Assert.Equal(server.Url, EvritraIdAPI.UrlCsf);

        // An empty ticket gives null without a request. The next two calls each send one GET,
        // meeting the code 1 reply and then the 500, and both give null.
        Assert.Null(await AccountManager.GetAccessTokenLid("solutions.example", "", 0, 0));
        Assert.Null(await AccountManager.GetAccessTokenLid("solutions.example", "ticket", 0, 0));
        Assert.Null(await AccountManager.GetAccessTokenLid("solutions.example", "ticket", 0, 0));
        // Only those two GETs were made: neither reply held a nonce, so no token request followed.
        Assert.Equal(new[] { "GET", "GET" }, server.Requests.Select(r => r.Method));
        Assert.Equal("application/json; charset=UTF-8", server.Requests[0].Headers["Accept"]);

        var asked = 0;
        EventAggregator.Instance.Subscribe("Notify_SlientLogin", () => asked++);
        // SilentLogin(true) publishes Notify_SlientLogin once, which the handler above counts.
        AccountManager.SilentLogin(true);
        Assert.Equal(1, asked);
    }

    [Fact]
    public async Task Read_aloud_takes_the_cached_cloud_token_and_without_one_asks_for_a_silent_login_and_sends_nothing()
    {
        // The speech and cloud-token addresses are built in (no setting), so this stops before the first request:
        // with an account token an expired cache would be renewed at the built-in address.
        Assert.Null(AccountManager.Token);
        var user = AppConfiguration.Instance.UserConfigModel;
        user.VideoToken = "cached";
        // The cached token lasts 3600 seconds and its time is 3000 seconds ago, so it still counts
        // and is returned as is.
        user.VideoTokenTimestamp = 3600;
        user.VideoTokenDateTime = DateTime.Now.AddSeconds(-3000).ToString();
        Assert.Equal("cached", ClondTokenHelper.GetAccessToken());

        // Now its time is 3600 seconds ago, the full lifetime, so the cache no longer counts. With
        // no account token, the helper asks for a silent login instead of renewing it.
        user.VideoTokenDateTime = DateTime.Now.AddSeconds(-3600).ToString();
        var asked = 0;
        EventAggregator.Instance.Subscribe("Notify_SlientLogin", () => asked++);
        var tts = new TTSConvertVoiceHelper();
        tts.AddContent("你好，世界。");
        tts.StartTTSConvertVideo();
        await tts.TTSConvertVideoAsync();

        // The run ends with one silent-login request and no audio out, and the in-queue still
        // holds "世界" and an empty piece.
        Assert.Equal(1, asked);
        Assert.Empty(tts.GetOutQueue());
        Assert.Equal(new[] { "世界", "" }, tts.GetInQueue());
    }

    [Fact]
    public async Task Voice_input_sent_at_once_after_a_stop_and_restart_gets_its_text_back()
    {
        using var server = new LoopbackServer((200, "{\"text\":\"hello\"}"));
        var url = "ws" + server.Url["http".Length..];
        var stt = new WebSocketService();
        var texts = new List<string>();
        stt.OnMessageEvent += (_, text) => texts.Add(text);

        Assert.True(await stt.StartServiceAsync(url));
        stt.CloseServiceWithEventAsync();
        // The restart comes at once after the stop, while the first socket is still closing.
        Assert.True(await stt.StartServiceAsync(url));
        // The peer answers the first socket's close after 300 ms; that close has ended by now.
        await Task.Delay(1000);
        await stt.SendDataAsync("audio");

        // The single send gets exactly one text back, the server's hello.
        Assert.Equal(["hello"], texts);
        stt.CloseServiceWithEventAsync();
    }
}
