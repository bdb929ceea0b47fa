/*
 * Code-behind for the settings page. It shows bundled legal PDFs in a WebView2 overlay, opens a
 * privacy page in the default browser and sends a typed chat-turn count to the main service. It
 * also lets the user choose start and end times for the indexing window and opens or refocuses a
 * single update window. The stored window loads asynchronously at construction into start, end and
 * their combo indices. Each selection change is checked against the other bound and is either
 * saved or rolled back.
 */
using DravoVel.WinUI.Controls;
using DravoVel.WinUI.View.Update;
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using DravoVel.Model.Enums;
using System;
using Microsoft.Web.WebView2.Core;
using DravoVel.Communication.Service;

namespace DravoVel.WinUI.View.Setting
{
    public partial class SettingPage : Page
    {
        private SettingsPageVM _viewModel = new SettingsPageVM();
        private UpdateWindowSetting _UpdateWindow;
        private  CoreWebView2Environment _webView2Env = null;
        /// <summary>
        /// This flag is true only while SetTime_Checked runs the command. Any SelectionChanged
        /// raised during that run just records the value, without validating or saving it.
        /// </summary>
        private bool isLoadFlag = false;

        #region 插入链接换行显示文本所用参数
        private double normalwidth = 1920;
        private double normalheight = 1080;
        #endregion

        /// <summary>
        /// The current start and end times are held as strings, such as "01:00:00", and looked up
        /// in _viewModel.Source.
        /// </summary>
        private string start = string.Empty;

        private string end = string.Empty;

        /// <summary>
        /// These hold the last accepted positions in Source. A combo is reset to them when a choice
        /// is rejected.
        /// </summary>
        private int oldStartIndex = 0;

        private int oldEndIndex = 0;

        public SettingPage()
        {
            InitializeComponent();
            this.DataContext = this._viewModel;
            // GetSetTimeData runs once the stored indexing window has finished loading.
            LoadSetTimeData();
        }

        /// <summary>
        /// The constructor cannot await, so the stored window loads in the background and is
        /// applied to the view model once the load completes.
        /// </summary>
        private async void LoadSetTimeData()
        {
            await FileCacheManager<string, int, string>.Instance.LoadVectoringTimeAsync();
            GetSetTimeData();
        }

        private void License_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each of the three legal links shows its own caption, hides the other two, points the
            // WebView at a PDF in the executable's folder and reveals the overlay grid.
            string pdfPath = AppDomain.CurrentDomain.BaseDirectory + "\\隐私政策.pdf";
            this.txt_privacy.Visibility = Visibility.Visible;
            this.txt_service.Visibility = Visibility.Collapsed;
            this.txt_youth.Visibility = Visibility.Collapsed;
            webviewPdf.Source = new Uri(pdfPath);
            this.grid_pdf.Visibility = Visibility.Visible;
        }

        private void Generative_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.txt_privacy.Visibility = Visibility.Collapsed;
            this.txt_service.Visibility = Visibility.Visible;
            this.txt_youth.Visibility = Visibility.Collapsed;
            string pdfPath = AppDomain.CurrentDomain.BaseDirectory + "\\联想小天（商用Beta版）服务协议.pdf";
            webviewPdf.Source = new Uri(pdfPath);
            this.grid_pdf.Visibility = Visibility.Visible;
        }

        private void YoungRequest_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.txt_privacy.Visibility = Visibility.Collapsed;
            this.txt_service.Visibility = Visibility.Collapsed;
            this.txt_youth.Visibility = Visibility.Visible;
            string pdfPath = AppDomain.CurrentDomain.BaseDirectory + "\\联想儿童个人信息保护规则.pdf";
            webviewPdf.Source = new Uri(pdfPath);
            this.grid_pdf.Visibility = Visibility.Visible;
        }

        private void PrivacyStatement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string helpUrl = "https://www.vendor.example/privacy";
            OpenUrlInBrower(helpUrl);
        }

        private void OpenUrlInBrower(string url)
        {
            // Only URLs beginning with "https", in any letter case, reach the shell.
            // UseShellExecute is needed on .NET Core for a URL to open in the default browser.
            if(string.IsNullOrEmpty(url) || !url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                Logs.Log("SettingPage OpenUrlInBrowerFailed, invalid url=" + url + ".");
                return;
            }
            Logs.Log("SettingPage OpenUrlInBrowerTry to open url="+ url + ".");
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex) 
            {
                Logs.Log("SettingPage OpenUrlInBrowerException=" + ex.Message);
            }
        }

        private System.Windows.Size GetPrimaryScreen()
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;
            Logs.Log($"SwitchCloudTipsWindow GetPrimaryScreen Size: width {width} height {height}");
            return new System.Windows.Size(width, height);
        }

        /// <summary>
        /// PreviewTextInput fires before WPF inserts e.Text, so textBox.Text does not yet hold the
        /// new character. For example, typing 5 into a box holding "1" stores "5" as Turns.
        /// Non-digit input falls back to the current box text.
        /// </summary>
        private async void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)

        {
            Logs.Log("SettingPage TextBox_PreviewTextInput Start");
            // 使用正则表达式检查是否存在非英文文本
            Regex regex = new Regex(@"[^\x00-\x7F]+");


            // Marking the event handled makes WPF drop non-digit or non-ASCII input. The rest of
            // the method still runs for that input.
            if (!IsNumber(e.Text) || regex.IsMatch(e.Text))
            {
                e.Handled = true; // 阻止输入非英文文本
            }


            TextBox textBox = (TextBox)sender;
            // Strips characters in U+4E00–U+9FFF (the CJK Unified Ideographs block) from the text
            // that is already in the box.
            textBox.Text = RemoveChineseCharacters(textBox.Text);

            // 获取最终的数字
            if (IsNumber(e.Text))
            {
                _viewModel.Turns = e.Text;
            }
            else
            {
                _viewModel.Turns = textBox.Text;
            }

            if (string.IsNullOrEmpty(_viewModel.Turns))
            {
                return;
            }

            try
            {
                // Convert.ToInt32 throws on text such as "12a" or on values beyond the int range.
                // The catch logs the error, leaving the box with its stripped text.
                int turns = Convert.ToInt32(_viewModel.Turns);
                var chatTurnsReq = new ChatTurnsReq
                {
                    Turns = turns
                };
                string request = chatTurnsReq.SerializeByJsonNet();
                // The box is emptied while the service call is awaited and then shows Turns, so it
                // ends as "5" in the example above.
                textBox.Text = string.Empty;
                await MainServiceCommandControl.ChangeChatTurnsAsync(request);
                textBox.Text = _viewModel.Turns;
            }
            catch (Exception ex)
            {
                Logs.Log("SettingPage TextBox_PreviewTextInput error:" + ex.Message);
            }
            Logs.Log("SettingPage TextBox_PreviewTextInput End");
            return;
        }

        /// <summary>
        /// For a single keystroke only digits pass. Whole strings such as "-3" or " 7" also parse.
        /// </summary>
        private bool IsNumber(string text)
        {
            return int.TryParse(text, out _);
        }

        private string RemoveChineseCharacters(string input)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in input)
            {
                if (!IsChineseCharacter(c))
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        private bool IsChineseCharacter(char c)
        {
            return c >= 0x4E00 && c <= 0x9FFF;
        }

        private void TextBlock_Click(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Closes the PDF overlay by hiding the grid and all three captions. The WebView keeps its
        /// last Source.
        /// </summary>
        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.txt_privacy.Visibility = Visibility.Collapsed;
            this.txt_service.Visibility = Visibility.Collapsed;
            this.txt_youth.Visibility = Visibility.Collapsed;
            this.grid_pdf.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// When both stored bounds are empty, the time switch is off. Otherwise it is on, and a
        /// missing Begin becomes "01:00:00" and a missing End becomes "24:00:00". For example,
        /// Begin "" with End "18:00:00" gives 01:00:00–18:00:00.
        /// </summary>
        private void GetSetTimeData()
        {
            if (FileCacheManager<string, int, string>.globalVectorTime != null)
            {
                if (string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.Begin) && string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.End))
                {
                    _viewModel.IsShowSetTime = false;
                    SetTime_UnChecked(null, null);
                }
                else
                {
                    _viewModel.IsShowSetTime = true;
                    // SetTime_Checked runs before start and end are assigned here. Selection
                    // events raised by the command therefore only record values, and the lines
                    // below then overwrite them from the stored window.
                    SetTime_Checked(null, null);
                    start = string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.Begin) ? "01:00:00" : FileCacheManager<string, int, string>.globalVectorTime.Begin;
                    oldStartIndex = _viewModel.Source.IndexOf(start);
                    end = string.IsNullOrEmpty(FileCacheManager<string, int, string>.globalVectorTime.End) ? "24:00:00" : FileCacheManager<string, int, string>.globalVectorTime.End;
                    oldEndIndex = _viewModel.Source.IndexOf(end);
                }
            }
        }

        private void SetTime_Checked(object sender, RoutedEventArgs e)
        {
            // The flag brackets Execute, so changes raised synchronously by the command take the
            // record-only path. Changes raised after Execute returns are validated as usual.
            isLoadFlag = true;
            _viewModel.SetTimeCommand?.Execute(true);
            isLoadFlag = false;
        }

        private void SetTime_UnChecked(object sender, RoutedEventArgs e)
        {
            _viewModel.SetTimeCommand?.Execute(false);
        }

        private void Start_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            // While loading, the new value becomes the rollback point without being checked or
            // saved.
            if (isLoadFlag)
            {
                start = combox.SelectedValue as string;
                oldStartIndex = _viewModel.Source.IndexOf(start);
                return;
            }
            if (combox != null)
            {
                start = combox.SelectedValue as string;
            }

            // The pair is saved only when start is strictly earlier than end. For example,
            // 08:00:00 against 18:00:00 is saved, while 18:00:00 against 08:00:00, or two equal
            // times, is rejected.
            if (CheckStartTimeBeforeEndTime(start, end))
            {
                oldStartIndex = _viewModel.Source.IndexOf(start);
                // SetVectoringTimeAsync is not awaited, so the handler returns before the pair has
                // been stored.
                FileCacheManager<string, int, string>.Instance.SetVectoringTimeAsync(start, end);
            }
            else
            {
                // Restoring SelectedIndex raises SelectionChanged again. That pass reads start
                // from the restored item and, if the pair is valid, saves it again.
                Combox_Start.SelectedIndex = oldStartIndex;
                ToastModel notice = new ToastModel()
                {
                    ToastType = ToastType.Warm,
                    Content = StringResources.SettingTimeMsg
                };
                EventAggregator.Instance.Publish("Notify_ShowToast", notice);
            }
        }

        /// <summary>
        /// Mirrors Start_SelectionChanged with the two bounds swapped: it updates end and
        /// oldEndIndex, and rolls back Combox_End.
        /// </summary>
        private void End_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            if (isLoadFlag)
            {
                end = combox.SelectedValue as string;
                oldEndIndex = _viewModel.Source.IndexOf(end);
                return;
            }
            if (combox != null)
            {
                end = combox.SelectedValue as string;
            }

            if (CheckStartTimeBeforeEndTime(start, end))
            {
                oldEndIndex = _viewModel.Source.IndexOf(end);
                FileCacheManager<string, int, string>.Instance.SetVectoringTimeAsync(start, end);
            }
            else
            {
                Combox_End.SelectedIndex = oldEndIndex;
                ToastModel notice = new ToastModel()
                {
                    ToastType = ToastType.Warm,
                    Content = StringResources.SettingTimeMsg
                };
                EventAggregator.Instance.Publish("Notify_ShowToast", notice);
            }

        }

        private bool CheckStartTimeBeforeEndTime(string startTime, string endTime)
        {
            // Both strings must parse as TimeSpan. A null or unparseable value makes the check
            // fail, which rolls the combo back.
            if (TimeSpan.TryParse(startTime, out TimeSpan start) && TimeSpan.TryParse(endTime, out TimeSpan end))
            {
                return start < end;
            }
            return false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // While an update check is running, only a warning toast is shown. Otherwise a single
            // UpdateWindowSetting is either created or restored and activated.
            if (StateManager.IsUpdateChecking)
            {
                ToastModel notice = new ToastModel()
                {
                    ToastType = ToastType.Warm,
                    Content = StringResources.Update_CheckForUpdates
                };
                EventAggregator.Instance.Publish("Notify_ShowToast", notice);
            }
            else
            {
                if (_UpdateWindow == null)
                {
                    _UpdateWindow = new UpdateWindowSetting();
                    _UpdateWindow.Closed += _UpdateWindow_Closed;
                    _UpdateWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    // Left is the screen width minus the main window width, plus half the
                    // difference between WindowSideExtendWidth and the update window's width. For
                    // example, 1920 − 400 + (400 − 300) / 2 = 1570. Top centres the window
                    // vertically on the primary screen.
                    _UpdateWindow.Left = GetPrimaryScreen().Width - Application.Current.MainWindow.ActualWidth + (WindowAppState.WindowSideExtendWidth - _UpdateWindow.Width) / 2;
                    _UpdateWindow.Top = (GetPrimaryScreen().Height - _UpdateWindow.Height) / 2;
                    _UpdateWindow.Show();
                }
                else
                {
                    _UpdateWindow.WindowState = WindowState.Normal;
                    _UpdateWindow.Activate();
                }
            }
        }

        private void _UpdateWindow_Closed(object sender, EventArgs e)
        {
            // Unsubscribing and clearing the field makes the next click create a fresh window
            // instead of activating a closed one.
            _UpdateWindow.Closed -= _UpdateWindow_Closed;
            _UpdateWindow = null;
        }



        private async void settingWind_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the same options and WV2CachePath folder as the other PDF views, giving
            // webviewPdf a culture-aware environment once this has finished.
            CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions(
                   null, CultureInfoManager.CurrentUICulture.Name, null, true);
            _webView2Env = await CoreWebView2Environment.CreateAsync(null, Webview2CachePath.WV2CachePath, options);

            await this.webviewPdf.EnsureCoreWebView2Async(_webView2Env);
        }
    }
}
