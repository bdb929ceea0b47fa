// Does Outlook's part for the add-in: a stand-in Outlook whose inbox holds a few mails loads the
// add-in and runs its startup; then the request the knowledge-base delete sends arrives over the pipe.
using DravoVel.Framework;
using DravoVel.Framework.NamedPipe;
using DravoVel.Outlook;
using Microsoft.Office.Interop.Outlook;

var outlook = new Application(new NameSpace());
var inbox = outlook.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderInbox);
foreach (var subject in new[] { "Budget/Q3", "Team lunch", "Release plan" })
{
    inbox.Items.Add(new MailItem { Subject = subject, MessageClass = "IPM.Note.KnowledgeBase" });
}

new ThisAddIn(outlook).ThisAddIn_Startup(outlook, EventArgs.Empty);
// A request's handlers run in the order they were added: this one runs once the add-in has handled the whole request
// (its first "true" reply goes out from inside its loop over the inbox).
var handled = new TaskCompletionSource();
NamedPipeService.ReveivedMessageEvent += (_, _) => handled.TrySetResult();

// Two saved mails were removed from the knowledge base.
string[] deleteArr = { @"C:\KnowledgeBase\Mail\Budget Q3.msg", @"C:\KnowledgeBase\Mail\Release plan.msg" };
var send = NamedPipeClient.SendMessageToServerAsync(JsonSerializeAssist.SerializeByJsonNet(deleteArr), NamedPipeClient._DravoVelToOutLookName);
Console.WriteLine("reply: " + (await Task.WhenAny(send, Task.Delay(10000)) == send ? send.Result : "none (the pipe server did not start)"));
await Task.WhenAny(handled.Task, Task.Delay(10000));
foreach (MailItem mail in inbox.Items)
{
    Console.WriteLine($"{mail.Subject}: {mail.MessageClass}");
}
