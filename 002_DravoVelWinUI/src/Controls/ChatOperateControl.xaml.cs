/*
 * Code-behind for the buttons under a chat answer. The export button toggles a menu popup,
 * goodbackBtn shows a toast, and feedbackBtn opens a feedback popup. The control listens for
 * Notify_FeedbackPopup, which FeedbackControl publishes after a submission. A non-empty message
 * closes the popup, sets IsSubmitFeedBack and publishes a success toast. Focus handling gives the
 * popup's own window Win32 focus so that its text box can take keyboard input.
 */
using DravoVel.Assist.Helper;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace DravoVel.WinUI.Controls
{
    public partial class ChatOperateControl : UserControl
    {
        /// <summary>
        /// FeedbackPopup_Closed reads this flag: when it is false, the close unchecks feedbackBtn;
        /// when it is true, the check stays and the flag is reset.
        /// </summary>
        public bool IsSubmitFeedBack { get; set; }
        public ChatOperateControl()
        {
            InitializeComponent();
            EventAggregator.Instance.Subscribe<string>("Notify_FeedbackPopup", FeedbackpopupChanged);
        }

        private void FeedbackpopupChanged(string message)
        {
            FeedbackPopup.IsOpen = false;
            // An empty message only closes the popup; no toast is shown and the flag is left
            // unchanged.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            IsSubmitFeedBack = true;
            ToastModel toastModel = new ToastModel { ToastType = ToastType.Success, Content = StringResources.Feedback_Successful_Prompt };
            EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            var exportButton = sender as ToggleButton;
            ChatBaseModel chatBaseModel = exportButton.CommandParameter as ChatBaseModel;
            if (chatBaseModel != null)
            {
                // A parameter that is not a ChatBaseModel leaves Tag unchanged.
                exportButton.Tag = chatBaseModel.ChatText;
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

        private void feedbackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clearing goodbackBtn first keeps the two toggles exclusive. If this click unchecked
            // feedbackBtn, the method stops and leaves the popup as it is.
            goodbackBtn.IsChecked = false;

            if (feedbackBtn.IsChecked == false)
            {
                return;
            }

            feedbackBtn.IsChecked = true;
            if (FeedbackPopup.IsOpen)
            {
                FeedbackPopup.IsOpen = false;
            }
            else
            {
                FeedbackPopup.IsOpen = true;
            }
        }

        private void goodbackBtn_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked already holds the state after the click, so checking shows
            // Already_Feedback and unchecking shows the cancel text.
            string message = goodbackBtn.IsChecked == true ? StringResources.Already_Feedback : StringResources.Already_Cancel_Feedback;
            VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Success, message);
        }

        private void FeedbackPopup_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true; // 阻止事件传播
        }

        private void FeedbackPopup_Closed(object sender, EventArgs e)
        {
            if (!IsSubmitFeedBack)
            {
                feedbackBtn.IsChecked = false;
            }
            else
            {
                IsSubmitFeedBack = false;
            }
        }

        [DllImport("User32.dll")]
        private static extern IntPtr SetFocus(IntPtr hWnd);

        private void FeedbackPopup_GotFocus(object sender, RoutedEventArgs e)
        {
            // Popup content lives in its own HwndSource window, so SetFocus on that handle gives
            // the window keyboard focus first. Only then does the first TextBox inside
            // FeedbackControl take focus. Nothing happens while the popup child has no HwndSource.
            HwndSource source = PresentationSource.FromVisual(FeedbackPopup.Child) as HwndSource;
            if (source != null)
            {
                SetFocus(source.Handle);
                var textBox = FindVisualChildHelper.FindVisualChild<TextBox>(this.FeedbackControl);
                if (textBox != null)
                {
                    textBox.Focus();
                }
            }
        }
    }
}
