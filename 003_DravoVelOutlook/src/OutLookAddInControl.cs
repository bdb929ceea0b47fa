/*
 * Connects the named-pipe service to one static callback. Starting the server stores the callback,
 * subscribes to received messages and listens on the shared pipe name. Each received message is
 * forwarded with its id, and replies go back to the client by that same id.
 */
using DravoVel.Framework.NamedPipe;
using System;

namespace DravoVel.Outlook
{
    public class OutLookAddInControl
    {
        private static Action<string, string> _OutlookDataArrived;

        public static void StartNamedPipeServer(Action<string, string> dataArrived)
        {
            Logs.Log("OutlookAddinControl StartNamedPipeServer");
            _OutlookDataArrived = dataArrived;
            NamedPipeService.ReveivedMessageEvent += NamedPipeService_ReveivedMessageEvent;
            NamedPipeService.StartPipeServerAsync(NamedPipeClient._DravoVelToOutLookName);
        }

        //找到对应的通道名，通道被建立后收到的消息。
        private static void NamedPipeService_ReveivedMessageEvent(object sender, ReveivedMessageEventArgs args)
        {
            Logs.Log("OutlookAddinControl NamedPipeService_ReveivedMessageEvent");

            // Null event arguments are ignored rather than forwarded.
            if (args != null)
            {
                _OutlookDataArrived(args.Id, args.Message);
            }
        }

        public static void SendMessageToOutlook(string messageId, string message)
        {
            Logs.Log("OutlookAddinControl SendMessageToOutlook");
            NamedPipeService.SendMessageToClientAsync(messageId, message);
        }
    }
}
