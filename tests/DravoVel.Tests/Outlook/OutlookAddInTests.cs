using System.Reflection;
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
        // "Budget/Q3" is matched by a file named "Budget Q3", and "Release plan" by a name padded
        // with NUL characters. "Team lunch" has no removed file and must keep its class.
        var (slashed, padded, kept) = (Mail("Budget/Q3"), Mail("Release plan"), Mail("Team lunch"));
        outlook.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderInbox).Items.AddRange(new object[] { slashed, padded, kept });
        // Startup must run first so the add-in is subscribed before the message is raised.
        new ThisAddIn(outlook).ThisAddIn_Startup(outlook, EventArgs.Empty);

        var request = JsonSerializeAssist.SerializeByJsonNet(new[] { @"C:\KB\Mail\Budget Q3.msg", "C:\\KB\\Mail\\Release plan.msg\0\0" });
        // The event is a private static field, read by its exact spelling.
        var received = (EventHandler<ReveivedMessageEventArgs>)typeof(NamedPipeService).GetField("ReveivedMessageEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        received(null, new ReveivedMessageEventArgs("client", request, NamedPipeClient._DravoVelToOutLookName));

        Assert.Equal(("IPM.Note", "IPM.Note", "IPM.Note.KnowledgeBase"), (slashed.MessageClass, padded.MessageClass, kept.MessageClass));
    }
}
