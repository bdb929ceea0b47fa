/*
 * Chat card types, each deriving from ChatBaseModel and adding only the fields its card needs.
 * Several carry no members of their own, so only their type sets them apart. Image answers keep
 * ImageInfo items, each holding a thumbnail, raw data and watermarked data for one image.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Documents;
using System.Windows.Media;
using DravoVel.Model.Data;

namespace DravoVel.Model.Entity
{
    public class ChatAnswerDocumentPolishingModel : ChatBaseModel
    {

    }

    public class ChatAnswerDocumentSummaryModel : ChatBaseModel
    {
    }

    /// <summary>
    /// DisableExit is the one property here that goes through SetProperty; the base members carry
    /// the rest of the state.
    /// </summary>
    public class ChatAnswerDualFusionModel : ChatBaseModel
    {
        private bool _disableExit;
        public bool DisableExit
        {
            get => _disableExit;
            set => SetProperty(ref _disableExit, value);
        }
    }

    public class ChatAnswerEmailSummaryModel : ChatBaseModel
    {
    }

    public class ChatAnswerExitDualFusionModel:ChatBaseModel
    {
    }

    public class ChatAnswerExitTemporaryAvatarModel : ChatBaseModel
    {
    }
    
    public class ChatAnswerImageModel : ChatBaseModel
    {
        private string _imagePath;
        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        /// <summary>
        /// BmpImage holds a single ImageInfo, while ThumbImages is an ObservableCollection, so
        /// items added to or removed from it raise collection-change events.
        /// </summary>
        public ImageInfo BmpImage { get; set; }
        public ObservableCollection<ImageInfo> ThumbImages { get; set; }
    }

    /// <summary>
    /// One generated image in several forms: an ImageSource thumbnail, the ImagesInfo record,
    /// string and byte[] image data, and a watermarked string variant.
    /// </summary>
    public class ImageInfo : DravoVel.Framework.Binding.BindableBase
    {
        public ImageSource Thumb { get; set; }
        public ImagesInfo RawData { get; set; }

        public string ImageData { get; set; }

        public byte[] ImageDataBytes { get; set; }

        public string TaskId { get; set; }
        /// <summary>
        /// 有水印图片
        /// </summary>
        public string ImageDataWatermarked { get; set; }

        public string Action { get; set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool? _isSelect = false;
        /// <summary>
        /// IsSelect is nullable and starts at false rather than null, so the null state appears
        /// only when something assigns it.
        /// </summary>
        public bool? IsSelect
        {
            get => _isSelect;
            set => SetProperty(ref _isSelect, value);
        }
    }
    

    /// <summary>
    /// ImageData and Image are both ImageSource values, and only IsShowChatAskImage goes through
    /// SetProperty.
    /// </summary>
    public class ChatAnswerLocalModedl : ChatBaseModel
    {
        private bool? _isShowChatAskImage;
        public ImageSource ImageData { get; set; }
        public ImageSource Image { get; set; }
        public bool? IsShowChatAskImage
        {
            get => _isShowChatAskImage;
            set => SetProperty(ref _isShowChatAskImage, value);
        }
    }

    public class ChatAnswerMeetingInvitationModel:ChatBaseModel
    {
        public string[] Recipients { get; set; }
        public string Subject { get; set; }
        public bool IsShowBotton { get; set; }
    }

    public class ChatAnswerNormalModel : ChatBaseModel
    {
        private FlowDocument _markdownText;
        /// <summary>
        /// FlowDocument is a WPF DispatcherObject, so the document assigned here has to be built
        /// and read on the thread that created it.
        /// </summary>
        public FlowDocument MarkdownText
        {
            get => _markdownText;
            set => SetProperty(ref _markdownText, value);
        }

        private double _markdownHeight;
        /// <summary>
        /// MarkdownHeight is stored next to the document and nothing in this type derives it from
        /// MarkdownText.
        /// </summary>
        public double MarkdownHeight
        {
            get => _markdownHeight;
            set => SetProperty(ref _markdownHeight, value);
        }
    }

    /// <summary>
    /// FileCount is a separate int and is not computed from FileList; whoever fills the list has to
    /// keep the two in step.
    /// </summary>
    public class ChatAnswerRelevantModel : ChatBaseModel
    {
        private List<FileModel> _fileList;
        public List<FileModel> FileList
        {
            get => _fileList;
            set => SetProperty(ref _fileList, value);
        }

        public int FileCount { get; set; }
        public string[] SourceFiles { get; set; }
        public string File { get; set; }
    }

    public class ChatAnswerStoreModel : ChatBaseModel
    {
        public string Url { get; set; }
    }

    public class ChatAnswerTranslationModel : ChatBaseModel
    {
    }

    

    public class ChatAnswerNullModel : ChatBaseModel
    {
    }

    public class ChatAnswerWarnTipsModel : ChatBaseModel
    {
        public string WarnText { get; set; }
    }

    public class ChatAnswerWorkModel : ChatBaseModel
    {
        public string Status { get; set; }
        public string Problem { get; set; }
        public string Schedule { get; set; }
    }

    /// <summary>
    /// AskFiles is an ObservableCollection, unlike the List-based file properties on ChatBaseModel,
    /// so changes to its contents are announced.
    /// </summary>
    public class ChatAskNormalModel : ChatBaseModel
    {
        private bool? _isShowChatAskImage;
        public ObservableCollection<FileModel> AskFiles { get; set; }
        public ImageSource Image { get; set; }
        public bool? IsShowChatAskImage
        {
            get => _isShowChatAskImage;
            set => SetProperty(ref _isShowChatAskImage, value);
        }
    }

    public class EvritraIDLoginModel : ChatBaseModel
    {
    }
}
