/*
 * Adds no members to ChatBaseModel; only its type differs.
 */
namespace DravoVel.Model.Entity.Chat
{
    public class ChatAnswerLocalModelCloseModel : ChatBaseModel
    {
        public ChatAnswerLocalModelCloseModel() : base() { }
    }
}
