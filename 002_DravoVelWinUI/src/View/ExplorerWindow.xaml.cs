/*
 * Builds a right-docked form window whose layout, validation tips and submit state are pushed into
 * an ExplorerViewModel set as its DataContext. The constructor maps an incoming status code to the
 * view model's submitted and rejected flags before the window is shown. Lost-focus and submit
 * handlers check the name, phone and email boxes, show or hide their tip text blocks, and copy
 * each tip's visibility into a matching HasErr flag on the view model. A message hook installed
 * once the window handle exists lets two custom window messages restore the window or end the
 * process.
 */
using DravoVel.Framework.Configuration;
using DravoVel.ViewModel.ViewModel.Explorer;
using System;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Interop;
using DravoVel.Framework;
using DravoVel.ViewModel.Global;
using System.Timers;
using DravoVel.ViewModel;
using DravoVel.Localization;
using Microsoft.Win32;
using System.Runtime.InteropServices.WindowsRuntime;
using MessageBox = System.Windows.MessageBox;
using DravoVel.WinUI.View.Windows;
using DravoVel.Model.Entity.PromptBox;
using DravoVel.Framework.Notify;
using System.Security.Cryptography;
using static Evritra.VantageService.Utilities.InterprocCommunication;
using Microsoft.Web.WebView2.Core;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// ExplorerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExplorerWindow : Window
    {
      
        #region Member Variable
        /// <summary>
        /// Reference design size: the window width is scaled by the primary screen height over this
        /// height, then taken at a quarter of the 1920 reference width.
        /// </summary>
        private readonly double _normalwidth = 1920;
        private readonly double _normalheight = 1080;

        /// <summary>
        /// Custom message ids matched in WndProc; they only take effect after OnSourceInitialized
        /// has installed the hook.
        /// </summary>
        private const int WM_WINDOWACTIVE = 1024;
        private const int WM_WINDOWEXIT = 1040;

        private ExplorerViewModel _viewModel = new ExplorerViewModel();

        #endregion
        #region Constructor

        public ExplorerWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }
        /// <summary>
        /// A status of -1 falls back to AppConfiguration.Instance.ExplorerFlag and also sets an
        /// error message. After that, 1 means not yet submitted, 2 means submitted and not
        /// rejected, and 4 means submitted and rejected. Any other value leaves the view model
        /// flags at their defaults.
        /// </summary>
        public ExplorerWindow(int explorerStatus,string sn,string mtm)
            : this()
        {
            _viewModel.sn = sn;
            _viewModel.mtm = mtm;
            if (explorerStatus == -1)
            {
                explorerStatus = AppConfiguration.Instance.ExplorerFlag;
                _viewModel.ErrMsg= StringResources.Explorer_GetStatusFailed;
            }
            switch (explorerStatus)
            {
                case 1:
                    _viewModel.IfHasSubmit = false;
                    return;
                case 2:
                    _viewModel.IfHasSubmit = true;
                    _viewModel.IfRejected = false;
                    return;
                case 4:
                    _viewModel.IfHasSubmit = true;
                    _viewModel.IfRejected = true;
                    break;
            }
        }


        #endregion
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Logs.Log("SplashWindow Window_Loaded Begin");
            // The window width is a quarter of the scaled reference width, with 334 as the floor.
            // On a 1080-high screen this gives 1920*1080/1080*0.25 = 480, which is over 334, so
            // the padding is 0. On a 720-high screen it gives 320, which adds 14 to reach 334.
            double extraWidth = (_normalwidth * GetPrimaryScreen().Height / _normalheight) * 0.25;
            double otherWidth = extraWidth > 334 ? 0 : 334 - extraWidth;
            // The window takes the full work-area height and is aligned to the right edge of the
            // work area. The scroll content keeps 350 units free for the rest of the layout.
            Height = SystemParameters.WorkArea.Height;
            Width = _normalwidth * GetPrimaryScreen().Height / _normalheight * 0.25; ;
            Width += otherWidth;
            Left = SystemParameters.WorkArea.Width - Width;
            svContent.Height = Height - 350;
            Logs.Log("SplashWindow Window_Loaded End");
        }
        private System.Windows.Size GetPrimaryScreen()
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;
            Logs.Log($"SplashWindow GetPrimaryScreen Size: width {width} height {height}");
            return new System.Windows.Size(width, height);
        }

        /// <summary>
        /// Environment.Exit ends the whole process, not just this window, so the close and cancel
        /// buttons both quit the application.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Environment.Exit(0);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            System.Environment.Exit(0);
        }

        private void tbPhone_LostFocus(object sender, RoutedEventArgs e)
        {
          CheckPhone();
        }

        /// <summary>
        /// Email is optional, so an empty box hides the tip. A non-empty value must match the
        /// pattern, which only accepts the listed top-level domains, and must be at most 30
        /// characters. Each failure shows its own localized text.
        /// </summary>
        private void tbEmail_LostFocus(object sender, RoutedEventArgs e)
        {
           
           if(!string.IsNullOrEmpty(tbEmail.Text))
            {
                // 定义邮箱地址正则表达式
                string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.(?:com|net|org|edu|gov|mil|info|biz|name|pro|mobi|travel|asia)$";
                // 检查邮箱地址是否匹配正则表达式
                if (!Regex.IsMatch(tbEmail.Text, pattern))
                {
                   
                    tblEmailTip.Text = StringResources.Explorer_PleaseInput_YourEmailTip;
                    tblEmailTip.Visibility = Visibility.Visible;
                }
                 else if (tbEmail.Text.Length > 30 )
                {
                    tblEmailTip.Text = StringResources.Explorer_EmailTip_Length;
                    tblEmailTip.Visibility = Visibility.Visible;
                }
                else
                {
                    tblEmailTip.Visibility = Visibility.Collapsed;
                }

            }
           else
            {
                tblEmailTip.Visibility = Visibility.Collapsed;
            }
            _viewModel.HasErrEmailTip = tblEmailTip.Visibility==Visibility.Visible;
        }
        /// <summary>
        /// Phone is required, so an empty box shows the tip. The pattern accepts exactly 11 digits
        /// that start with 1 followed by 3 to 9, so "13812345678" passes and "12812345678" fails.
        /// </summary>
        private void CheckPhone()
        {
            if (!string.IsNullOrEmpty(tbPhone.Text))
            {
                // 定义手机号正则表达式
                string pattern = @"^1[3456789]\d{9}$";
                // 检查手机号是否匹配正则表达式
                if (!Regex.IsMatch(tbPhone.Text, pattern))
                {
                    tblPhoneTip.Visibility = Visibility.Visible;
                }
                else
                {
                    tblPhoneTip.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                tblPhoneTip.Visibility = Visibility.Visible;
            }
            // The view model reads the error state from the tip's visibility, so the tip and the
            // flag always agree after this method runs.
            _viewModel.HasErrPhoneTip = tblPhoneTip.Visibility == Visibility.Visible;
        }
        /// <summary>
        /// Runs only the name and phone checks. Email is checked only when its box loses focus.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            CheckName();
            CheckPhone();
        }

        private void tbName_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckName();
        }

        /// <summary>
        /// Name is required and limited to 10 characters. The empty case and the too-long case set
        /// different tip texts.
        /// </summary>
        private void CheckName()
        {
           
            if (string.IsNullOrEmpty(tbName.Text))
            {
                tblNameTip.Text = StringResources.Explorer_NameTip;
                tblNameTip.Visibility = Visibility.Visible;
            }
            else if (tbName.Text.Length>10)
            {
                tblNameTip.Text = StringResources.Explorer_NameTip_Length;
                tblNameTip.Visibility = Visibility.Visible;
            }
            else
            {
                tblNameTip.Visibility = Visibility.Collapsed;
            }
            _viewModel.HasErrNameTip = tblNameTip.Visibility == Visibility.Visible;
        }



        /// <summary>
        /// The HwndSource exists only after the base source initialization, so the hook is added
        /// here and not in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            Logs.Log("ExplorerWindow OnSourceInitialized Begin");
            base.OnSourceInitialized(e);
            (PresentationSource.FromVisual(this) as HwndSource)?.AddHook(new HwndSourceHook(WndProc));
            Logs.Log("ExplorerWindow OnSourceInitialized End");
        }


        /// <summary>
        /// Returns IntPtr.Zero and never sets handled, so every message still goes on to default
        /// processing. The active message restores the window from minimized. The exit message ends
        /// the process.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
          
            switch (msg)
            {
                case WM_WINDOWACTIVE:
                    Logs.Log("ExplorerWindow WndProc Active");
                    if (WindowState == WindowState.Minimized)
                    {
                        WindowState = WindowState.Normal;
                    }
                    break;
                case WM_WINDOWEXIT:
                    Logs.Log("ExplorerWindow WndProc Exit");
                    System.Environment.Exit(0);
                    break;
      
            }
            return IntPtr.Zero;
        }
    }
}
