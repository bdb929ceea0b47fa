/*
 * Registers a named-pipe handler that reads each message as a JSON array of path strings. It
 * compares each path's last segment with every inbox mail's sanitized subject plus ".msg". For
 * every match it sets the item's message class to IPM.Note and saves it, then sends a single
 * "true" reply under the incoming id.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace DravoVel.Outlook
{
    public class OutLookAddInBusiness
    {
        public static void StartOutlookConnection()
        {
            OutLookAddInControl.StartNamedPipeServer((id, message) =>
            {
                Selection selection = Globals.ThisAddIn.Application.ActiveExplorer().Selection;
                MAPIFolder mAPIFolder = Globals.ThisAddIn.Application.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                string[] messages = JsonConvert.DeserializeObject<string[]>(message);
                foreach (var item in mAPIFolder.Items)
                {
                    if (item is MailItem)
                    {
                        MailItem mailItem = (MailItem)item;
                        // Each of \ / : * ? " < > | becomes a space, so the subject "Re: plan?" is
                        // compared as "Re  plan .msg".
                        string illegalSymbol = @"[\/:*?""<>|]";
                        string mailItemSubject = mailItem.Subject;
                        // 去掉非法字符
                        mailItemSubject = Regex.Replace(mailItemSubject, illegalSymbol, " ");
                        mailItemSubject += ".msg";
                        Trace.WriteLine("StartOutlookConnection email name :" + mailItemSubject);
                        foreach (string messageTemp in messages)
                        {
                            // With no backslash, LastIndexOf returns -1 and Substring(0) keeps the
                            // whole string as the file name.
                            int index = messageTemp.LastIndexOf('\\');
                            string fileName = messageTemp.Substring(index + 1);
                            // Trailing NUL characters are trimmed before an ordinal,
                            // case-sensitive comparison.
                            if (mailItemSubject == fileName.TrimEnd(new char[] { '\0' }))
                            {
                                mailItem.MessageClass = "IPM.Note";
                                mailItem.Save();
                            }
                        }
                    }
                }
                // One "true" reply goes out once the whole inbox has been handled.
                SendDataToOutlook(id, "true");
            });
        }

        public static void SendDataToOutlook(string id, string message)
        {
            // A null id gives no client to reply to, so it is only logged and nothing is sent.
            if (id == null)
            {
                Logs.Log("ChatBusiness SendDataToOutlook Parameters error");
                return;
            }
            OutLookAddInControl.SendMessageToOutlook(id, message);
        }
    }

}
