/*
 * Does the same job as OutlookAddinControl, but for the _PPTToDravoVelName pipe. It stores the
 * caller's callback, subscribes to the shared static NamedPipeService event and starts that pipe's
 * server. Only matching messages reach the callback, as (id, message, pipe name).
 */
using DravoVel.Framework.NamedPipe;
using DravoVel.Framework;
using System;

namespace DravoVel.Communication.Add_in
{
    public class PPTAddinControl
    {
        /// <summary>
        /// Assigned by StartNamedPipeServer and used by the event handler, so the server must be
        /// started before messages can be forwarded.
        /// </summary>
        private static Action<string, string, string> _PPTDataArrived;

        public static void StartNamedPipeServer(Action<string, string, string> dataArrived)
        {
            Logs.Log("PPTAddinControl StartNamedPipeServer");
            _PPTDataArrived = dataArrived;
            NamedPipeService.ReveivedMessageEvent += NamedPipeService_ReveivedMessageEvent;
            NamedPipeService.StartPipeServerAsync(NamedPipeService._PPTToDravoVelName);
        }

        private static void NamedPipeService_ReveivedMessageEvent(object? sender, ReveivedMessageEventArgs args)
        {
            Logs.Log("PPTAddinControl NamedPipeService_ReveivedMessageEvent");
            if (args != null) 
            {
                // Both add-in controls subscribe to the same static event, so this pipe-name check
                // keeps Outlook-pipe traffic out of this callback.
                if (args.PipeName == NamedPipeService._PPTToDravoVelName)
                {
                    _PPTDataArrived.Invoke(args.Id, args.Message, args.PipeName);
                }
            }
        }

        public static void SendMessageToPPT(string messageId, string message)
        {
            Logs.Log("PPTAddinControl SendMessageToOutlook");
            NamedPipeService.SendMessageToClientAsync(messageId, message);
        }
    }
}
