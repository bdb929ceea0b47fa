/*
 * Runs a page that puts the connected device into dual-camera mode through LSMCommandControl,
 * opens a matching virtual camera with MediaCapture, and turns each color frame into a frozen
 * BitmapSource exposed as ImageVideo. LoadedCommand checks or enters the mode, forces the OneByOne
 * layout, opens the camera, shows an exit toast and starts continuous state polling. Polled state
 * comes back through LSMConnectCommandChanged, which either updates LayoutMode or exits. Both exit
 * paths detach the state handler, stop polling, tear down capture and clear
 * StateManager.IsDualFusionMode. InitializeCameraAsync only builds a new capture while
 * _mediaCapture is null, and StopPreviewAsync resets it to null.
 */
using DravoVel.Localization;
using DravoVel.Communication.LSM;
using DravoVel.Framework.Command;
using static DravoVel.Framework.Logs;
using DravoVel.Framework.Notify;
using DravoVel.Model.Entity;
using DravoVel.Model;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Global;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Windows.Media.Capture;
using Windows.Media.Capture.Frames;
using MediaFrameSourceGroup = Windows.Media.Capture.Frames.MediaFrameSourceGroup;
using MediaFrameSourceInfo = Windows.Media.Capture.Frames.MediaFrameSourceInfo;
using MediaFrameFormat = Windows.Media.Capture.Frames.MediaFrameFormat;
using MediaFrameReader = Windows.Media.Capture.Frames.MediaFrameReader;
using MediaFrameSource = Windows.Media.Capture.Frames.MediaFrameSource;
using Windows.Storage.Streams;

namespace DravoVel.ViewModel.ViewModel
{
    public class DualFusionPageVM : VMBase
    {
        // 相机
        private MediaCapture _mediaCapture;

        // 视频帧
        MediaFrameReader _mediaFrameReader;

        // 预览视频帧
        private BitmapSource _imageVideo;
        /// <summary>
        /// Replaced with a new frozen bitmap for every frame, always assigned on the dispatcher
        /// thread.
        /// </summary>
        public BitmapSource ImageVideo
        {
            get { return _imageVideo; }
            set { SetProperty(ref _imageVideo, value); }
        }

        // 接力双摄布局模式
        private DualCameraLayoutMode _layoutMode;
        /// <summary>
        /// Set to OneByOne on load, then follows the layout the device reports;
        /// PreviewSwitchCommand does not set it directly but waits for the reported state.
        /// </summary>
        public DualCameraLayoutMode LayoutMode
        {
            get { return _layoutMode; }
            set { SetProperty(ref _layoutMode, value); }
        }

        // 用于判断是否已经获取到图像
        private bool _isPreview;
        /// <summary>
        /// Becomes true once a frame has been rendered and false again when the capture fails.
        /// </summary>
        public bool IsPreview
        {
            get { return _isPreview; }
            set { SetProperty(ref _isPreview, value); }
        }

        #region 加载命令
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// Order matters: the mode must be active before the layout is set and the camera is
        /// searched for. Either failure shows an error toast and clears the global mode flag.
        /// </summary>
        private async void OnLoadedCommand()
        {
            Log("DualFusionPageVM OnLoadedCommand");

            // A false result from the state query is treated as the mode not being active, so
            // entering it is tried once.
            if (!await LSMCommandControl.SendLSMCommandAsync(LSMCommand.GetDualCameraState))
            {
                if (!await LSMCommandControl.SendLSMCommandAsync(LSMCommand.EntryDualCameraMode))
                {
                    ToastModel toast = new ToastModel()
                    {
                        ToastType = ToastType.Error,
                        Content = StringResources.DualFusion_OpenFailed
                    };
                    EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);

                    StateManager.IsDualFusionMode = false;
                    return;
                }
            }

            // The result of the layout call is not checked; the local value is set regardless.
            await LSMCommandControl.SetDualCameraLayoutModeAsync((int)DualCameraLayoutMode.OneByOne);
            LayoutMode = DualCameraLayoutMode.OneByOne;

            // This call can wait up to 25 seconds while the virtual camera appears.
            if (!await InitializeCameraAsync())
            {
                ToastModel toast = new ToastModel()
                {
                    ToastType = ToastType.Error,
                    Content = StringResources.DualFusion_OpenFailed
                };
                EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);

                StateManager.IsDualFusionMode = false;
                return;
            }

            // The toast's exit button uses the parameterless ExitDualFusion, which also publishes
            // Notify_DisableDualFusion before exiting.
            ToastModel model = new ToastModel()
            {
                ToastType = ToastType.Info,
                Content = StringResources.DualFusion_Using,
                FirstButtonContent = StringResources.DualFusion_Exit,
                FirstButtonCommand = ExitDualFusion,
            };
            EventAggregator.Instance.Publish("Notify_ShowBtnToast", model);

            // Polling results arrive through LSMConnectCommandChanged; ExitDualFusion(bool) stops
            // the polling again.
            LSMCommandConnect.GetDravoVelAllStateForever();
        }
        #endregion

        #region 切换双摄模式命令
        public RelayCommand<string> PreviewSwitchCommand { get; set; }
        /// <summary>
        /// Maps view strings to layout values, with "BuiltIn" sending Integrated. Unknown strings
        /// send nothing, and LayoutMode only changes when the device reports the new layout.
        /// </summary>
        private async void OnPreviewSwitchCommand(string mode)
        {
            Log("DualFusionPageVM OnLoadedCommand Mode: " + mode);
            switch (mode)
            {
                case "OneByOne":
                    await LSMCommandControl.SetDualCameraLayoutModeAsync((int)DualCameraLayoutMode.OneByOne);
                    break;
                case "PIP":
                    await LSMCommandControl.SetDualCameraLayoutModeAsync((int)DualCameraLayoutMode.PIP);
                    break;
                case "BuiltIn":
                    await LSMCommandControl.SetDualCameraLayoutModeAsync((int)DualCameraLayoutMode.Integrated);
                    break;
                case "External":
                    await LSMCommandControl.SetDualCameraLayoutModeAsync((int)DualCameraLayoutMode.External);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 更多设置
        public RelayCommand MoreSettingCommand { get; set; }
        private async void OnMoreSettingCommand()
        {
            Log("DualFusionPageVM OnMoreSettingCommand");
            // Only launches the settings app; no state on this view model changes.
            await LSMCommandControl.LaunchLSMAsync();
        }
        #endregion

        // 构造函数
        public DualFusionPageVM()
        {
            Log("DualFusionPageVM Constructor");

            // Every command handler is async void, so callers cannot await their completion.
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            PreviewSwitchCommand = new RelayCommand<string>(OnPreviewSwitchCommand);
            MoreSettingCommand = new RelayCommand(OnMoreSettingCommand);

            // Removing before adding keeps this instance's handler registered at most once.
            LSMCommandConnect.LSMConnectCommandChanged -= LSMCommandConnect_LSMConnectCommandChanged;
            LSMCommandConnect.LSMConnectCommandChanged += LSMCommandConnect_LSMConnectCommandChanged;

            // The published bool is passed through as isSend, so the publisher decides whether the
            // exit command goes to the device.
            EventAggregator.Instance.Subscribe<bool>("Notify_ExitDualFusion", obj =>
            {
                Log("DualFusionPageVM Constructor Exit dual fusion");
                ExitDualFusion(obj);
            });
        }

        // 初始化摄像头
        private async Task<bool> InitializeCameraAsync()
        {
            Log("DualFusionPageVM InitializeCameraAsync Begin");
            // Tearing down first sets _mediaCapture to null, which lets the block below rebuild
            // the capture from scratch.
            await StopPreviewAsync(); 

            if (_mediaCapture == null)
            {
                MediaFrameSourceGroup selectedGroup = null;
                MediaFrameSourceInfo selectedSourceInfo = null;
                bool findVirtualCamera = false;

                // Enumeration repeats every 200 ms until a group matches or 25 seconds pass, about
                // 125 tries at most if each enumeration is quick.
                DateTime beginTime = DateTime.Now;
                // 先获取到 “接力双摄” 的摄像头
                do
                {
                    Log("DualFusionPageVM InitializeCameraAsync Find camera");
                    var sourceGroups = await MediaFrameSourceGroup.FindAllAsync();
                    // The first group whose display name contains the fixed text wins.
                    selectedGroup = sourceGroups?.FirstOrDefault(sourceGroup => 
                                    sourceGroup.DisplayName.Contains("Evritra Virtual Camera"));
                    if (selectedGroup != null)
                    {
                        var sourceInfos = selectedGroup.SourceInfos;
                        // findVirtualCamera is set even when the group has no VideoRecord color
                        // source, which ends the loop; that case returns false below.
                        selectedSourceInfo = sourceInfos.FirstOrDefault(sourceInfo => 
                                                sourceInfo.MediaStreamType == MediaStreamType.VideoRecord &&
                                                sourceInfo.SourceKind == MediaFrameSourceKind.Color);
                        findVirtualCamera = true;
                    }

                    if (findVirtualCamera) break;

                    await Task.Delay(200);
                }
                while (!findVirtualCamera && DateTime.Now - beginTime < TimeSpan.FromSeconds(25));

                // 没有符合 “接力双摄” 特征的视频流，错误提示
                if (selectedGroup == null)
                {
                    Log("DualFusionPageVM InitializeCameraAsync SelectedGroup null");
                    ToastModel toast = new ToastModel()
                    {
                        ToastType = ToastType.Error,
                        Content = StringResources.DualFusion_OpenFailed
                    };
                    // This toast uses a different channel from OnLoadedCommand, and the caller
                    // publishes its own error toast when this returns false.
                    EventAggregator.Instance.Publish("Notify_ShowToast", toast);
                    return false;
                }

                #region 初始化摄像头实例
                _mediaCapture = new MediaCapture();
                // The Failed handler tears the capture down and re-runs this method.
                _mediaCapture.Failed += MediaCapture_Failed;

                // 配置 MediaCapture
                var settings = new MediaCaptureInitializationSettings
                {
                    SourceGroup = selectedGroup,
                    SharingMode = MediaCaptureSharingMode.ExclusiveControl,
                    MemoryPreference = MediaCaptureMemoryPreference.Auto,
                    StreamingCaptureMode = StreamingCaptureMode.Video
                };

                try
                {
                    await _mediaCapture.InitializeAsync(settings);
                }
                catch (Exception ex)
                {
                    Log("DualFusionPageVM InitializeCameraAsync failed: " + ex.Message);
                    // The caller treats false as failure and clears the mode flag.
                    return false;
                }
                #endregion

                #region 配置视频流格式
                // Null when the matched group had no VideoRecord color source.
                if (selectedSourceInfo == null)
                    return false;

                var frameSources = _mediaCapture.FrameSources;
                // The frame source is looked up by the Id of the source info chosen during
                // enumeration.
                var colorFrameSource = frameSources[selectedSourceInfo?.Id];
                // Takes the first listed format at least 720 wide, in the order SupportedFormats
                // lists them; widths 640, 1280 and 1920 give 1280.
                var selectedFormat = colorFrameSource.SupportedFormats
                                                     .Where(format => format.VideoFormat.Width >= 720)
                                                     .FirstOrDefault();
                if (selectedFormat == null)
                    return false;

                try
                {
                    await colorFrameSource.SetFormatAsync(selectedFormat);
                }
                catch (Exception ex)
                {
                    // A failed format change is only logged, so streaming continues in the
                    // source's current format.
                    Log("DualFusionPageVM InitializeCameraAsync SetFormatAsync failed: " + ex.Message);
                }
                #endregion

                #region 视频帧的 Color 流
                // The handler is attached before StartAsync so the first frames reach it.
                _mediaFrameReader = await _mediaCapture.CreateFrameReaderAsync(colorFrameSource, Windows.Media.MediaProperties.MediaEncodingSubtypes.Rgb24);
                _mediaFrameReader.FrameArrived += ColorFrameReader_FrameArrived;
                await _mediaFrameReader.StartAsync();
                #endregion

                // 释放对象
                selectedGroup = null;
                selectedSourceInfo = null;
                colorFrameSource = null;
            }

            Log("DualFusionPageVM InitializeCameraAsync End");
            // Also returns true when a capture already existed and nothing was rebuilt.
            return true;
        }

        // 关闭接力双摄
        private void ExitDualFusion()
        {
            Log("DualFusionPageVM ExitDualFusion");
            EventAggregator.Instance.Publish("Notify_DisableDualFusion");

            ExitDualFusion(true);
        }
        /// <summary>
        /// isSend is false when the device has already reported the mode off, so no exit command is
        /// sent back. The handler is detached and polling stopped first, so no further state
        /// callbacks trigger another exit during teardown.
        /// </summary>
        private async void ExitDualFusion(bool isSend)
        {
            Log("DualFusionPageVM CloseDualFusion");

            // 断联连接
            LSMCommandConnect.LSMConnectCommandChanged -= LSMCommandConnect_LSMConnectCommandChanged;
            LSMCommandConnect.StopGetDravoVelAllStateForever();

            await StopPreviewAsync();

            // Clearing this flag also makes the frame handler detach itself if a frame is still
            // arriving.
            StateManager.IsDualFusionMode = false;

            if (isSend)
            {
                Log("DualFusionPageVM CloseDualFusion SendLSMCommandAsync");
                EventAggregator.Instance.Publish("Notify_ResetToast");
                await LSMCommandControl.SendLSMCommandAsync(LSMCommand.ExitDualCameraMode);
            }

            // The side panel is hidden on both the sending and non-sending paths.
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
        }

        // 停止预览
        private async Task StopPreviewAsync()
        {
            Log("DualFusionPageVM StopPreviewAsync Begin");
            try
            {
                if (_mediaFrameReader != null)
                {
                    Log("DualFusionPageVM StopPreviewAsync MediaFrameReader");
                    _mediaFrameReader.FrameArrived -= ColorFrameReader_FrameArrived;

                    _mediaFrameReader?.StopAsync();
                    _mediaFrameReader?.Dispose();
                }

                if (_mediaCapture != null)
                {
                    Log("DualFusionPageVM StopPreviewAsync MediaCapture");
                    _mediaCapture.StopPreviewAsync();
                    _mediaCapture?.Dispose();
                    // Null signals InitializeCameraAsync to create a new capture.
                    _mediaCapture = null;
                }
            }
            catch(Exception ex)
            {
                Log("DualFusionPageVM StopPreviewAsync Exception: " + ex.Message);
            }
            Log("DualFusionPageVM StopPreviewAsync End");
        }

        /// <summary>
        /// Null commands are ignored. The work is marshalled synchronously to the UI thread because
        /// it changes bound properties and may tear down the capture.
        /// </summary>
        private void LSMCommandConnect_LSMConnectCommandChanged(object? sender, LSMServiceCommand? command)
        {
            Log("DualFusionPageVM LSMCommandConnect_LSMConnectCommandChanged Command: " + command);
            if (command == null)
                return;

            Application.Current?.Dispatcher.Invoke(() =>
            {
                // Exits only while the local flag is still set; after the first exit clears it,
                // later off reports fall through.
                if (!command.DualCameraOn && StateManager.IsDualFusionMode)
                {
                    ExitDualFusion(false);
                    return;
                }

                // A None layout is ignored so the last known layout stays shown.
                if (command.LayoutMode != DualCameraLayoutMode.None)
                {
                    LayoutMode = command.LayoutMode;
                }
            });
        }

        /// <summary>
        /// Recovery clears the preview flag, tears everything down and re-initializes. The result
        /// of the re-initialization is not checked here.
        /// </summary>
        private async void MediaCapture_Failed(MediaCapture sender, MediaCaptureFailedEventArgs errorEventArgs)
        {
            Log("DualFusionPageVM MediaCapture_Failed Error: " + errorEventArgs.Message);

            IsPreview = false;
            await StopPreviewAsync();

            await InitializeCameraAsync();
        }

        /// <summary>
        /// Runs on the frame reader's thread; each frame's bytes are copied here and the bitmap is
        /// built on the UI thread.
        /// </summary>
        private void ColorFrameReader_FrameArrived(MediaFrameReader sender, MediaFrameArrivedEventArgs args)
        {
            Log("DualFusionPageVM ColorFrameReader_FrameArrived");

            // Once the global mode is off, the handler unsubscribes itself and drops the frame.
            if (!StateManager.IsDualFusionMode)
            {
                _mediaFrameReader.FrameArrived -= ColorFrameReader_FrameArrived;
                return;
            }

            try
            {
                // Guards against frames that arrive after StopPreviewAsync has nulled the capture.
                if (_mediaCapture == null)
                {
                    Log("DualFusionPageVM ColorFrameReader_FrameArrived MediaCapture is null");
                    return;
                }

                // Returns null when no new frame is available, which is skipped below.
                var frame = sender.TryAcquireLatestFrame();

                if (frame != null)
                {
                    var bufferFrame = frame.BufferMediaFrame;
                    uint width = frame.Format.VideoFormat.Width;
                    uint height = frame.Format.VideoFormat.Height;

                    if (bufferFrame != null)
                    {
                        IBuffer buffer = bufferFrame.Buffer;
                        // ToArray copies the buffer into a managed array, so the bitmap does not
                        // depend on the frame after it is disposed.
                        byte[] data = buffer.ToArray();

                        Application.Current?.Dispatcher.Invoke(() =>
                        {
                            Log("DualFusionPageVM ColorFrameReader_FrameArrived Bitmap parser");
                            IsPreview = true;

                            // 更新 UI 视频帧
                            var pixelFormat = PixelFormats.Bgr24; // 使用 Bgr24 格式
                            // Row size in bytes is width times 24 bits divided by 8; a 1280-wide
                            // frame gives 3840 bytes. Rows are assumed to be packed with no
                            // padding.
                            var stride = (int)width * pixelFormat.BitsPerPixel / 8;

                            var bitmapSource = BitmapSource.Create(
                                (int)width,
                                (int)height,
                                0, 0, // DPI
                                pixelFormat,
                                null,
                                data,
                                stride
                            );

                            // Freezing makes the bitmap immutable so bindings on any thread can
                            // read it.
                            bitmapSource.Freeze(); // 如果在后台线程生成，确保冻结以便 UI 线程可以访问

                            ImageVideo = bitmapSource;
                        });
                    }
                }
                // Invoke is synchronous, so the data has already been copied into the bitmap
                // before the frame is disposed.
                frame?.Dispose();
            }
            catch (Exception ex)
            {
                Log("DualFusionPageVM ColorFrameReader_FrameArrived Exception: " + ex.Message);
            }
        }
    }
}
