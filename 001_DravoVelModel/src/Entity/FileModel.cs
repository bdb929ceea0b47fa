/*
 * Selectable file entry in a chat: name, paths, status, modification time and size as text, and an
 * icon type. Only IsChecked raises change notification.
 */
using DravoVel.Framework.Binding;

namespace DravoVel.Model.Entity
{
    public class FileModel : ChatBaseModel
    {
        private bool _isChecked;
        public string FileName { get; set; }

        public string? Path { get; set; }

        public FileStatus Status { get; set; }

        public string ModifyTime { get; set; }

        public string FileSize { get; set; }

        public string? LinkPath { get; set; }

        public string? PreviewPath { get; set; }

        public ChatSelectFileIconType  FileType { get; set; }

        /// <summary>
        /// SetProperty, inherited through ChatBaseModel, raises the notification so a bound
        /// checkbox stays in step.
        /// </summary>
        public bool IsChecked 
        { 
            get 
            {
                return _isChecked;
            } 
            set
            {
                SetProperty(ref _isChecked,value,nameof(IsChecked));
            } 
        }
    }
}
