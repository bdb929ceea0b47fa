/*
 * Base bindable state for every chat card, plus a temporary-avatar card and a resolved-widget
 * card. Text, end state, first-session and tips flags, grouping counters, file lists, device info
 * and the two switches go through SetProperty on BindableBase. The ids, language, intention, cloud
 * and safety data are plain auto-properties. _isFirstSession, _device and _isTipsCard are public
 * fields, so writing them directly skips SetProperty.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace DravoVel.Model.Entity
{
    public class ChatBaseModel : DravoVel.Framework.Binding.BindableBase
    {
        private string _chatText;
        private string _problemChatText;
        private bool? _isCheckedPreview = false;

        private bool _isShowOperatorButton;
        private bool _isEnd;

        private bool _isValidResp;

        private bool _isLast;
        /// <summary>
        /// Public backing field for IsFirstSession; assigning it directly changes the value without
        /// going through SetProperty.
        /// </summary>
        public bool _isFirstSession = false;

        private bool _hasRelevant;

        private int _chatTotalCount;
        private int _chatNoInGroup;

        private List<FileModel> _files;
        private List<FileModel> _relevantFiles;

        public string ChatText
        {
            get => _chatText;
            set => SetProperty(ref _chatText, value);
        }

        public string ProblemChatText
        {
            get => _problemChatText;
            set => SetProperty(ref _problemChatText, value);
        }

        /// <summary>
        /// The getter is true only when both the stored flag and IsEnd are true. For example, a
        /// stored true with IsEnd false reads as false, and setting IsEnd to true later makes it
        /// read true.
        /// </summary>
        public bool IsShowOperatorButton
        {
            get => _isShowOperatorButton && IsEnd;
            set => SetProperty(ref _isShowOperatorButton, value);
        }

        public bool IsEnd
        {
            get => _isEnd;
            set => SetProperty(ref _isEnd, value);
        }

        public bool IsValidResp
        {
            get => _isValidResp;
            set => SetProperty(ref _isValidResp, value);
        }

        public bool IsLast
        {
            get => _isLast;
            set => SetProperty(ref _isLast, value);
        }

        public bool? IsCheckedPreview
        {
            get => _isCheckedPreview;
            set => SetProperty(ref _isCheckedPreview, value);
        }

        public string SentenceId { get; set; }

        public ChatType ChatType { get; set; }

        /// <summary>
        /// The background starts as Colors.White, so each card has an opaque white color until one
        /// is assigned.
        /// </summary>
        private Color _freeChatBackGround = Colors.White;
        public Color FreeChatBackGround
        {
            get => _freeChatBackGround;
            set => SetProperty(ref _freeChatBackGround, value);
        }

        public bool IsFirstSession
        {
            get => _isFirstSession;
            set => SetProperty(ref _isFirstSession, value);
        }

        public bool UseDeviceSuggestion { get; set; }
        public string DeviceSuggestionText { get; set; }

        /// <summary>
        /// 多聊结合，设备建议
        /// </summary>
        public string DeviceSuggestionContent { get; set; }

        public bool HasRelevant
        {
            get => _hasRelevant;
            set => SetProperty(ref _hasRelevant, value);
        }

        public string ChatGroupID { get; set; }

        /// <summary>
        /// ChatTotalCount and ChatNoInGroup are set independently, and nothing here checks that the
        /// position stays within the total for its ChatGroupID.
        /// </summary>
        public int ChatTotalCount
        {
            get => _chatTotalCount;
            set => SetProperty(ref _chatTotalCount, value);
        }

        public int ChatNoInGroup
        {
            get => _chatNoInGroup;
            set => SetProperty(ref _chatNoInGroup, value);
        }

        /// <summary>
        /// Files and RelavantFiles are plain Lists: replacing a list notifies through SetProperty,
        /// but editing its contents does not.
        /// </summary>
        public List<FileModel> Files
        {
            get => _files;
            set => SetProperty(ref _files, value);
        }

        public List<FileModel> RelavantFiles
        {
            get => _relevantFiles;
            set => SetProperty(ref _relevantFiles, value);
        }


        public bool IsRegenerate { get; set; }

        public string[] EmailFilePaths { get; set; }
        public string DeviceLanguage { get; set; }

        /// <summary>
        /// Cloud use defaults to false unless the creator sets it.
        /// </summary>
        public bool IsUseCloud { get; set; } = false;

        public DravoVel.Model.Data.Resp.SafetyResp Safety { get; set; }

        public string Intention { get; set; }

        /// <summary>
        /// Public backing field for Device; direct writes bypass SetProperty.
        /// </summary>
        public DravoVel.Model.Entity.Device.DeviceInfo _device;

        public DravoVel.Model.Entity.Device.DeviceInfo Device
        {
            get => _device;
            set => SetProperty(ref _device, value);
        }

        private bool _subSwitch = false;
        public bool SubSwitch
        {
            get => _subSwitch;
            set => SetProperty(ref _subSwitch, value);
        }


        private bool _playSwitch = false;
        public bool PlaySwitch
        {
            get => _playSwitch;
            set => SetProperty(ref _playSwitch, value);
        }

        /// <summary>
        /// Public backing field for IsTipsCard, starting false; direct writes bypass SetProperty.
        /// </summary>
        public bool _isTipsCard = false;
        public bool IsTipsCard
        {
            get => _isTipsCard;
            set => SetProperty(ref _isTipsCard, value);
        }
    }
    /// <summary>
    /// Temporary-avatar card state. Countdown starts at 3, the loading-avatar and leave-the-room
    /// flags start shown, and the tip, recording, virtual-avatar and leave-the-avatar flags start
    /// hidden. Each flag goes through SetProperty.
    /// </summary>
    public class ChatTemporaryAvatarModel : ChatBaseModel
    {
        public string TemporaryAvatar { get; set; }

        private int _countdown = 3;
        public int Countdown
        {
            get => _countdown;
            set => SetProperty(ref _countdown, value);
        }

        private bool _isShowLoadingAvatar = true;
        public bool IsShowLoadingAvatar
        {
            get => _isShowLoadingAvatar;
            set => SetProperty(ref _isShowLoadingAvatar, value);
        }

        private bool _isShowTemporaryAvatarTip = false;
        public bool IsShowTemporaryAvatarTip
        {
            get => _isShowTemporaryAvatarTip;
            set => SetProperty(ref _isShowTemporaryAvatarTip, value);
        }

        

        private bool _isShowLeaveTheRoom = true;
        public bool IsShowLeaveTheRoom
        {
            get => _isShowLeaveTheRoom;
            set => SetProperty(ref _isShowLeaveTheRoom, value);
        }

        private bool _isShowRecording = false;
        public bool IsShowRecording
        {
            get => _isShowRecording;
            set => SetProperty(ref _isShowRecording, value);
        }

        private bool _isShowUsingVirtualAvatar = false;
        public bool IsShowUsingVirtualAvatar
        {
            get => _isShowUsingVirtualAvatar;
            set => SetProperty(ref _isShowUsingVirtualAvatar, value);
        }

        private bool _isShowLeaveTheAvatar = false;
        public bool IsShowLeaveTheAvatar
        {
            get => _isShowLeaveTheAvatar;
            set => SetProperty(ref _isShowLeaveTheAvatar, value);
        }
    }
    /// <summary>
    /// Resolved is a plain auto-property and is set without going through SetProperty.
    /// </summary>
    public class ChatWidgetResolvedModel : ChatBaseModel
    {
        public bool Resolved { get; set; }
    }
}
