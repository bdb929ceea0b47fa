/*
 * Event handlers that the chat answer templates in the XAML resource dictionary are wired to. They
 * pass user actions to the rest of the app by publishing on the shared EventAggregator. They also
 * copy selected text, push a slider's value to the microphone volume through LocalDeviceNative,
 * and open fixed web addresses with the shell's default handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DravoVel.Assist.Native;
using DravoVel.Framework.Notify;
using Markdig.Syntax;
using DravoVel.WinUI.Controls;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Device;
using DravoVel.ViewModel;
using DravoVel.ViewModel.ViewModel;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using System.Windows.Navigation;
using DravoVel.Model.Entity.Chat;

namespace DravoVel.WinUI.Style
{
    public partial class ChatAnswerDataTemplate : ResourceDictionary
    {
        #region 会议邀请
        private void MeetingInvitation_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                // The payload of Notify_MeetingInvite is the button's DataContext, which is the
                // item the template is bound to, so subscribers get that bound item and not the
                // button.
                EventAggregator.Instance.Publish("Notify_MeetingInvite", button.DataContext);
            }
        }
        #endregion

        /// <summary>
        /// 使用云端：Click runs before the button's UseCloudCommand, so the panel is switched to cloud
        /// first, as the Cloud radio does; the command then resends the question from the local list.
        /// </summary>
        private void UseCloud_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button { Tag: ChatPanelVM viewModel })
            {
                viewModel.IsUseCloudMark = true;
            }
        }

        /// <summary>
        /// 复制文本消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem item)
            {
                // The menu item's Tag is expected to carry the TextSelection to copy. With no Tag,
                // nothing is published.
                if (item.Tag == null)
                    return;
                var selection = item.Tag as TextSelection;
                EventAggregator.Instance.Publish("Notify_CopyText", selection.Text);
            }
        }

        /// <summary>
        /// markdownTxt的复制功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void markdownTxt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var markDownView = sender as MarkDownView;
            if (markDownView == null)
                return;

            // Modifiers must equal Control exactly, so Ctrl+Shift+C or Ctrl+Alt+C is not
            // intercepted here.
            if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && e.Key == Key.C)
            {
                if (markDownView.Document == null || markDownView.Document.Parent == null)
                    return;
                // The key is marked handled before the selection is checked, so Ctrl+C is consumed
                // even when nothing is selected and no copy happens.
                e.Handled = true;
                var selection = (markDownView.Document.Parent as FlowDocumentScrollViewer).Selection;
                var selectionStr = selection?.Text;
                if (string.IsNullOrEmpty(selectionStr))
                    return;

                Clipboard.Clear();

                Clipboard.SetData(DataFormats.UnicodeText, selectionStr);
            }
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Any failure from the native volume call is swallowed, so dragging the slider never
            // throws out of this handler.
            try
            {
                // Math.Round rounds halves to even, so 42.5 becomes 42 and 43.5 becomes 44 before
                // the integer volume is applied.
                var value = (int)Math.Round(e.NewValue);
                LocalDeviceNative.SetCurrentMicrophoneVolume(value);
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// 百应链接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_BaiYingLinkNavigate(object sender, RequestNavigateEventArgs e)
        {
            string? fileName = "https://downloads.vendor.example/preload/ServiceDesk_Official_v2.0.exe";
            // Starts the fixed address through the shell so the system's default handler opens it.
            // The event's own e.Uri is not used.
            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }

        /// <summary>
        /// 百应文本跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            string? url = "https://service.vendor.example/";
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            // Marking the event handled keeps it from bubbling up to any other RequestNavigate
            // handler.
            e.Handled = true;
        }
    }
}
