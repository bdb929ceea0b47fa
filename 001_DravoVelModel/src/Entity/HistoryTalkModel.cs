/*
 * One chat-history entry: a name, an Sid and the SentenceList session records. Only
 * IsOpenDeleteChatHistoryDialog goes through SetProperty; HistoryName, Sid, IsCheckHistory and
 * IsCurrentChat write their fields directly, so changing them raises nothing through that path.
 */
using System.Collections.Generic;
using DravoVel.Model.Data;

namespace DravoVel.Model.Entity
{
    public class HistoryTalkModel : DravoVel.Framework.Binding.BindableBase
    {
        private string _historyName;
        private string _sid;
        private bool _isOpenDeleteChatHistoryDialog;
        private bool _isCkeckHistory;
        private bool _isCurrentChat;
        public string HistoryName
        {
            get => _historyName;
            set => _historyName = value;
        }
        public string Sid
        {
            get => _sid;
            set => _sid = value;
        }

        public bool IsOpenDeleteChatHistoryDialog
        {
            get => _isOpenDeleteChatHistoryDialog;
            set => SetProperty(ref _isOpenDeleteChatHistoryDialog, value);
        }
        public List<SentenceList> SessionList { get; set; }

        public bool IsCheckHistory
        {
            get => _isCkeckHistory;
            set => _isCkeckHistory = value;
        }

        public bool IsCurrentChat
        {
            get => _isCurrentChat;
            set => _isCurrentChat = value;
        }

    }
}
