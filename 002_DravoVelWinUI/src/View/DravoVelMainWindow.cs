/*
 * Runs the main window. It docks a tall window against the right edge of the primary screen and
 * sizes a chat panel and a side panel from the screen height. It also swaps side pages into a
 * frame whenever the view model raises a side-extend change. Input arrives through view-model
 * events, EventAggregator topics and custom window messages, and each handler updates the view
 * model, opens a window or dialog, or starts an animation. Startup runs in a fixed order: the
 * constructor places the window and wires events, Loaded computes widths and slides the chat panel
 * in, and the chat panel's fade-in then subscribes to account status and may open OOBE. The close
 * button ends the process.
 */
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Ludp;
using DravoVel.Assist.Watermark;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Office;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Chat;
using DravoVel.Model.Entity.PromptBox;
using DravoVel.Model.Enums;
using DravoVel.ViewModel;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel;
using DravoVel.ViewModel.ViewModel.SideExtend;
using DravoVel.WinUI.View.OOBE;
using DravoVel.WinUI.View.RelevantFile;
using DravoVel.WinUI.View.Setting;
using DravoVel.WinUI.View.Tip;
using DravoVel.WinUI.View.Windows;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// DravoVelMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DravoVelMainWindow : Window
    {
        /// <summary>
        /// Shared main view model from the locator. It becomes the DataContext, and its events
        /// drive side pages, the drag mask and the function popup.
        /// </summary>
        MainVM _viewModel = VMLocator.Instance.MainVM;
        private static readonly string ClassName = nameof(DravoVelMainWindow);
        /// <summary>
        /// Custom window message handled in WndProc to restore the window from minimized.
        /// </summary>
        private const int WM_USER_STARTUP = 0x0400;
        /// <summary>
        /// Custom window message handled in WndProc to terminate the process at once.
        /// </summary>
        private const int WM_USER_TRYCLOSE = 0x0410;
        /// <summary>
        /// These storyboards are created lazily and reused across calls. The Completed handlers on
        /// the chat slide-in and side slide-out are attached only when each storyboard is first
        /// created.
        /// </summary>
        Storyboard _chatPanelInSB;
        Storyboard _chatPanelVisibleSB;
        private Storyboard _rootGridInSB;
        private Storyboard _rootGridOutSB;
        private Storyboard _sideInSB;
        private Storyboard _sideOutSB;
        //默认闲聊全屏
        Tuple<SideExtendMode, object> _currentSideExtend = new Tuple<SideExtendMode, object>(SideExtendMode.Hide, new object());
        /// <summary>
        /// True while the side panel is open or opening. It is set at the start of each slide
        /// animation, not on completion, so page switches while open only replace the frame
        /// content.
        /// </summary>
        bool _isExtend = false;
        bool _IsLaunchAutoLogin = true;
        /// <summary>
        /// Timers that step the root grid's left margin every 5 ms. The in-timer is started by
        /// ShowWindow.
        /// </summary>
        private DispatcherTimer _rootGridOutTimer = new DispatcherTimer();
        private DispatcherTimer _rootGridInTimer = new DispatcherTimer();
        /// <summary>
        /// WebView2 environment created for the silent-login window and kept after creation.
        /// </summary>
        private CoreWebView2Environment? _webView2Env;
        /// <summary>
        /// Reference aspect ratio of 1920 by 1080. The width is derived from screen height times
        /// 1920/1080.
        /// </summary>
        private double normalwidth = 1920;
        private double normalheight = 1080;
        public DravoVelMainWindow()
        {
            // Construction order matters. InitializeComponent must run before any named element is
            // touched, and SetWindLocation reads Application.Current.MainWindow, so it follows
            // InitializeComponent.
            Logs.Log("DravoVelMainWindow DravoVelMainWindow Begin");
            InitializeComponent();
            SetWindLocation();
            Loaded += DravoVelMainWindow_Loaded;
            DataContext = _viewModel;
            // Drag-over on the chat panel raises the mask, and drop or leave on the mask grid
            // clears it. AllowDrop must be true on both elements for these events to fire.
            dragMask_grid.PreviewDrop += GdDrag_Drop;
            dragMask_grid.PreviewDragLeave += GdDrag_DragLeave;
            ChatPanel.DragOver += InputGrid_DragOver;
            ChatPanel.AllowDrop = true;
            dragMask_grid.AllowDrop = true;
            _viewModel.SideExtendChanged += ViewModel_SideExtendChanged;
            _viewModel.IsOpenFunction += ViewModel_IsOpenFunction;

            // Subscriptions tie global notifications to this window. Silent login opens a web
            // login window, ShowMainWindow restores the window, and the two message-box topics
            // show dialogs.
            EventAggregator.Instance.Subscribe("Notify_SlientLogin", Notify_SilentLogin);
            VMLocator.Instance.ShowTipFunction += Instance_ShowTipFunction;
            ChatHistory.IsCloseHistoryEvent += ChatHistory_IsCloseHistoryEvent;
            EventAggregator.Instance.Subscribe<string>("Notify_ShowMainWindow", ShowWindow);
            // StaticPropertyChanged fires for system settings such as a WorkArea change, which
            // triggers a full relayout in SystemParameters_StaticPropertyChanged.
            SystemParameters.StaticPropertyChanged += this.SystemParameters_StaticPropertyChanged;
            EventAggregator.Instance.Subscribe<MesBoxModel>("Notify_ShowMessageBox", (model) => { MessageBoxYesOrNo.Show(model); });
            EventAggregator.Instance.Subscribe("Notify_ShowDRAVOVELMessageBox", Notify_DGPUMessageShow);
            EventAggregator.Instance.Subscribe("Notify_ToSealAccountGetFocus", Notify_ToSealAccountGetFocus);
            // A 5 ms interval is requested. DispatcherTimer ticks are queued on the UI thread, so
            // actual spacing can be longer.
            _rootGridOutTimer.Interval = TimeSpan.FromMilliseconds(5);
            _rootGridOutTimer.Tick += RootGridOutTimer_Tick;
            _rootGridInTimer.Interval = TimeSpan.FromMilliseconds(5);
            _rootGridInTimer.Tick += RootGridInTimer_Tick;
            Logs.Log("DravoVelMainWindow DravoVelMainWindow End");
        }

        #region Private Functions

        private void SetWindLocation()
        {
            Logs.Log("DravoVelMainWindow SetWindLocation Start");
            // Width comes from screen height at a 16:9 ratio. For a 1920x1080 screen, swidth =
            // 1080 * 1920 / 1080 = 1920, distance = 480, and diff = 0.
            var swidth = GetPrimaryScreen().Height * normalwidth / normalheight; // 计算当前窗口宽度
            var distance = swidth * 0.25; // 计算缩小25%后的宽度
            // diff tops the window width up so the chat column can reach its 360 minimum. On a
            // 1366x768 screen, swidth ≈ 1365.33, distance ≈ 341.33, and diff ≈ 18.67.
            double diff = distance > 360 ? 0 : (360 - distance); // 计算相差值,并判断是否超出限制
            // 设置百分比
            const double shareScreenWidthPercent = 0.75;
            // The window takes 75% of the derived width plus diff. That gives 1440 on 1920x1080
            // and about 1042.67 on 1366x768.
            Width = swidth * shareScreenWidthPercent;
            Width += diff;
            Height = SystemParameters.WorkArea.Height;
            // Right-aligns the window on the primary screen. For 1920 wide and 1440 wide, Left =
            // 480.
            Left = GetPrimaryScreen().Width - Width;
            Top = 0;
            // Copies the same Left onto the application's main window object.
            Application.Current.MainWindow.Left = Left; //Prevent from extending when display compatible.
            Logs.Log("DravoVelMainWindow SetWindLocation End");
        }

        /// <summary>
        /// Forwards the chat history control's close flag into the view model's history-page flag.
        /// </summary>
        private void ChatHistory_IsCloseHistoryEvent(object? sender, bool e)
        {
            this._viewModel.IsDisplayChatHistoryPage = e;
        }

        /// <summary>
        /// Switches the side frame to the page for the requested mode. Every open mode builds a new
        /// page, navigates the frame to it, and slides the panel in only if it is not already open.
        /// Hide clears the frame and slides the panel out. The 100 ms wait delays each switch.
        /// </summary>
        private async void ViewModel_SideExtendChanged(SideExtendMode mode, object parameter)
        {
            // On object, == compares references, so the early return happens only when both the
            // mode matches and the same parameter instance is passed again.
            if (mode == _currentSideExtend.Item1 && parameter == _currentSideExtend.Item2) return;
            await Task.Delay(100);
            Logs.Log("DravoVelMainWindow _viewModel_SideExtendChanged Mode: " + mode);
            switch (mode)
            {

                case SideExtendMode.AnswerDetail:
                    AnswerDetailPage answerDetailPage = new AnswerDetailPage();
                    // The parameter is cast with as, so a wrong type reaches LoadPageData as null.
                    answerDetailPage.LoadPageData(parameter as ChatBaseModel);
                    this.frame.NavigationService.Navigate(answerDetailPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.RelativeFile:
                    RelativeFilePage relativeFilePage = new RelativeFilePage();
                    var fileModel = parameter as FileModel;
                    // A single FileModel is wrapped into a one-item list with itself as the
                    // selected file. Any other parameter is passed on as a list-and-selection
                    // tuple, or as null if it is not one.
                    if (fileModel != null)
                    {
                        var tempFileList = new List<FileModel>() { fileModel };
                        relativeFilePage.LoadPageData(new Tuple<List<FileModel>, FileModel>(tempFileList, fileModel));
                    }
                    else
                    {
                        relativeFilePage.LoadPageData((parameter as Tuple<List<FileModel>, FileModel>));
                    }
                    this.frame.NavigationService.Navigate(relativeFilePage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.KnowledgeBase:
                    KnowledgeBasePage knowledgePage = new KnowledgeBasePage();
                    this.frame.NavigationService.Navigate(knowledgePage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.PPTRelated:
                    PPTRelatedPages pptPage = new PPTRelatedPages();
                    pptPage.LoadPageData(parameter as Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem>);
                    this.frame.NavigationService.Navigate(pptPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.DualFusion:
                    DualFusionPage dualFusionPage = new DualFusionPage();
                    this.frame.NavigationService.Navigate(dualFusionPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.ImageAmplify:
                    ImageAmplifyPage imageAmplify = new ImageAmplifyPage();
                    imageAmplify.LoadPageData(parameter as ImageInfo);
                    this.frame.NavigationService.Navigate(imageAmplify);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.Setting:
                    SettingPage settingPage = new SettingPage();
                    this.frame.NavigationService.Navigate(settingPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.OOBEDetail:
                    OOBEDetailPage oOBEDetailPage = new OOBEDetailPage(parameter as string);
                    this.frame.NavigationService.Navigate(oOBEDetailPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.RelativeFileView:
                    // This mode navigates only when the parameter is a FileModel. Otherwise the
                    // switch falls through to break and nothing changes.
                    if (parameter is FileModel)
                    {
                        View.RelevantFile.RelevantFileView relevantFileView = new(parameter as FileModel);
                        this.frame.NavigationService.Navigate(relevantFileView);
                        if (!_isExtend)
                        {
                            SideInAnimation();
                        }
                        break;
                    }
                    break;
                case SideExtendMode.TipDetail:
                    HelpCenterPage helpCenterPage = new();
                    this.frame.NavigationService.Navigate(helpCenterPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.Login:
                    EvritraIDPRCPage evritraIDPRCPage = new();
                    this.frame.NavigationService.Navigate(evritraIDPRCPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.Hide:
                    // Closing happens only if the panel is open. The back entry and content are
                    // cleared first so the frame holds no page, then after 100 ms the panel slides
                    // out.
                    if (_isExtend)
                    {
                        this.frame.NavigationService.RemoveBackEntry();
                        this.frame.NavigationService.Content = null;
                        await Task.Delay(100);
                        SideOutAnimation();
                    }
                    break;
                case SideExtendMode.Applet:
                    AppletPage appletPage = new AppletPage(new AppletPageVM());
                    this.frame.NavigationService.Navigate(appletPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                case SideExtendMode.ToAppeal:
                    AppealPage appealPage = new AppealPage();
                    this.frame.NavigationService.Navigate(appealPage);
                    if (!_isExtend)
                    {
                        SideInAnimation();
                    }
                    break;
                default:
                    break;
            }
            await Task.Delay(200);
        }
        /// <summary>
        /// Builds a WebView2 environment on the UI thread and opens the login web window with
        /// LoginWebResult as its callback. Because the lambda is async, Dispatcher.Invoke returns
        /// once the environment creation starts awaiting, not when the window is shown.
        /// </summary>
        private async void Notify_SilentLogin()
        {
            this.Dispatcher.Invoke(async () =>
            {
                // Uses the default runtime, AppConfiguration.BasePath as the user data folder, the
                // current UI culture name as the browser language, and enables single sign-on with
                // the OS primary account.
                this._webView2Env = await CoreWebView2Environment.CreateAsync(null, AppConfiguration.Instance.BasePath,
                new CoreWebView2EnvironmentOptions(null,
                    CultureInfoManager.CurrentUICulture.Name, null, true));
                new EvritraIDWebRefreshWindows(this, _webView2Env, "https://passport.example/cnwebauthnv3/gateway?lenovoid.action=uilogin&lenovoid.realm=realm.example&lenovoid.cb=https://app.example/&lenovoid.lang=zh-CN&lenovoid.hideregemail=0&lenovoid.hideqrlogin=0&lenovoid.hidemaillogin=0&lenovoid.authnseq=0&lenovoid.hidewechat=0&lenovoid.hideqq=0&lenovoid.hidesina=0", LoginWebResult).Show();
            });
        }

        /// <summary>
        /// The window handle exists only from this point, so the WndProc hook is added here.
        /// Earlier, PresentationSource.FromVisual has no HwndSource to return.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            Logs.Log("DravoVelMainWindow OnSourceInitialized Begin");
            base.OnSourceInitialized(e);
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this)!;
            source?.AddHook(WndProc);
            Logs.Log("DravoVelMainWindow OnSourceInitialized End");
        }

        /// <summary>
        /// Inspects every message sent to the window. The code never sets handled, and it returns
        /// zero, so default WPF processing still runs for all messages.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_USER_STARTUP:
                    Logs.Log("DravoVelMainWindow WndProc Active");
                    if (WindowState == WindowState.Minimized)
                    {
                        WindowState = WindowState.Normal;
                    }
                    break;
                case WM_USER_TRYCLOSE:
                    Logs.Log("DravoVelMainWindow WndProc Exit");
                    // Exits the process directly with code 0, without going through window
                    // closing.
                    Environment.Exit(0);
                    break;
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Raises the drop mask only for drags that carry a file path, a KnowledgeModel or a
        /// FileModel. Anything else is marked handled and leaves the mask hidden.
        /// </summary>
        private void InputGrid_DragOver(object sender, DragEventArgs e)
        {
            var filePath = string.Empty;
            // Takes only the first entry of a file-drop list, so dropping several files considers
            // just one.
            var path = (e.Data.GetData(DataFormats.FileDrop) as Array)?.GetValue(0)!.ToString()!;
            var knModelList = e.Data.GetData(typeof(KnowledgeModel));
            var fileModelList = e.Data.GetData(typeof(FileModel));
            if (string.IsNullOrEmpty(path) && knModelList == null && fileModelList == null)
            {
                e.Handled = true;
                return;
            }
            _viewModel.IsMaskVisible = true;
        }
        private void GdDrag_DragLeave(object sender, DragEventArgs e)
        {
            _viewModel.IsMaskVisible = false;
        }
        /// <summary>
        /// Turns a drop into an upload. A knowledge item is added as a document. A dropped file
        /// passes several checks (not a folder, Office or cloud mode available, an allowed
        /// extension, a size limit in local mode) before being wrapped in a FileModel and sent to
        /// cloud or local upload.
        /// </summary>
        private void GdDrag_Drop(object sender, DragEventArgs e)
        {
            var filePath = string.Empty;
            var chatPanelVM = this.ChatPanel.DataContext as ChatPanelVM;
            if (e.Data.GetDataPresent(DataFormats.FileDrop) || e.Data.GetData(typeof(KnowledgeModel)) != null || e.Data.GetData(typeof(FileModel)) != null)
            {
                _viewModel.IsMaskVisible = false;

                filePath = (e.Data.GetData(DataFormats.FileDrop) as Array)?.GetValue(0)!.ToString()!;
                // A drop with no file path but a KnowledgeModel is handled here and always
                // returns, whether or not the document is added.
                if (string.IsNullOrEmpty(filePath) && e.Data.GetData(typeof(KnowledgeModel)) is KnowledgeModel)
                {
                    // Local mode needs an installed Office. Cloud mode skips that check.
                    if (!chatPanelVM!.IsUseCloudMark && !OfficeCheckManager.Instance.IsAnyOfficeInstalled())
                    {
                        VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Warm, StringResources.KnowBaseNoneInstalled);
                        return;
                    }
                    var texts = e.Data.GetData(typeof(KnowledgeModel)) as KnowledgeModel;
                    // Only non-directory entries with DocumentStatus 2 are added. Others are
                    // silently ignored.
                    if (texts != null && !texts.IsDirectoryType && texts.DocumentStatus == 2)
                    {
                        chatPanelVM.DropAddDocCommand.Execute(texts);
                    }
                    e.Handled = true;
                    return;
                }

                if (string.IsNullOrEmpty(filePath))
                {
                    e.Handled = true;
                    return;
                }
                if (Directory.Exists(filePath))
                {
                    VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Warm, StringResources.Tip_FileType_Tip);
                    e.Handled = true;
                    return;
                }
                var document = new FileInfo(filePath);
                // The Office, extension and size checks run only when FileInfo reports that the
                // file exists.
                if (document.Exists)
                {
                    if (!chatPanelVM!.IsUseCloudMark && !OfficeCheckManager.Instance.IsAnyOfficeInstalled())
                    {
                        VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Warm, StringResources.KnowBaseNoneInstalled);
                        e.Handled = true;
                        return;
                    }

                    if (!CheckFileType(document.Extension))
                    {
                        VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Warm, StringResources.Tip_FileType_Tip);
                        e.Handled = true;
                        return;
                    }

                    // The size limit applies only in local mode. Cloud uploads are not
                    // size-checked here.
                    if (!chatPanelVM.IsUseCloudMark && IsFileSizeGreaterThan500MB(document.Length))
                    {
                        VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Warm, StringResources.Tip_FileSize_Tip);
                        e.Handled = true;
                        return;
                    }
                }

                // The extension without the dot, upper-cased, must name a ChatSelectFileIconType
                // member. For example, ".pdf" becomes "PDF". Enum.Parse throws if no member
                // matches.
                var fileType = document.Extension?.Replace(".", "");
                FileModel fileModel = new FileModel()
                {
                    FileName = document.Name,
                    Path = filePath,
                    FileType = (ChatSelectFileIconType)Enum.Parse(typeof(ChatSelectFileIconType), fileType!.ToUpper()),
                    LinkPath = filePath
                };
                if (chatPanelVM.IsUseCloudMark)
                {
                    chatPanelVM.CloudUploadFiles(fileModel);
                }
                else
                {
                    // Local mode shows the knowledge-base tip for the file name before starting
                    // the upload.
                    chatPanelVM.ShowAboutKBTip(fileModel.FileName);
                    chatPanelVM.LocalUploadFiles(fileModel);
                }
            }
        }
        /// <summary>
        /// 判断是否大于500M
        /// </summary>
        /// <param name="fileLength"></param>
        /// <returns></returns>
        public bool IsFileSizeGreaterThan500MB(long fileLength)
        {
            // Integer division by 1,048,576 truncates. 524,288,000 bytes gives exactly 500 and
            // returns false, while 525,336,576 bytes gives 501 and returns true. A zero length
            // returns false early.
            if (fileLength == 0)
                return false;
            return fileLength / (1024 * 1024) > 500;
        }
        private bool CheckFileType(string fileType)
        {
            // Matches the extension including its leading dot, ignoring case. ".PDF" passes, while
            // "pdf" without the dot, or an empty extension, fails.
            bool isAllowed = new string[] { ".txt", ".docx", ".doc", ".ppt", ".pptx", ".pdf", ".msg" }.Contains(fileType, StringComparer.OrdinalIgnoreCase);
            if (isAllowed == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Chooses the size-ratio resource from primary screen width. 2560 picks "0.5", 1600 picks
        /// "1", and 1366 picks "2". Exactly 1920 or exactly 1400 match none of the strict
        /// comparisons and fall to the final "1".
        /// </summary>
        private void CountRate()
        {
            var sceenResult = SystemParameters.PrimaryScreenWidth;
            if (sceenResult > 1920)
            {
                SetCurrentResources("0.5");
            }
            else if (sceenResult < 1920 && sceenResult > 1400)
            {
                SetCurrentResources("1");
            }
            else if (sceenResult < 1400)
            {
                SetCurrentResources("2");
            }
            else
            {
                SetCurrentResources("1");
            }
        }
        // 调用方法修改资源大小比例样式
        private void SetCurrentResources(string fontsize)
        {
            // The merged dictionaries are copied into a list first so the search runs on a
            // snapshot, separate from the collection that Remove then changes.
            var mergedDictionaries = new List<ResourceDictionary>();
            if (Application.Current?.Resources?.MergedDictionaries?.Count > 0)
            {
                foreach (var md in Application.Current.Resources.MergedDictionaries)
                {
                    mergedDictionaries.Add(md);
                }
            }
            // Looks for the first dictionary whose Source contains the ratio file marker. Removing
            // it keeps at most one ratio dictionary in place after repeated calls.
            var temp = mergedDictionaries.FirstOrDefault(d =>
            {
                return d.Source.OriginalString.Contains("SizeResources_Ratio");
            });
            if (temp != null)
            {
                _ = Application.Current.Resources.MergedDictionaries.Remove(temp);
            }
            ResourceDictionary resourceDict = new ResourceDictionary();
            resourceDict.Source = new Uri($"/DravoVel.WinUI;component/Theme/FontSize/SizeResources_Ratio{fontsize}.xaml", UriKind.Relative);
            // The new ratio dictionary is appended last. In WPF merged dictionaries, a later
            // dictionary wins a key lookup over earlier ones.
            Application.Current.Resources.MergedDictionaries.Add(resourceDict);
        }
        /// <summary>
        /// Callback from the web login window. It refreshes the account with the returned token and
        /// ignores the code.
        /// </summary>
        private async void LoginWebResult(int code, string token)
        {
            await AccountManager.RefreshAccountAsync(token);
        }
        /// <summary>
        /// Shows the OOBE page and publishes its notification only while AppConfiguration.OOBEFlag
        /// is false. It is called both after the chat panel fades in and when the root grid
        /// slide-in finishes.
        /// </summary>
        public void OOBERunApp()
        {
            if (!AppConfiguration.Instance.OOBEFlag)
            {
                this._viewModel.IsShowOOBE = true;
                EventAggregator.Instance.Publish("Notify_ShowOOBEPage");
            }
        }
        /// <summary>
        /// Logged in, the watermark image is generated asynchronously into the view model. Logged
        /// out, it is cleared to null. It is called at load, on Notify_AccountStatus, and on
        /// work-area changes.
        /// </summary>
        private async void SetWatermarkSource(bool isLogin)
        {
            Logs.Log("DravoVelMainWindow SetWatermarkSource Begin");
            if (isLogin)
            {
                this._viewModel.WatermarkSource = await ImplicitWartmark.Instance.GenerateWatermarkIMGSourceAsync(8);
            }
            else
            {
                this._viewModel.WatermarkSource = null;
            }
            Logs.Log("DravoVelMainWindow SetWatermarkSource End");
        }
        /// <summary>
        /// Brings the window back. If it is hidden, the service is told the UI is visible and the
        /// window is shown, then the root grid timer starts. A minimized window is restored, and
        /// the window is activated in every case.
        /// </summary>
        private void ShowWindow(string para)
        {
            Logs.Log("DravoVelMainWindow ShowWindow");
            if (!this.IsVisible)
            {
                Logs.Log("DravoVelMainWindow ShowWindow Visible is hidden");
                MainServiceCommandControl.AppUIVisible();
                this.Show();
                RootGridInAnimation();
            }
            if (this.WindowState != WindowState.Normal)
            {
                this.WindowState = WindowState.Normal;
            }
            this.Activate();
        }
        /// <summary>
        /// Input is disabled before the modal dialog and re-enabled after it. ShowDialog blocks
        /// until the dialog is dismissed, so the enable publish runs only after the user closes it.
        /// </summary>
        private void Notify_DGPUMessageShow()
        {
            Logs.Log("DravoVelMainWindow Notify_DGPUMessageShow");
            EventAggregator.Instance.Publish("Notify_InputTBEnable", false);
            DravovelMessageBox.ShowDialog(StringResources.Device_DGPUMode, StringResources.ApplicationName, DravovelMessageBoxButton.OK, DravovelMessageBoxLocal.DravovelConversationWindow);
            EventAggregator.Instance.Publish("Notify_InputTBEnable", true);
        }
        /// <summary>
        /// Closes the more-function popup and, when logged in, reloads the chat history list. The
        /// bool argument is not used.
        /// </summary>
        private void ViewModel_IsOpenFunction(object sender, bool e)
        {
            if (MoreFunctionMenuPopup.IsOpen)
            {
                MoreFunctionMenuPopup.IsOpen = false;
            }
            if (AccountManager.IsLogin)
            {
                ChatHistory.SetHistoryDialogueData();
            }
        }


        /// <summary>
        /// When the frame shows a KnowledgeBasePage, removes every adorner attached to its
        /// BdBehabiors element. For any other page it does nothing.
        /// </summary>
        private void ChatPanel_HiddenAdorner()
        {

            if (frame.NavigationService.Content is KnowledgeBasePage knowledgeBasePage)
            {
                AdornerLayer? adornerLayer = AdornerLayer.GetAdornerLayer(knowledgeBasePage);
                if (adornerLayer != null)
                {
                    Adorner[] adorners = adornerLayer.GetAdorners(knowledgeBasePage.BdBehabiors);
                    if (adorners != null)
                    {
                        foreach (Adorner adorner in adorners)
                        {
                            adornerLayer.Remove(adorner);
                        }
                    }
                }
            }
        }
        #endregion Private Functions

        #region Event Functions


        /// <summary>
        /// Ignores size changes before Loaded, when the chat width has not been computed yet. After
        /// that, the side panel gets whatever width the chat column leaves, and the ratio resources
        /// are re-picked.
        /// </summary>
        private void DravoVelMainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsLoaded)
            {
                Logs.Log("DravoVelMainWindow Instance_SideExtendChanged Loaded");
                this.sideExtend.Width = this.Width - _viewModel.ChatWidth;
                CountRate();
            }
        }

        private void DravoVelMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Task.Run only hops back to the UI thread via Dispatcher.Invoke, so the watermark
            // starts after the rest of Loaded has been queued.
            Task.Run(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    SetWatermarkSource(AccountManager.IsLogin);
                });
            });
            //设置窗体宽度
            var swidth = GetPrimaryScreen().Height * normalwidth / normalheight; // 计算当前窗口宽度
            // The chat column takes a quarter of the derived width, with a floor of 360. For
            // example, 1080 height gives 480, and 768 height gives 341.33, raised to 360.
            var distance = swidth * 0.25; // 计算缩小25%后的宽度
            // 设置chatpannel的宽度
            _viewModel.ChatWidth = distance > 360 ? distance : 360;
            // 设置extendpannel的宽度
            sideExtend.Width = this.Width - _viewModel.ChatWidth;

            //设置分辨率大小
            CountRate();
            WindowAppState.WindowChatWidth = _viewModel.ChatWidth;
            WindowAppState.WindowSideExtendWidth = sideExtend.Width;
            WindowAppState.WindowHeight = this.Height;

            //左右两边初始化展开
            chatPanel.SetValue(MarginProperty, new Thickness(_viewModel.ChatWidth, 0, 0, 0));
            // Height value broadcast for the chat panel: work-area height minus two fixed offsets,
            // 191 and 52. A 1040 work area gives 797.
            var swResult = SystemParameters.WorkArea.Height - 191 - 52;
            EventAggregator.Instance.Publish<double>("Notify_ScreenChange", swResult);
            CountRate();
            // The chat panel first gets a left margin equal to ChatWidth, and ChatPanelInAnimation
            // slides that margin to 0.
            ChatPanelInAnimation();
            MainServiceCommandControl.AppUIVisible();
            FileCacheManager<string, int, string>.Instance.StartCacheWriterThread();
            DravoVelStartup.dtm2 = DateTime.Now;
            // Startup time is the gap between DravoVelStartup.dtm1, set elsewhere, and dtm2, set
            // just above.
            Logs.Log($"Application started, time: {(DravoVelStartup.dtm2 - DravoVelStartup.dtm1).TotalSeconds}S");
            Logs.Log("DravoVelMainWindow_Loaded UpdateWindow Start");
            // The update-window subscription is made before _UpdateWindow is created on the
            // dispatcher, so Notify_Update relies on creation having run first.
            EventAggregator.Instance.Subscribe<string>("Notify_ShowUpdateWindow", Notify_Update);
            Task.Run(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    _UpdateWindow = new UpdateWindow();
                });
            });
        }

        UpdateWindow _UpdateWindow;
        /// <summary>
        /// Shows the update window and hides the main window.
        /// </summary>
        private void Notify_Update(string message)
        {
            Logs.Log("DravoVelMainWindow Notify_Update");
            _UpdateWindow.Show();
            this.Hide();
        }
        private void MoreFunctionBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.IsOpenMoreFunction)
            {
                _viewModel.IsOpenMoreFunction = false;
                return;
            }
            _viewModel.IsOpenMoreFunction = true;
        }

        /// <summary>
        /// Shows or collapses the file-selection tip overlay from the locator's flag.
        /// </summary>
        private void Instance_ShowTipFunction(object? sender, bool e)
        {
            if (e)
            {
                SelectFileDialogInfo.Visibility = Visibility.Visible;
            }
            else
            {
                SelectFileDialogInfo.Visibility = Visibility.Collapsed;
            }
        }

        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Sends the UI to tray and ends the process through RootGridOutAnimation. If an update is
        /// downloading or installing, it is cancelled and its handler unregistered first. Any
        /// exception also leads to Environment.Exit(0).
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Logs.Log("DravoVelMainWindow CloseBtn_Click");
                if (StateManager.IsUpdateDownloadOrInstall)
                {

                    UpdateServiceCommandControl.CancelUpdate();
                    UpdateServiceCommandControl.UnregisterUpdateHandle();
                    MainServiceCommandControl.AppUIToTray();
                    RootGridOutAnimation();
                }
                else
                {
                    MainServiceCommandControl.AppUIToTray();
                    RootGridOutAnimation();

                }
            }
            catch (Exception ex)
            {
                Environment.Exit(0);
            }
            finally
            {
                LudpNativeControl.TrackEvent("Launch", "Exit");
            }
        }

        /// <summary>
        /// Converts the main window's screen bounds from device pixels to WPF units by dividing by
        /// the DPI scale. A 2560-pixel-wide screen at scale 1.5 yields 1706.67.
        /// </summary>
        private Size GetCurrentScreen()
        {
            Window mainWindow = Application.Current.MainWindow;
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(mainWindow).Handle);
            Matrix m = PresentationSource.FromVisual(mainWindow).CompositionTarget.TransformToDevice;  // 获取当前屏幕DPI缩放比
            double dx = m.M11, dy = m.M22;
            double width = screen.Bounds.Width / dx;
            double height = screen.Bounds.Height / dy;
            return new Size(width, height);
        }
        /// <summary>
        /// Returns the primary screen size from SystemParameters, already in WPF device-independent
        /// units, and logs it.
        /// </summary>
        private Size GetPrimaryScreen()
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;
            Logs.Log($"DravoVelMainWindow GetPrimaryScreen Size: width {width} height {height}");
            return new Size((double)width, (double)height);
        }
        #endregion Event Functions

        #region Animation

        /// <summary>
        /// Builds a fresh 0.5 s margin animation each call. The Contains check therefore only ever
        /// sees a new instance, while the storyboard and its Completed handler are created once.
        /// </summary>
        private void ChatPanelInAnimation()
        {
            Logs.Log("DravoVelMainWindow ChatPanelInAnimation Begin");
            var chatPanelInAnimation = new ThicknessAnimation();
            chatPanelInAnimation.From = new Thickness(_viewModel.ChatWidth, 0, 0, 0);
            chatPanelInAnimation.To = new Thickness(0, 0, 0, 0);
            chatPanelInAnimation.Duration = TimeSpan.FromSeconds(0.5);
            chatPanelInAnimation.EasingFunction = new QuadraticEase();

            if (_chatPanelInSB == null)
            {
                _chatPanelInSB = new Storyboard();
                // TimeSpan(long) counts 100 ns ticks, so this BeginTime is 300 ticks, or 0.03 ms.
                _chatPanelInSB.BeginTime = new TimeSpan(300);
                // After the slide, the margin is set to 0 as a local value, then after 300 ms the
                // fade-in starts.
                _chatPanelInSB.Completed += async (object? sender, EventArgs args) =>
                {
                    this.chatPanel.SetValue(MarginProperty, new Thickness(0, 0, 0, 0));
                    await Task.Delay(300);
                    ChatPanelVisibleAnimation();
                };
            }
            if (!_chatPanelInSB.Children.Contains(chatPanelInAnimation))
            {
                _chatPanelInSB.Children.Add(chatPanelInAnimation);
            }

            Storyboard.SetTarget(chatPanelInAnimation, this.chatPanel);
            Storyboard.SetTargetProperty(chatPanelInAnimation, new PropertyPath(FrameworkElement.MarginProperty));

            _chatPanelInSB.Begin();
            Logs.Log("DravoVelMainWindow ChatPanelInAnimation End");
        }

        /// <summary>
        /// Resets opacity to 0 and fades it to 1 over 0.5 s. On completion, it subscribes
        /// SetWatermarkSource to account status and checks OOBE, so these follow the startup
        /// animation.
        /// </summary>
        private void ChatPanelVisibleAnimation()
        {
            Logs.Log("DravoVelMainWindow ChatPanelVisibleAnimation Begin");
            ChatPanel.Opacity = 0;
            DoubleAnimation chatPanelVisibleAnimation = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(0.5)
            };
            // A new storyboard is made each call, so every call also adds another Completed
            // handler on that new instance.
            _chatPanelVisibleSB = new Storyboard();
            _chatPanelVisibleSB.Completed += (object sender, EventArgs args) =>
            {
                EventAggregator.Instance.Subscribe<bool>("Notify_AccountStatus", SetWatermarkSource);
                OOBERunApp();
            };
            if (!_chatPanelVisibleSB.Children.Contains(chatPanelVisibleAnimation))
            {
                _chatPanelVisibleSB.Children.Add(chatPanelVisibleAnimation);
            }

            Storyboard.SetTarget(chatPanelVisibleAnimation, this.ChatPanel);
            Storyboard.SetTargetProperty(chatPanelVisibleAnimation, new PropertyPath(FrameworkElement.OpacityProperty));

            _chatPanelVisibleSB.Begin();
            Logs.Log("DravoVelMainWindow ChatPanelVisibleAnimation End");
        }

        private void RootGridInAnimation()
        {
            Logs.Log("DravoVelMainWindow RootGridInAnimation Begin");
            this._rootGridInTimer.Start();
        }

        /// <summary>
        /// Each tick reads the root grid's left margin. A positive margin is capped at 35, so 100
        /// becomes 35. A margin of 0 or less stops the timer, pins the margin at 0 and runs the
        /// OOBE check.
        /// </summary>
        private void RootGridInTimer_Tick(object? sender, EventArgs e)
        {
            Thickness thickness = (Thickness)rootGrid.GetValue(FrameworkElement.MarginProperty);
            if (thickness.Left > 0)
            {
                double leftStep = thickness.Left;
                leftStep = leftStep >= 35 ? 35 : leftStep;
                rootGrid.SetValue(FrameworkElement.MarginProperty, new Thickness(leftStep, 0, 0, 0));
            }
            else
            {
                this._rootGridInTimer.Stop();
                rootGrid.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0));
                OOBERunApp();
            }
        }

        /// <summary>
        /// Terminates the process with exit code 0. If Exit throws, the message is logged and exit
        /// is tried again.
        /// </summary>
        private void RootGridOutAnimation()
        {
            try
            {
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Logs.Log("DravoVelMainWindow RootGridOutAnimation ex:" + ex.Message);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Pushes the root grid right by 35 per tick until the margin reaches the window width,
        /// then stops and exits. With a width of 1440, the margin goes 0, 35 and onward to 1435,
        /// then 1470, and the next tick exits.
        /// </summary>
        private void RootGridOutTimer_Tick(object? sender, EventArgs e)
        {
            Thickness thickness = (Thickness)rootGrid.GetValue(FrameworkElement.MarginProperty);
            if (thickness.Left < this.Width)
            {
                thickness.Left += 35;
                rootGrid.SetValue(FrameworkElement.MarginProperty, new Thickness(thickness.Left, 0, 0, 0));
            }
            else
            {
                this._rootGridOutTimer.Stop();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Slides the side panel in over 0.3 s, from a left margin equal to its width to 0. The
        /// chat slide-in and side slide-out storyboards are stopped first, and the panel is made
        /// visible before animating so the slide can be seen.
        /// </summary>
        private void SideInAnimation()
        {
            Logs.Log("DravoVelMainWindow SideInAnimation Begin");
            this._chatPanelInSB?.Stop();
            this._sideOutSB?.Stop();
            this.sideExtend.Visibility = Visibility.Visible;
            this.Opacity = 1;
            this.Background = new SolidColorBrush(Colors.Transparent);
            ThicknessAnimation sideInAnimation = new ThicknessAnimation();
            sideInAnimation.From = new Thickness(this.sideExtend.Width, 0, 0, 0);
            sideInAnimation.To = new Thickness(0, 0, 0, 0);
            sideInAnimation.Duration = TimeSpan.FromSeconds(0.3);
            sideInAnimation.EasingFunction = new QuadraticEase();
            if (_sideInSB == null)
            {
                _sideInSB = new Storyboard();
            }
            // A new animation is added to the reused storyboard on each call.
            _sideInSB.Children.Add(sideInAnimation);
            Storyboard.SetTarget(sideInAnimation, this.sideExtend);
            Storyboard.SetTargetProperty(sideInAnimation, new PropertyPath(FrameworkElement.MarginProperty));

            _sideInSB.Begin();
            // The flag is set immediately, not when the storyboard completes.
            this._isExtend = true;
            SetImplicitWartmarkLeft(this._isExtend); // 设置左侧水印显示/隐藏
            Logs.Log("DravoVelMainWindow SideInAnimation End");
        }

        /// <summary>
        /// Slides the side panel back out by animating its margin from 0 to its own width. The
        /// slide-in storyboard is stopped first. The panel is collapsed only in the Completed
        /// handler, after the motion ends.
        /// </summary>
        private void SideOutAnimation()
        {
            Logs.Log("DravoVelMainWindow SideOutAnimation Begin");
            ThicknessAnimation sideOutAnimation = new ThicknessAnimation();
            sideOutAnimation.To = new Thickness(this.sideExtend.Width, 0, 0, 0);
            sideOutAnimation.From = new Thickness(0, 0, 0, 0);
            sideOutAnimation.Duration = TimeSpan.FromSeconds(0.3);
            sideOutAnimation.EasingFunction = new QuadraticEase();
            _sideInSB?.Stop();
            if (_sideOutSB == null)
            {
                _sideOutSB = new Storyboard();
                // Attached once, when the storyboard is first created, so repeated slide-outs do
                // not stack handlers.
                _sideOutSB.Completed += (object s, EventArgs e) =>
                {
                    this.sideExtend.Visibility = Visibility.Collapsed;
                };
            }
            _sideOutSB.Children.Add(sideOutAnimation);
            Storyboard.SetTarget(sideOutAnimation, this.sideExtend);
            Storyboard.SetTargetProperty(sideOutAnimation, new PropertyPath(FrameworkElement.MarginProperty));

            _sideOutSB.Begin();
            this._isExtend = false;
            SetImplicitWartmarkLeft(this._isExtend); // 设置左侧水印显示/隐藏
            Logs.Log("DravoVelMainWindow SideOutAnimation End");
        }

        /// <summary>
        /// The left watermark is visible only while the side panel is extended.
        /// </summary>
        private void SetImplicitWartmarkLeft(bool isExtend)
        {
            if (isExtend)
            {
                this.implicitWartmarkLeft.Visibility = Visibility.Visible;
            }
            else
            {
                this.implicitWartmarkLeft.Visibility = Visibility.Collapsed;
            }
        }
        #endregion Animation

        /// <summary>
        /// Any radio choice in the menu closes the more-function popup.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            MoreFunctionMenuPopup.IsOpen = false;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Only a WorkArea change triggers work. It redoes the same sizing as SetWindLocation and
        /// Loaded, but aligns Left to the work-area width instead of the screen width, and also
        /// caps MaxHeight.
        /// </summary>
        private void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "WorkArea")
            {
                var swidth = GetPrimaryScreen().Height * normalwidth / normalheight; // 计算当前窗口宽度
                var distance = swidth * 0.25; // 计算缩小25%后的宽度
                double diff = distance > 360 ? 0 : (360 - distance); // 计算相差值,并判断是否超出限制
                this.MaxHeight = SystemParameters.WorkArea.Height;
                this.Height = SystemParameters.WorkArea.Height;
                this.Width = swidth * 0.75; // 设置宽度
                this.Width += diff; // 补充宽度差
                this.Left = SystemParameters.WorkArea.Width - this.Width;
                this.Top = 0;

                // The same 360 floor as in Loaded, with the side panel taking the rest of the
                // window width.
                _viewModel.ChatWidth = distance > 360 ? distance : 360;
                sideExtend.Width = this.Width - _viewModel.ChatWidth;

                //设置分辨率大小
                CountRate();
                WindowAppState.WindowChatWidth = _viewModel.ChatWidth;
                WindowAppState.WindowSideExtendWidth = sideExtend.Width;
                WindowAppState.WindowHeight = this.Height;
                // 计算高度控制值
                var wValue = SystemParameters.WorkArea.Height - 191 - 52;
                EventAggregator.Instance.Publish<double>("Notify_ScreenChange", wValue); // 用于更新ChatPanel.xaml的高度
                EventAggregator.Instance.Publish<string>("Notify_StaticPropertyChanged", String.Empty);
                // Passes true, so a watermark is generated whatever AccountManager.IsLogin
                // reports.
                SetWatermarkSource(true);
            }
        }

        /// <summary>
        /// Focus is queued with BeginInvoke at Render priority, so the call returns at once. The
        /// button gets focus after queued work of higher priority, such as Normal and DataBind
        /// operations, has run.
        /// </summary>
        private void Notify_ToSealAccountGetFocus()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SealAccountControl.btnGotIt.Focus();
            }), DispatcherPriority.Render);
        }
    }
}
