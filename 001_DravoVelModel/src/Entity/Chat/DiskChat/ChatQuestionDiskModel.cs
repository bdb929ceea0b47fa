/*
 * View models for cloud-disk chat entries. Most extend ChatBaseModel and route their setters
 * through SetProperty; ChatBuyModel adds nothing. ChatShopInfoModel owns a collection of
 * ShopInfoModel items, which extend BindableBase directly.
 */
using DravoVel.Framework.Binding;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace DravoVel.Model.Entity.Chat.DiskChat
{
    // 与云盘相关的问题

    //百应服务
    public class ChatBaiyingServiceModel : ChatBaseModel
    {
        /// <summary>
        /// ChatOnlineModel declares the same three members; the two classes share nothing beyond
        /// ChatBaseModel, so a change to one must be repeated in the other.
        /// </summary>
        private string _chatBaiyingText;
        public string ChatBaiyingText
        {
            get { return _chatBaiyingText; }
            // SetProperty gets the field by ref and updates the backing value through it.
            set { SetProperty(ref _chatBaiyingText, value); }
        }

        private string _chatLaterText;
        public string ChatLaterText
        {
            get { return _chatLaterText; }
            set { SetProperty(ref _chatLaterText, value); }
        }

        /// <summary>
        /// The string fields here have no initializer and start null; this bool starts false.
        /// </summary>
        private bool _isDownload;
        public bool IsDownload
        {
            get { return _isDownload; }
            set { SetProperty(ref _isDownload, value); }
        }

    }

    // 购卖空间
    public class ChatBuyModel : ChatBaseModel
    {

    }

    //联机转换模型
    public class ChatOnlineModel : ChatBaseModel
    {
        private string _chatBaiyingText;
        public string ChatBaiyingText
        {
            get { return _chatBaiyingText; }
            set { SetProperty(ref _chatBaiyingText, value); }
        }

        private string _chatLaterText;
        public string ChatLaterText
        {
            get { return _chatLaterText; }
            set { SetProperty(ref _chatLaterText, value); }
        }

        private bool _isDownload;
        public bool IsDownload
        {
            get { return _isDownload; }
            set { SetProperty(ref _isDownload, value); }
        }

    }

    //订单信息
    public class ChatOrderInfoModel : ChatBaseModel
    {
        /// <summary>
        /// A plain auto-property that does not go through SetProperty, unlike the other members of
        /// this class.
        /// </summary>
        public string ServiceName { get; set; }
        private string _serviceContent;
        public string ServiceContent
        {
            get { return _serviceContent; }
            set { SetProperty(ref _serviceContent, value); }
        }

        private string _serviceAddr;
        public string ServiceAddr
        {
            get { return _serviceAddr; }
            set { SetProperty(ref _serviceAddr, value); }
        }

        private string _serviceTime;
        public string ServiceTime
        {
            get { return _serviceTime; }
            set { SetProperty(ref _serviceTime, value); }
        }

        private string _servicePhone;
        public string ServicePhone
        {
            get { return _servicePhone; }
            set { SetProperty(ref _servicePhone, value); }
        }

    }

    //查询关联问云盘(需要label显示：已使用/总共)
    public class ChatQuestionDiskModel : ChatBaseModel
    {
        /// <summary>
        /// Used and total amounts are held as strings, so any units or formatting arrive already
        /// applied, and no ratio is computed here.
        /// </summary>
        private string _use;
        public string Use
        {
            get { return _use; }
            set { SetProperty(ref _use, value); }
        }

        private string _total;
        public string Total
        {
            get { return _total; }
            set { SetProperty(ref _total, value); }
        }


        /// <summary>
        /// Also a string; a binding that needs a number must convert it.
        /// </summary>
        private string _progressBarValue;
        public string ProgressBarValue
        {
            get { return _progressBarValue; }
            set { SetProperty(ref _progressBarValue, value); }
        }

        /// <summary>
        /// Despite its name it is a bool?, so it has three states, with null as the initial value.
        /// </summary>
        private bool? _progressBarHeightValue;
        public bool? ProgressBarHeightValue
        {
            get { return _progressBarHeightValue; }
            set { SetProperty(ref _progressBarHeightValue, value); }
        }
    }

    //查询关联问店铺信息和卡片关系 传入图片和本地路径
    public class ChatShopInfoModel : ChatBaseModel
    {
        public ChatShopInfoModel()
        {
            // Created in the constructor, so the collection is not null right after construction;
            // the plain setter can still replace it.
            ShopInfoModelCollection = new ObservableCollection<ShopInfoModel>();
        }
        public ObservableCollection<ShopInfoModel> ShopInfoModelCollection { get; set; }
    }

    /// <summary>
    /// Extends BindableBase rather than ChatBaseModel; only IsShopShow goes through SetProperty,
    /// and the other five are plain auto-properties.
    /// </summary>
    public class ShopInfoModel : BindableBase
    {
        /// <summary>
        /// ImageSource is a WPF media type, which ties this model to WPF.
        /// </summary>
        public ImageSource    ShopImage    { get; set; }
        public string ShopName     { get; set; }
        public string ShopDistance { get; set; }
        public string Address      { get; set; }
        public string Phone        { get; set; }

        /// <summary>
        /// Starts false rather than null, though the type allows null.
        /// </summary>
        private bool? _isShopShow = false;
        public bool? IsShopShow
        {
            get { return _isShopShow; }
            set { SetProperty(ref _isShopShow, value); }
        }
    }
}
