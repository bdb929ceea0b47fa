/*
 * Deserializes JSON replies into BaseResp<T> envelopes and, where a view model needs it, passes
 * Data through DataToEntityParser. The tests pin the JSON field names and how intention strings
 * map to ChatIntention. They also check that history drops INTERVAL sentences and which malformed
 * values make the whole parse return null instead of throwing.
 */
using System.Text.Json;
using DravoVel.Framework;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Entity;
using DravoVel.ViewModel;

namespace DravoVel.Tests.Model;

// Service replies as the pipe hands them over, parsed through JsonSerializeAssist into the 001 types
// and turned by DataToEntityParser into what the view shows (paths that load no WPF type).
public class ServiceReplyTests
{
    [Fact]
    public void Service_ready_reply_reads_the_ready_flag()
    {
        var resp = "{\"errorCode\":0,\"data\":{\"ready\":true}}".DeserializeByJsonNet<BaseResp<ServiceReadyResp>>();

        // An errorCode of 0 reads as ErrorCode.Success.
        Assert.Equal(ErrorCode.Success, resp.ErrorCode);
        Assert.True(resp.Data.Ready);
    }

    [Fact]
    public void Chat_reply_fragment_carries_envelope_and_answer()
    {
        // Inside this literal, relevant holds a JSON string rather than an object. The
        // targetPath's doubled escapes unescape to single backslashes in the parsed path.
        const string json = "{\"errorCode\":0,\"lid\":\"L1\",\"done\":false,\"type\":\"free_chat\",\"cloud\":true," +
            "\"deviceSuggestion\":{\"text\":\"Turn on eye care\",\"deviceCommand\":\"display_eye_care_mode_set_enable\"}," +
            "\"data\":{\"chat\":\"Hello\",\"action\":{\"open\":\"a.docx\"},\"relevant\":\"{\\\"id\\\":3}\"," +
            "\"chunkList\":[{\"document\":{\"targetPath\":\"C:\\\\kb\\\\deck.pptx\"},\"page\":2}]}}";

        var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<ChatResp>>(json);

        // The cloud field lands in IsUseCloud and type "free_chat" becomes FREE_CHAT.
        Assert.Equal(("L1", false, true), (resp.Lid, resp.Done, resp.IsUseCloud));
        Assert.Equal(ChatIntention.FREE_CHAT, resp.Intention);
        Assert.Equal("Turn on eye care", resp.DeviceSuggestion.Text);
        Assert.Equal("Hello", resp.Data.Message);
        // An action object arrives as its JSON text (ActionConverter).
        Assert.Equal("{\"open\":\"a.docx\"}", resp.Data.Action);
        Assert.Equal(@"C:\kb\deck.pptx", resp.Data.Chunks[0].Document.TargetPath);
        Assert.Equal(2, resp.Data.Chunks[0].Page);
        // The relevant file travels as a JSON string inside the reply.
        Assert.Equal(3, resp.Data.AnswerRelevantFileJson.GetString().DeserializeByJsonNet<AnswerRelevantFileResp>().Id);
    }

    [Theory]
    [InlineData("\"NO_SUCH_INTENT\"")]
    [InlineData("\" \"")]
    [InlineData("7")]
    public void Unknown_blank_or_non_string_intention_is_unclear(string type)
    {
        // The type value is inserted unquoted, so the three cases are an unmatched name, a blank
        // string and a number. Each gives UNCLEAR_INTENT instead of a failed parse.
        var resp = $"{{\"type\":{type}}}".DeserializeByJsonNet<BaseResp<ChatResp>>();

        Assert.Equal(ChatIntention.UNCLEAR_INTENT, resp.Intention);
    }

    [Fact]
    public void History_reply_becomes_the_talk_without_interval_entries()
    {
        const string json = "{\"errorCode\":0,\"data\":{\"session\":{\"id\":\"S9\",\"name\":\"x\"},\"sentenceList\":[" +
            "{\"content\":\"--\",\"type\":\"INTERVAL\"},{\"content\":\"What is RAM?\",\"type\":\"user\"},{\"content\":\"Memory.\",\"type\":\"System\"}]}}";

        var talk = DataToEntityParser.ChatDataToHistoryTalkModel(json.DeserializeByJsonNet<BaseResp<HistoryResp>>().Data);

        Assert.Equal("S9", talk.Sid);
        // HistoryName comes from the first user sentence, "What is RAM?", not from the session
        // name "x".
        Assert.Equal("What is RAM?", talk.HistoryName);
        // The INTERVAL sentence is dropped. "user" and "System" map to USER and SYSTEM despite
        // their differing case.
        Assert.Equal(new InterlocutorType?[] { InterlocutorType.USER, InterlocutorType.SYSTEM }, talk.SessionList.Select(s => s.Type));
    }

    [Fact]
    public void History_with_unknown_speaker_type_fails_to_parse()
    {
        // Unlike an unknown intention, an unknown speaker type makes the whole deserialization
        // return null.
        Assert.Null("{\"data\":{\"sentenceList\":[{\"content\":\"a\",\"type\":\"robot\"}]}}".DeserializeByJsonNet<BaseResp<HistoryResp>>());
    }

    [Fact]
    public void History_list_reply_becomes_history_entries()
    {
        var resp = "{\"data\":[{\"id\":\"1\",\"name\":\"First\"},{\"id\":\"2\",\"name\":\"Second\"}]}".DeserializeByJsonNet<BaseResp<List<HistoryAllResp>>>();

        var list = DataToEntityParser.ChatDataToAllHistoryTalkModel(resp.Data);

        // Entries keep the order of the data array, each with its id as Sid and its name as
        // HistoryName.
        Assert.Equal(new[] { "1:First", "2:Second" }, list.Select(h => $"{h.Sid}:{h.HistoryName}"));
    }

    [Fact]
    public void Knowledge_base_reply_lists_documents_with_status_then_folders()
    {
        const string json = "{\"data\":{\"files\":[{\"targetPath\":\"/kb/plan.docx\",\"filePath\":\"/src/plan.docx\",\"status\":\"completed\"," +
            "\"targetLastModifyTime\":\"2024-01-02 03:04:05\"}],\"folders\":[{\"name\":\"Notes\",\"targetPath\":\"\"}]}}";

        var rows = DataToEntityParser.KnowledgeBaseDatasToKnowledgeModels(json.DeserializeByJsonNet<BaseResp<KnowledgeBaseResp>>().Data);

        Assert.Equal(2, rows.Count);
        // The name is the file name of targetPath, the link path is filePath, and "completed"
        // becomes COMPLETED stored as an int.
        Assert.Equal(("plan.docx", "/src/plan.docx", (int)DocStatus.COMPLETED), (rows[0].DocumentName, rows[0].DocumentLinkPath, rows[0].DocumentStatus));
        Assert.Equal((int)DocumentTypeEnum.Doc, rows[0].DocumentType);
        // Folders come after files, with status -1 and IsDirectoryType set.
        Assert.Equal(("Notes", -1, true), (rows[1].DocumentName, rows[1].DocumentStatus, rows[1].IsDirectoryType));
    }

    [Fact]
    public void Document_status_that_is_not_a_string_fails_to_parse()
    {
        // A numeric status does not map to DocStatus, so the whole parse returns null.
        Assert.Null("{\"data\":[{\"status\":2}]}".DeserializeByJsonNet<BaseResp<List<KnowledgeBaseItem>>>());
    }

    [Fact]
    public void Update_reply_becomes_the_update_model()
    {
        const string json = "{\"errorCode\":0,\"data\":{\"data\":{\"newVersion\":\"2.1.0\",\"level\":4,\"update\":true}," +
            "\"progress\":50,\"status\":\"downloading\",\"download\":{\"now\":512,\"total\":2048}}}";

        var model = DataToEntityParser.UpdateDataToUpdateModel(json.DeserializeByJsonNet<BaseResp<UpdateResp>>().Data);

        // The version fields sit one level deeper, in data.data.
        Assert.Equal(("2.1.0", 4, true), (model.Data.newVersion, model.Data.level, model.Data.update));
        // download.now and download.total become DownloadSize and TotalSize.
        Assert.Equal((50, "downloading", 512, 2048), (model.Progress, model.Status, model.DownloadSize, model.TotalSize));
    }

    [Fact]
    public void Mail_add_in_request_gives_the_command_by_number()
    {
        var reqs = "[{\"OCommand\":5,\"EmailPath\":\"/mail/a.msg\",\"IsUseKB\":true}]".DeserializeByJsonNet<List<OutlookAddinResq>>();

        var model = DataToEntityParser.OutlookAddinRespToOutlookModel(reqs[0]);

        // The number 5 maps to OutlookCommand.RemoveToKB.
        Assert.Equal((OutlookCommand.RemoveToKB, "/mail/a.msg", true), (model.OCommand, model.EmailPath, model.IsUseKB));
        // The same value sent as a string does not fail the parse. It leaves OCommand at None.
        Assert.Equal(OutlookCommand.None, "{\"OCommand\":\"5\"}".DeserializeByJsonNet<OutlookAddinResq>().OCommand);
    }
}
