/*
 * Holds a chat message status and a cloud session identifier.
 */
using DravoVel.Model.Entity;

namespace DravoVel.ViewModel.Global
{
    public class ChatManager
    {
        public ChatMessageStatus Status { get; set; }
        public string CloudSessionId { get; set; }
    }

}
