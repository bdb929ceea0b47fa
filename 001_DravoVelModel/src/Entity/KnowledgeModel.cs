/*
 * One knowledge-base document or folder for display: name, paths, edit date, status and selection
 * state. IsImage and DocumentType are worked out from the extension of DocumentPath each time they
 * are read. IsSelectedItem, IsEnabled, IsMutilMode and DocumentStatus notify bindings when they
 * change. The two worked-out properties raise no notification, so a view sees the effect of a new
 * DocumentPath only when it reads them again.
 */
using DravoVel.Framework.Binding;
using DravoVel.Model.Data;
using System;
using System.IO;

namespace DravoVel.Model.Entity
{
    public class KnowledgeModel : BindableBase
    {
        private bool _isImage;
        /// <summary>
        /// The extension is lower-cased before matching, so "photo.JPG" counts as an image. An
        /// empty or null path skips the check entirely.
        /// </summary>
        public bool IsImage 
        {
            get 
            {
                if (string.IsNullOrEmpty(DocumentPath) == false)
                {
                    var type =Path.GetExtension(DocumentPath).ToLower();

                    switch (type)
                    {                       
                        case ".jpg":
                        case ".jpeg":
                        case ".png":
                        case ".bmp":
                        case ".gif":
                            // Only the true case is written back. Once a read stores true, later
                            // reads keep returning true even if DocumentPath changes to a
                            // non-image. For any other extension the getter returns whatever was
                            // last stored or set, which is false by default.
                            _isImage = true;
                            break;
                    }
                }
               
                return _isImage;
            }
            // The setter only stores the value, with no notification. The next read can still
            // overwrite it with true when the path is an image.
            set => _isImage = value; 
        }

        public string DocumentName { get; set; }

        public string DocumentPath { get; set; }

        public string DocumentLinkPath { get; set; }

        private int _documentStatus;
        public int DocumentStatus
        {
            get
            {
                return _documentStatus;
            }
            set
            {
                SetProperty(ref _documentStatus, value, "DocumentStatus");
            }
        }

        public string DocumentEditeDate { get; set; }

        private bool _isselected;
        public bool IsSelectedItem
        {
            get { return _isselected; }
            set
            {
                SetProperty(ref _isselected, value, "IsSelectedItem");
            }
        }

        /// <summary>
        /// Starts true, so a new entry is enabled until something turns it off.
        /// </summary>
        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value, "IsEnabled"); }
        }

        private int _documentType;
        /// <summary>
        /// Maps the lower-cased extension to a DocumentTypeEnum value stored as int. For example,
        /// "Report.DOCX" gives ".docx" and so Doc, and ".csv" counts as Txt.
        /// </summary>
        public int DocumentType 
        {
            get 
            {
                if (string.IsNullOrEmpty(DocumentPath) == false)
                {
                    var type = Path.GetExtension(DocumentPath).ToLower();

                    switch (type)
                    {
                        case ".txt":
                        case ".csv":
                            _documentType = (int)DocumentTypeEnum.Txt;
                            break;
                        case ".doc":
                        case ".docx":
                            _documentType = (int)DocumentTypeEnum.Doc;
                            break;
                        case ".xls":
                        case ".xlsx":
                            _documentType = (int)DocumentTypeEnum.Excel;
                            break;
                        case ".ppt":
                        case ".pptx":
                            _documentType = (int)DocumentTypeEnum.Ppt;
                            break;
                        case ".zip":
                            _documentType = (int)DocumentTypeEnum.Zip;
                            break;
                        case ".png":
                        case ".jpg":
                        case ".bmp":
                        case ".gif":
                        case ".jpeg":
                            _documentType = (int)DocumentTypeEnum.image;
                            break;
                        case ".mp4":
                        case ".avi":
                        case ".wmv":
                            _documentType = (int)DocumentTypeEnum.video;
                            break;
                        case ".mp3":
                        case ".wav":
                            _documentType = (int)DocumentTypeEnum.sound;
                            break;
                        case ".pdf":
                            _documentType = (int)DocumentTypeEnum.pdf;
                            break;
                        case ".msg":
                            _documentType = (int)DocumentTypeEnum.msg;
                            break;
                    }
                }
          
                   // An unlisted extension, an empty path or a path with no extension leaves the
                   // stored value untouched. The result is then the last mapped or set value, or 0
                   // if there was none.
                   return _documentType;
            }
            // As with IsImage, a value set here holds only until a read finds a listed extension.
            set => _documentType = value; 
        }


        private bool _isMutilMode;
        public bool IsMutilMode
        {
            get
            { return _isMutilMode; }

            set
            {
                SetProperty(ref _isMutilMode, value, "IsMutilMode");
            }
        }
        public bool IsDirectoryType { get; set; }

        /// <summary>
        /// These three plain properties start null and do not notify bindings.
        /// </summary>
        public string previewPath { get; set; } = null;

        public string ParentFolderPath { get; set; } = null;

        public string ErrorDescription { get; set; } = null;
    }
}
