/*
 * Chat entry type that adds no members to ChatBaseModel.
 */
namespace DravoVel.Model.Entity.Chat.DiskChat
{
    public class ChatAddDiskModel : ChatBaseModel
    {

        public ChatAddDiskModel() { }
    }

}
