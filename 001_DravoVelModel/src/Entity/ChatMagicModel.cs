/*
 * Chat item that adds a file list, a single file path, a widget name and answer text to
 * ChatBaseModel.
 */
using System.Collections.Generic;

namespace DravoVel.Model.Entity
{
    public class ChatMagicModel : ChatBaseModel
    {
        private List<string> _fileList;
        /// <summary>
        /// Assigning a new list goes through SetProperty, but adding to or removing from the
        /// List&lt;string&gt; itself raises no collection-change events.
        /// </summary>
        public List<string> FileList
        {
            get => _fileList;
            set => SetProperty(ref _fileList, value);
        }
        public string File { get; set; }

        private string _widgetName;
        public string WidgetName
        {
            get => _widgetName;
            set => SetProperty(ref _widgetName, value);
        }

        

        private string _anwserText;
        public string AnwserText
        {
            get => _anwserText;
            set => SetProperty(ref _anwserText, value);
        }
        

    }
}
