/*
 * Forwards messages from one named pipe to a callback supplied by the caller, and passes replies
 * back through the same service. StartNamedPipeServer stores the callback, subscribes to the
 * static NamedPipeService event and starts the server on the _OutLookToDravoVelName pipe. The
 * handler forwards only messages from that pipe.
 */
using DravoVel.Framework;
using DravoVel.Framework.NamedPipe;
using System;

namespace DravoVel.Communication.Add_in
{
    public static class OutlookAddinControl
    {
        /// <summary>
        /// Assigned by StartNamedPipeServer and invoked by the event handler, so
        /// StartNamedPipeServer must run before any message arrives.
        /// </summary>
        private static Action<string, string, string> _OutlookDataArrived;

        public static void StartNamedPipeServer(Action<string, string, string> dataArrived)
        {
            Logs.Log("OutlookAddinControl StartNamedPipeServer");
            _OutlookDataArrived = dataArrived;
            NamedPipeService.ReveivedMessageEvent += NamedPipeService_ReveivedMessageEvent;
            NamedPipeService.StartPipeServerAsync(NamedPipeService._OutLookToDravoVelName);
        }

        private static void NamedPipeService_ReveivedMessageEvent(object? sender, ReveivedMessageEventArgs args)
        {
            Logs.Log("OutlookAddinControl NamedPipeService_ReveivedMessageEvent");
            if (args != null)
            {
                // The static event also fires for other pipes, such as the one PPTAddinControl
                // listens on, so those messages are ignored here.
                if (args.PipeName == NamedPipeService._OutLookToDravoVelName)
                {
                    _OutlookDataArrived.Invoke(args.Id, args.Message, args.PipeName);
                }
            }
        }

        public static void SendMessageToOutlook(string messageId, string message)
        {
            Logs.Log("OutlookAddinControl SendMessageToOutlook");
            NamedPipeService.SendMessageToClientAsync(messageId, message);
        }
    }
}
