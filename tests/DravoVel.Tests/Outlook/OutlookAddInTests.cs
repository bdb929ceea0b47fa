using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using DravoVel.Framework;
using DravoVel.Framework.NamedPipe;
using DravoVel.Outlook;
using Microsoft.Office.Interop.Outlook;

namespace DravoVel.Tests.Outlook;

public class OutlookAddInTests
{
    // The pipe itself needs Windows (message mode), so the knowledge-base delete's request is handed
    // to the add-in the way the pipe server does: through its received-message event.
    [Fact]
    public void Delete_request_turns_the_mails_whose_saved_file_was_removed_back_into_plain_mails()
    {
        var outlook = new Application(new NameSpace());
        MailItem Mail(string subject) => new MailItem { Subject = subject, MessageClass = "IPM.Note.KnowledgeBase" };
        // "Budget/Q3" is expected to match the saved file "Budget Q3.msg", and "Release plan" a
        // path with trailing NULs; "Team lunch" is in no path and keeps its class.
        var (slashed, padded, kept) = (Mail("Budget/Q3"), Mail("Release plan"), Mail("Team lunch"));
        outlook.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderInbox).Items.AddRange(new object[] { slashed, padded, kept });
        new ThisAddIn(outlook).ThisAddIn_Startup(outlook, EventArgs.Empty);

        var request = JsonSerializeAssist.SerializeByJsonNet(new[] { @"C:\KB\Mail\Budget Q3.msg", "C:\\KB\\Mail\\Release plan.msg\0\0" });
        // Reading the event's backing field yields its delegate, so invoking it reaches the
        // handlers the add-in subscribed.
        var received = (EventHandler<ReveivedMessageEventArgs>)typeof(NamedPipeService).GetField("ReveivedMessageEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        received(null, new ReveivedMessageEventArgs("client", request, NamedPipeClient._DravoVelToOutLookName));

        Assert.Equal(("IPM.Note", "IPM.Note", "IPM.Note.KnowledgeBase"), (slashed.MessageClass, padded.MessageClass, kept.MessageClass));
    }

    // The requester waits for one answer, which also comes when the inbox holds nothing to reset.
    [Fact]
    public async Task A_request_on_an_empty_inbox_still_gets_its_answer()
    {
        var outlook = new Application(new NameSpace());
        new ThisAddIn(outlook).ThisAddIn_Startup(outlook, EventArgs.Empty);
        var name = "outlook-addin-test-" + Guid.NewGuid().ToString("N");
        // Byte mode with a single instance runs on Linux, and asynchronous options let the wait
        // and the connect complete together below.
        using var server = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        using var client = new NamedPipeClientStream(".", name, PipeDirection.InOut, PipeOptions.Asynchronous);
        await Task.WhenAll(server.WaitForConnectionAsync(), client.ConnectAsync());
        // The pipe server keeps each connected requester under its id until it has answered.
        ((ConcurrentDictionary<string, NamedPipeServerStream>)typeof(NamedPipeService).GetField("clientPipes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[name] = server;

        var received = (EventHandler<ReveivedMessageEventArgs>)typeof(NamedPipeService).GetField("ReveivedMessageEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // The requester id is the key stored above, and the single path matches no mail in the
        // empty inbox.
        received(null, new ReveivedMessageEventArgs(name, JsonSerializeAssist.SerializeByJsonNet(new[] { @"C:\KB\Mail\Gone.msg" }), NamedPipeClient._DravoVelToOutLookName));

        var reply = new byte[64];
        // The 5 second limit fails the test rather than hanging if no answer is written; 64 bytes
        // holds "true" in UTF-32, which takes 16.
        var read = await client.ReadAsync(reply).AsTask().WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal("true", Encoding.UTF32.GetString(reply, 0, read));
    }
}
