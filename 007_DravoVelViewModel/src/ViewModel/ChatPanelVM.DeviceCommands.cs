/*
 * Holds the chat panel's bindable state and turns device actions into DeviceReq messages sent
 * through ChatBusiness.DeviceCommand. Every request gets its PEData from SetDeviceData, which
 * wraps a type string. Only the internal support-state query type also carries a content block of
 * five flags. Toggle and checkbox commands choose the enable or disable type from the bound
 * model's Status. SendDeviceCommand maps a chat message to an action key and also updates the
 * conversation list, while Notify_UpdateShowPEToDevice answers an aggregator event and reuses one
 * stored Lid. InitializeDeviceCommand must run before any of these commands or that event can be
 * used.
 */
namespace DravoVel.ViewModel.ViewModel
{
    using DravoVel.ViewModel.Business;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using DravoVel.Assist.Helper;
    using DravoVel.Assist.LocalPlayer;
    using DravoVel.Framework.Command;
    using DravoVel.Framework.Configuration;
    using DravoVel.Framework.Notify;
    using DravoVel.Localization;
    using DravoVel.Model;
    using DravoVel.Model.Data;
    using DravoVel.Model.Entity;
    using DravoVel.Model.Entity.Device;
    using DravoVel.ViewModel.Global;
    using DravoVel.ViewModel.Helper;
    using DravoVel.Communication.LSM;
    using System.Windows.Documents;
    using System.Net.Http;
    using System.Windows.Media.Animation;
    using FileMode = System.IO.File;
    using Windows.UI.Input.Inking.Analysis;
    using System.Windows.Media.TextFormatting;
    using Windows.UI.Notifications;
    using Window = System.Windows.Window;
    using Task = System.Threading.Tasks.Task;
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;
    using System.Collections.Concurrent;

  
   


    public partial class ChatPanelVM : VMBase
    {
        #region Attribute


        /// <summary>
        /// 是否使用云端
        /// </summary>
        public bool IsUseCloudMark
        {
            get { return _isUseCloudMark; }
            set
            {
                // The body runs only on a real change, so assigning the current mode again neither
                // stops audio, nor shows the tip, nor resets the welcome text.
                if (_isUseCloudMark != value)
                {
                    SetProperty(ref _isUseCloudMark, value);
                    // Raised by hand so bindings on IsShowAnnex re-read it when the mode flips;
                    // that property's own setter is not called here.
                    OnPropertyChanged("IsShowAnnex");
                    //结束语音
                    WaveInHelper.GetInstance().StopRecording();
                    WaveOutHelper.GetInstance().StopWaveOut(true);
                    //显示提示
                    if (value && !AppConfiguration.Instance.IsNoTipsSwitchCloud)
                    {
                        // The tip appears only when switching to cloud and the configuration has
                        // not turned such tips off; switching back to local shows none.
                        VMLocator.Instance.OnShowSwitchCloudTips();
                    }
                    //添加欢迎内容
                    if (value == true)
                    {
                        WelcomePageWordName = StringResources.Cloud_Win_Tip_Cloud;
                    }
                    else
                    {
                        WelcomePageWordName = StringResources.AnswerMode;
                    }
                }
            }
        }
        /// <summary>
        /// 父容器的最大高度
        /// </summary>
        public double DockTopMaxHeight
        {
            get { return _DockTopMaxHeight; }
            set { SetProperty(ref _DockTopMaxHeight, value); }
        }
        /// <summary>
        /// 欢迎页面的名称，字数变化AI NoW等
        /// </summary>
        public string WelcomePageWordName
        {
            get { return _welcomePageWordName; }
            set { SetProperty(ref _welcomePageWordName, value); }
        }
        /// <summary>
        /// 滚动聊天记录至最底部
        /// </summary>
        public bool IsScrollToEnd
        {
            get { return _isScrollToEnd; }
            set { SetProperty(ref _isScrollToEnd, value); }
        }
        /// <summary>
        /// 聊天状态
        /// </summary>
        public ChatMessageStatus ChatStatus
        {
            get { return _chatStatus; }
            set
            {
                // The shared ChatManager status is written before SetProperty and on every
                // assignment, even when the value is unchanged, so it always mirrors the last
                // value set here.
                StateManager.ChatManager.Status = value;
                SetProperty(ref _chatStatus, value);
            }
        }
        /// <summary>
        /// 聊天集合
        /// </summary>
        public ObservableCollection<ChatBaseModel> Conversations
        {
            get { return _conversations; }
            set { SetProperty(ref _conversations, value); }
        }
        /// <summary>
        /// 发送框文案高度
        /// </summary>
        public double InputHight
        {
            get { return _inputHight; }
            set { SetProperty(ref _inputHight, value); }
        }
        /// <summary>
        /// 发送框文案
        /// </summary>
        public string InputText
        {
            get { return _inputText; }
            set { SetProperty(ref _inputText, value); }
        }
        /// <summary>
        /// 答案导图路径
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { SetProperty(ref _filePath, value); }
        }
        /// <summary>
        /// 主聊天界面点击的答案
        /// </summary>
        public ChatBaseModel AnswerDetailModel
        {
            get { return _answerDetailModel; }
            set { SetProperty(ref _answerDetailModel, value); }
        }
        /// <summary>
        /// 相关推介
        /// </summary>
        public List<FileModel> RelativeFiles
        {
            get { return _relativeFiles; }
            set { SetProperty(ref _relativeFiles, value); }
        }

        /// <summary>
        /// Created and wired to Timer_Tick by InitialTempAvatarTimer; the countdown and cancel
        /// handlers stop it and need that method to have run first, or they hit a null reference.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// 判断是Leave The Room 或者 倒计时
        /// </summary>
        private string temporaryAvatarType;

        /// <summary>
        /// XX查看中按钮开关
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }
        /// <summary>
        /// 聊天框初始化加载成功
        /// </summary>
        public bool IsInitChat
        {
            get { return _isInitChat; }
            set { SetProperty(ref _isInitChat, value); }
        }
        /// <summary>
        /// 本地文件列表
        /// </summary>
        public ObservableCollection<FileModel> LocalFileListData
        {
            get { return _localFileListData; }
            set { SetProperty(ref _localFileListData, value); }
        }
        /// <summary>
        /// 在发送框上面是否显示文件列表
        /// </summary>
        public bool IsShowLocalFileList
        {
            get { return _isShowLocalFileList; }
            set { SetProperty(ref _isShowLocalFileList, value); }
        }
        /// <summary>
        /// 正在生成的动效
        /// </summary>
        public string GeneratingName
        {
            get { return _generatingName; }
            set { SetProperty(ref _generatingName, value); }
        }
        /// <summary>
        /// 意图和渲染区分
        /// </summary>
        public ChatIntention ChatIntention
        {
            get { return _chatIntention; }
            set { SetProperty(ref _chatIntention, value); }
        }
        /// <summary>
        /// 是否展示图片
        /// </summary>
        public bool IsShowImage
        {
            get { return _isShowImage; }
            set { SetProperty(ref _isShowImage, value); }
        }
        /// <summary>
        /// 是否展示附件
        /// </summary>
        public bool IsShowAnnex
        {
            get { return _isShowAnnex; }
            set { SetProperty(ref _isShowAnnex, value); }
        }
        /// <summary>
        /// 是否显示超字数length文案
        /// </summary>
        public bool IsShowMaxLength
        {
            get { return _isShowMaxLength; }
            set { SetProperty(ref _isShowMaxLength, value); }
        }
        /// <summary>
        /// 是否可以发送消息
        /// </summary>
        public bool IsEnableSend
        {
            get { return _isEnableSend; }
            set { SetProperty(ref _isEnableSend, value); }
        }
        /// <summary>
        /// 发送消息框的图片
        /// </summary>
        public ImageSource BitmapImage
        {
            get { return _bmpImage; }
            set { SetProperty(ref _bmpImage, value); }
        }
        /// <summary>
        /// 图片压缩后的base64
        /// </summary>
        public string Thumb
        {
            get { return _thumb; }
            set { SetProperty(ref _thumb, value); }
        }


        #endregion

        #region OnDevice
        /// <summary>
        /// 开关杜比
        /// </summary>
        public RelayCommand<ChatAnswerDeviceDolbyModel> SwitchDolbyDeviceCommand { get; set; }
        /// <summary>
        /// Status true picks BindTypeEnable and sets DolbyIsenabled; false, null or a missing
        /// MainToggleButton picks BindTypeDisable. With no toggle at all the type passed on is
        /// null, which SetDeviceData stores as a null VantageType. The returned task is not
        /// awaited.
        /// </summary>
        private void OnSwitchDolbyDeviceCommand(ChatAnswerDeviceDolbyModel chatAnswerDeviceDolby)
        {
            if (chatAnswerDeviceDolby.MainToggleButton?.Status == true)
            {
                DolbyIsenabled = true;
                // Each request gets a fresh GUID Lid, unlike Notify_UpdateShowPEToDevice, which
                // reuses one stored Lid.
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(chatAnswerDeviceDolby.MainToggleButton?.BindTypeEnable),

                    DeviceLanguage = chatAnswerDeviceDolby.DeviceLanguage

                });
            }
            else
            {
                DolbyIsenabled = false;
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(chatAnswerDeviceDolby.MainToggleButton?.BindTypeDisable),

                    DeviceLanguage = chatAnswerDeviceDolby.DeviceLanguage
                });
            }

        }


        /// <summary>
        /// Dolby - Unlock VoIP Optimization
        /// </summary>
        public RelayCommand<ChatAnswerDeviceDolbyModel> ChatSelectVoIPCommand { get; set; }
        /// <summary>
        /// Same enable/disable choice as the Dolby switch, driven by the VoIP optimization checkbox
        /// instead; DolbyIsenabled is left unchanged here.
        /// </summary>
        private void OnChatSelectVoIPCommand(ChatAnswerDeviceDolbyModel chatAnswerImage)
        {
            if (chatAnswerImage.VoIPOptimizationCheckbox?.Status == true)
            {
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(chatAnswerImage.VoIPOptimizationCheckbox?.BindTypeEnable),
                    DeviceLanguage = chatAnswerImage.DeviceLanguage
                });

            }
            else
            {
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(chatAnswerImage.VoIPOptimizationCheckbox?.BindTypeDisable),
                    DeviceLanguage = chatAnswerImage.DeviceLanguage

                });
            }
        }


        /// <summary>
        /// 多选
        /// </summary>
        public RelayCommand<ModelList> CheckDolbyCommand { get; set; }
        /// <summary>
        /// The selected list is kept in _chatAnswerDeviceList before sending; the request carries
        /// only the list's BindType and, unlike the other commands, no DeviceLanguage.
        /// </summary>
        private void OnCheckDolbyCommand(ModelList chatAnswerDeviceList)
        {

            _chatAnswerDeviceList = chatAnswerDeviceList;
            ChatBusiness.DeviceCommand(new DeviceReq()
            {
                Lid = Guid.NewGuid().ToString(),
                PEData = SetDeviceData(chatAnswerDeviceList.BindType)

            });
        }




        /// <summary>
        /// USB
        /// </summary>
        public RelayCommand<ChatAnswerDeviceUSBModel> SwitchDeviceUSBCommand { get; set; }
        /// <summary>
        /// Status is read directly on the USB model rather than on a child control; only true
        /// selects the enable type.
        /// </summary>
        private void OnSwitchDeviceUSBCommand(ChatAnswerDeviceUSBModel deviceUSBSwitchModel)
        {

            if (deviceUSBSwitchModel.Status == true)
            {
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(deviceUSBSwitchModel.BindTypeEnable),
                    DeviceLanguage = deviceUSBSwitchModel.DeviceLanguage
                });
            }
            else
            {
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(deviceUSBSwitchModel.BindTypeDisable),
                    DeviceLanguage = deviceUSBSwitchModel.DeviceLanguage
                });
            }

        }
        /// <summary>
        /// 多选
        /// </summary>
        public RelayCommand<ChatAnswerDeviceUSBModel> ChatSelectUSBCommand { get; set; }
        /// <summary>
        /// Reads the VoIPOptimizationCheckbox child of the USB model, so a model without that
        /// checkbox always sends the disable branch with a null type.
        /// </summary>
        private void OnChatSelectUSBCommand(ChatAnswerDeviceUSBModel chatAnswerImage)
        {
            if (chatAnswerImage.VoIPOptimizationCheckbox?.Status == true)
            {
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(chatAnswerImage.VoIPOptimizationCheckbox?.BindTypeEnable),
                    DeviceLanguage = chatAnswerImage.DeviceLanguage
                });

            }
            else
            {
                ChatBusiness.DeviceCommand(new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    PEData = SetDeviceData(chatAnswerImage.VoIPOptimizationCheckbox?.BindTypeDisable),
                    DeviceLanguage = chatAnswerImage.DeviceLanguage
                });
            }
        }

        #endregion

        #region DeviceInitialize
        public bool IsShowUsingVirtualAvatar { get => _isShowUsingVirtualAvatar; set => SetProperty(ref _isShowUsingVirtualAvatar, value); }

        /// <summary>
        /// Every command property assigned here stays null until this runs. It also subscribes
        /// Notify_UpdateShowPEToDevice, so that handler receives the type string published with the
        /// event.
        /// </summary>
        private void InitializeDeviceCommand()
        {
            EnableCommand = new RelayCommand<ChatAnswerDeviceModel>(OnEnableCommand);
            ConfirmPerformanceCommand = new RelayCommand<ChatAnswerDeviceListPerformanceModel>(OnConfirmPerformanceCommand);
            CheckFileAddInputCommand = new RelayCommand<ModelList>(OnCheckFileAddInputCommand);
            SwitchDeviceCommand = new RelayCommand<ChatAnswerDeviceSwitchModel>(OnSwitchDeviceCommand);
            DeviceSuggestionCommand = new RelayCommand(OnDeviceSuggestionCommand);
            SwitchDolbyDeviceCommand = new RelayCommand<ChatAnswerDeviceDolbyModel>(OnSwitchDolbyDeviceCommand);
            ChatSelectVoIPCommand = new RelayCommand<ChatAnswerDeviceDolbyModel>(OnChatSelectVoIPCommand);
            SwitchDeviceUSBCommand = new RelayCommand<ChatAnswerDeviceUSBModel>(OnSwitchDeviceUSBCommand);
            ChatSelectUSBCommand = new RelayCommand<ChatAnswerDeviceUSBModel>(OnChatSelectUSBCommand);
            CheckDolbyCommand = new RelayCommand<ModelList>(OnCheckDolbyCommand);
            EventAggregator.Instance.Subscribe<string>("Notify_UpdateShowPEToDevice", Notify_UpdateShowPEToDevice);
        }
        #endregion

        #region Chat bussiness
        /// <summary>
        /// Attachments come from the cloud list in cloud mode and from the local list otherwise.
        /// They are copied into a new collection, so later changes to the source list do not alter
        /// this ask. The image flag simply follows whether BitmapImage is set.
        /// </summary>
        private ChatAskNormalModel CreateChatRequestData(string requstMsg)
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM CreateChatRequestData");

            ChatAskNormalModel chatAskNormal = new ChatAskNormalModel();
            //聊天web上传文件处理
            if (IsUseCloudMark)
            {
                chatAskNormal = new ChatAskNormalModel
                {
                    AskFiles = new ObservableCollection<FileModel>(CloudFileListData),
                    ChatText = requstMsg,
                    Image = BitmapImage,
                };
            }
            else
            {
                chatAskNormal = new ChatAskNormalModel
                {
                    AskFiles = new ObservableCollection<FileModel>(LocalFileListData),
                    ChatText = requstMsg,
                    Image = BitmapImage,
                };
            }
            if (BitmapImage != null)
            {
                chatAskNormal.IsShowChatAskImage = true;
            }
            else
            {
                chatAskNormal.IsShowChatAskImage = false;
            }
            return chatAskNormal;
        }
        /// <summary>
        /// 如果是设备类型发送指令
        /// </summary>
        private async Task SendDeviceCommand(string _isPEDevice)
        {
           
            //更换背景，增加参数
            if (_isPEDevice == StringResources.ChatTemplate_Ultimate_Performance)
            {
                // Each known template text maps to one action key by exact equality with the
                // localized resource string. Text in another language, or with any edit, falls
                // through to the image-to-image action.
                _action = "power_power_modes_set_beast";
            }
            else if (_isPEDevice == StringResources.ChatTemplate_Ultimate_Performance_BatteryEnergy)
            {
                _action = "power_power_modes_set_energy_saving";
            }
            else if (_isPEDevice == StringResources.ChatTemplate_Ultimate_Performance_BatteryFastCharging)
            {
                _action = "battery_modes_set_rapid_charge";

            }
            else if (_isPEDevice == StringResources.ChatTemplate_Open_Machine)
            {
                _action = "power_flip_to_start_set_enable";
            }
            else if (_isPEDevice == StringResources.ChatTemplate_SoftEyeProtection)
            {
                _action = "display_eye_care_mode_set_enable";

            }
            else if (_isPEDevice == StringResources.InputBox_SetDesktopWallpaperTip)
            {
                _action = "device_control_set_wallpaper";
            }
            else
            {
                // Example: a message equal to ChatTemplate_SoftEyeProtection yields
                // display_eye_care_mode_set_enable; any free prompt yields
                // device_control_image_to_image, the only action that opens a pending cloud reply
                // below.
                _action = "device_control_image_to_image";
            }
            // _type and _action are fields, so they keep this device intent after the method
            // returns.
            _type = ChatIntention.Device.ToString();
            // The local answer is appended and the input cleared before the request is built and
            // sent.
            PageConversationsAdd(CreateChatLocalAnswerData());
            VMLocator.Instance.OnClearTextFunction(false);
            // Unlike the toggle commands, this request also carries the intention, the original
            // message text and the compressed image held in _thumb.
            DeviceReq req = new DeviceReq()
            {
                Lid = Guid.NewGuid().ToString(),
                Intention = _type,
                PEData = SetDeviceData(_action),
                Message = _isPEDevice,
                ImageBase64 = _thumb,
               
                DeviceLanguage = _deviceLanguage
            };

            // Not awaited; the method contains no await, so it runs to its end synchronously and
            // returns an already completed task.
            ChatBusiness.DeviceCommand(req);

            //用于处理题框无法及时展现，过滤订阅工具发送的信息
            if (IsUseCloudMark == true)
            {

                // With a null CloudConversations the lifted comparison is false and nothing is
                // added. With 0 or 1 entries an empty ChatBaseModel is appended, and with 2 or
                // more none is.
                if (CloudConversations?.Count <= 1)
                {
                    // 手动添加聊天数据
                    PageConversationsAdd(new ChatBaseModel());
                }
            }

            if (_action == "device_control_image_to_image")
            {
                // Only the image-to-image action expects a cloud answer. Status moves to
                // Requesting, and an empty chat whose SentenceId is the request's Lid is appended
                // on the UI thread and kept as _cloudCurrentChat.
                CloudChatStatus = ChatMessageStatus.Requesting;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // 构建本次会话对象
                    _cloudCurrentChat = new ChatBaseModel();
                    _cloudCurrentChat.SentenceId = req.Lid;
                    _cloudCurrentChat.IsUseCloud = IsUseCloudMark;
                  
                    PageConversationsAdd(_cloudCurrentChat);
                });
            }


        }
        /// <summary>
        /// 配置Data
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private DevicePEReq SetDeviceData(string type)
        {
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM SetDeviceData Start");
            DevicePEReq devicePEReq = new DevicePEReq();
            // Only the internal support-state query carries content: five capability flags, all
            // sent as 0. Every other type sends just VantageType, leaving Content at the
            // DevicePEReq default. Example: "battery_modes_set_rapid_charge" gives a request with
            // only that VantageType set.
            if (type == "get_pe_support_state_internal")
            {
                devicePEReq = new DevicePEReq
                {
                    Content = new DeviceIntentsList()
                    {
                        IntentsList = new ShowPEType()
                        {
                            Beast = 0,
                            EnergySaving = 0,
                            RapidCharge = 0,
                            FlipToStart = 0,
                            EyeCare = 0

                        }
                    },
                    VantageType = type


                };
            }
            else
            {
                devicePEReq.VantageType = type;
            }
           



            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM SetDeviceData End");
            return devicePEReq;
        }
        // 控制完PE更新 
        private async void Notify_UpdateShowPEToDevice(string type)
        {
            // Runs when Notify_UpdateShowPEToDevice is published. The first call creates a GUID
            // and stores it in _deviseLid; every later call reuses it, so these updates share one
            // Lid for as long as the field holds a value.
            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM UpdateShowPEToDevice Begin");
            DeviceReq req = new DeviceReq();
            if (string.IsNullOrEmpty(_deviseLid))
            {
                req = new DeviceReq()
                {
                    Lid = Guid.NewGuid().ToString(),
                    Intention = ChatIntention.Device.ToString(),
                    PEData = SetDeviceData(type)
                };
                _deviseLid = req.Lid;
            }
            else
            {
                req = new DeviceReq()
                {
                    Lid = _deviseLid.ToString(),
                    Intention = ChatIntention.Device.ToString(),
                    PEData = SetDeviceData(type)
                };
            }
            // Awaited, so the End log is written only after the command task finishes. Because
            // this is an async void handler, an exception here is not returned to the publisher.
            await ChatBusiness.DeviceCommand(req);

            LogHelper.Instance.Info(LogModule.Chat, $"ChatPanelVM UpdateShowPEToDevice End");
        }
        #endregion
    }
}
