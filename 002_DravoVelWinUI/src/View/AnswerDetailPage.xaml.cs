/*
 * Shows one chat answer as Markdown and handles its copy and export actions. The hosting code
 * calls LoadPageData with a ChatBaseModel, which fills the Markdown viewer and passes the model to
 * the view model's LoadedCommand. When the view model raises ShowTxtTipFunction, the page shows a
 * localized toast through the main view model and starts a 3-second timer. Ctrl+C and a menu item
 * both copy only the viewer's current selection to the clipboard as Unicode text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DravoVel.Framework;
using DravoVel.Model.Entity;
using DravoVel.ViewModel;
using DravoVel.ViewModel.ViewModel;
using System.Windows.Threading;
using DravoVel.Localization;
using DravoVel.Model.Enums;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// AnswerDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class AnswerDetailPage : Page
    {
        DispatcherTimer? timer;
        AnswerDetailPageVM _viewModel = new AnswerDetailPageVM();
        public AnswerDetailPage()
        {
            InitializeComponent();
            DataContext = _viewModel;
            _viewModel.ShowTxtTipFunction += ViewModel_ShowTxtTipFunction;
        }

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            timer?.Stop();
        }

        private void ViewModel_ShowTxtTipFunction(object sender, ChatTipInfoType chatTipInfo)
        {
            // Only Copy and Export produce a toast; any other tip value skips the switch but still
            // starts the timer.
            switch (chatTipInfo)
            {
                case ChatTipInfoType.Copy:
                    VMLocator.Instance.MainVM.ShowToastControl(ToastType.Info, StringResources.Tip_Copied);
                    break;
                case ChatTipInfoType.Export:
                    VMLocator.Instance.MainVM.ShowToastControl(ToastType.Info, StringResources.Tip_Export_Successful);
                    break;
            }
            // A fresh timer is created for each tip and replaces the field; with a 3-second
            // Interval its first Tick, which only calls Stop, arrives about 3 seconds after Start.
            timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(3)
            };
            timer.Tick += Timer_Tick;
            timer.Start();//启动计时器
        }

        /// <summary>
        /// 页面首次加载初始化数据
        /// </summary>
        /// <param name="model"></param>
        public void LoadPageData(ChatBaseModel? model)
        {
            Logs.Log("AnswerDetailPage LoadPageData");
            // A null model leaves the viewer with a null Markdown value, and the null is still
            // passed to LoadedCommand.
            markdownText.Markdown = model?.ChatText;
            _viewModel.LoadedCommand?.Execute(model);
        }


        /// <summary>
        /// 获取当前屏幕分辨率或设备独立像素
        /// </summary>
        /// <returns></returns>
        Size GetCurrentScreen()
        {
            Window window = Application.Current.MainWindow;
            // Picks the monitor that holds the main window, so the size is for that monitor and
            // not the primary one.
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(window).Handle);

            // TransformToDevice holds device pixels per DIP; at 150% scaling M11 is 1.5, so a
            // 1920-pixel-wide screen gives 1920 / 1.5 = 1280 DIPs.
            var dpiXY = PresentationSource.FromVisual(window).CompositionTarget.TransformToDevice;
            double dpiX = dpiXY.M11;  // 水平缩放
            double dpiY = dpiXY.M22;  // 垂直缩放

            var x = screen.Bounds.Width / dpiX; // 屏幕宽度（设备独立像素）
            var y = screen.Bounds.Height / dpiY; // 屏幕高度（设备独立像素）
            return new Size(x, y);
        }

        /// <summary>
        /// 导出菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // Stores the answer text on the button's Tag when its CommandParameter is a chat
            // model; the popup toggles open or closed either way.
            if (button?.CommandParameter is ChatBaseModel dataModel)
            {
                button.Tag = dataModel.ChatText;
            }
            if (ExportMenuPopup.IsOpen)
            {
                ExportMenuPopup.IsOpen = false;
            }
            else
            {
                ExportMenuPopup.IsOpen = true;
            }
        }

        private void markdownText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Equality with Modifiers matches Control alone, so Ctrl+Shift+C is not handled here.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.C)
            {
                // Without a hosting viewer the key is left unhandled and goes on to default
                // handling.
                if (markdownText.Document?.Parent == null)
                    return;
                // Marked handled before the selection is read, so with an empty selection nothing
                // is copied and the control's own copy does not run either.
                e.Handled = true;
                var selectText = (markdownText.Document.Parent as System.Windows.Controls.FlowDocumentScrollViewer)!.Selection?.Text;
                if (string.IsNullOrEmpty(selectText))
                    return;

                // Clear removes all existing clipboard content before the plain Unicode text is
                // set.
                Clipboard.Clear();
                Clipboard.SetData(DataFormats.UnicodeText, selectText);
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Same selection copy as the Ctrl+C path, for the context menu item; returns quietly
            // when nothing is selected.
            if (markdownText.Document?.Parent == null)
                return;
            var selectText = (markdownText.Document.Parent as System.Windows.Controls.FlowDocumentScrollViewer)!.Selection?.Text;
            if (string.IsNullOrEmpty(selectText))
                return;

            Clipboard.Clear();
            Clipboard.SetData(DataFormats.UnicodeText, selectText);
        }
    }
}
