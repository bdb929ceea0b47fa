  /*
   * Code-behind for a WPF chat panel that binds to a ChatPanelVM and keeps the RichTextBox input
   * (InputTB) in step with the view model's InputText, send-enable flag and placeholder tip. The
   * constructor subscribes to events from VMLocator.Instance, the view model, EventAggregator, the
   * speech-to-text service and the recording helper, and most handlers rewrite the input document
   * or toggle panel visibility. A local side and a cloud side are switched by radioColud, and the
   * text typed on each side is stashed and restored on every switch. InputTB_TextChanged applies
   * the length limits, computes IsEnableSend from text, attached files and template type, and
   * opens the template popup when the input is "/". Voice input is push-to-talk: the text already
   * typed becomes a prefix, and recognized text arrives through ChatPanel_OnMessageEvent.
   */
  using DravoVel.Assist;
  using DravoVel.Assist.CloudVoice.STTConvertText;
  using DravoVel.Assist.Helper;
  using DravoVel.Assist.EvritraId;
  using DravoVel.Assist.LocalPlayer;
  using DravoVel.Assist.Ludp;
  using DravoVel.Assist.Network;
  using DravoVel.Communication.Service;
  using DravoVel.Framework;
  using DravoVel.Framework.Configuration;
  using DravoVel.Framework.Notify;
  using DravoVel.Localization;
  using DravoVel.Model;
  using DravoVel.Model.Entity;
  using DravoVel.Model.Enums;
  using DravoVel.ViewModel;
  using DravoVel.ViewModel.ViewModel;
  using DravoVel.WinUI.Controls;
  using System;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Text.Json;
  using System.Text.RegularExpressions;
  using System.Threading.Channels;
  using System.Threading.Tasks;
  using System.Timers;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Documents;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Windows.Media.Effects;
  using System.Windows.Threading;
  using Cursors = System.Windows.Input.Cursors;
  namespace DravoVel.WinUI.View;




  /// <summary>
  /// ChatPanel 的交互逻辑
  /// </summary>
  public partial class ChatPanel : UserControl
  {
      /// <summary>
      /// Created with the control and assigned as DataContext, so the XAML bindings and every
      /// handler below share this one view model.
      /// </summary>
      private ChatPanelVM _viewModel = new ChatPanelVM();

      private string _currentVideo;

      private DispatcherTimer timer;

      /// <summary>
      /// Limit used only while IsShowMaxLength is on: text longer than 1500 characters disables
      /// sending and is cut back to 1500.
      /// </summary>
      private const int _maxLength = 1500;
      /// <summary>
      /// Length at which the visible character counter appears, checked only when no template
      /// button is shown in the input box.
      /// </summary>
      private const int _inputMaxLength = 1990;
      /// <summary>
      /// Hard cap for the input when no template button is shown. For example, 2010 typed
      /// characters are cut to the first 2000 and the counter shows 2000.
      /// </summary>
      private const int _inputNumberLength = 2000;

      /// <summary>
      /// Vertical offset stored after the previous wheel event. The next wheel event compares it
      /// with the offset before scrolling to decide whether to publish Notify_FeedbackPopup.
      /// </summary>
      private double previousScrollPosition;

      private bool isDragging;

      /// <summary>
      /// Wires this panel to its event sources. Handlers from VMLocator, the view model and
      /// EventAggregator drive the input box and tip borders. The speech-to-text and recording
      /// singletons deliver recognized text and end-of-recording notices. The cloud tip border
      /// starts collapsed, and the recording animation starts hidden.
      /// </summary>
      public ChatPanel()
      {
          InitializeComponent();

          DataContext = _viewModel;

          VMLocator.Instance.TransmitDataChanged += Instance_TransmitDataChanged;
          VMLocator.Instance.ShowHistoryFunction += Instance_ShowHistoryFunction;
          _viewModel.ShowTxtTipFunction += ViewModel_ShowTxtTipFunction;
          VMLocator.Instance.SelectFileTipFunction += Instance_SelectFileTipFunction;
          VMLocator.Instance.ShowBottomFunction += Instance_ShowButtomFunction;
          VMLocator.Instance.SetInputTextFunction += Instance_SetInputTextFunction;
          VMLocator.Instance.ClearTextFunction += Instance_ClearTextFunction;
          _viewModel.AskToInputChanged += ViewModel_AskToInputChanged;
          VMLocator.Instance.ShowSwitchCloudTips += Instance_ShowSwitchCloudTips;
          coludTipBorder.Visibility = Visibility.Collapsed;//设置Cloud助理和Local助理默认设置为无（显示当前Local助理状态）
          var height = InputTB.ActualHeight;
          RecordingGif.Visibility = Visibility.Collapsed;

          EventAggregator.Instance.Subscribe<bool>("Notify_ShowHomepageCard", Notify_ShowHomepageCard);
          EventAggregator.Instance.Subscribe("Notify_ShowHomepage5MinsCard", Notify_ShowHomepage5MinsCard);

          STTConvertTextManageServie.GetInstance().ResponseMessageNoticeEvent -= ChatPanel_OnMessageEvent;
          STTConvertTextManageServie.GetInstance().ResponseMessageNoticeEvent += ChatPanel_OnMessageEvent;

          WaveInHelper.GetInstance().OnClose -= ChatPanel_OnClose1;
          WaveInHelper.GetInstance().OnClose += ChatPanel_OnClose1;
      }
      /// <summary>
      /// Runs when the recording helper raises OnClose. The work is queued with
      /// Dispatcher.BeginInvoke because it touches InputTB and must run on the UI thread.
      /// Exceptions inside are swallowed.
      /// </summary>
      private void ChatPanel_OnClose1()
      {
          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
          {
              try
              {
                  //停止动效
                  _viewModel.IsVideoStatue = false;

                  //Get Input box context
                  var copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text;
                  // A FlowDocument's text ends with the paragraph break, so trimming '\n' and then
                  // '\r' removes it. For example, "hi\r\n" becomes "hi\r" and then "hi". The same
                  // trim is used wherever the input text is read below.
                  copyText = copyText.TrimEnd('\n').TrimEnd('\r');
                  _viewModel.InputText = copyText;
                  RecordingGif.Visibility = Visibility.Collapsed;
              }
              catch (Exception)
              {

              }
          }));
      }
      /// <summary>
      /// Receives recognized speech, possibly off the UI thread, so it marshals to the dispatcher.
      /// Empty content is ignored. Otherwise the document is replaced by _previousText plus
      /// content, so text typed before recording stays in front. For example, "Hello " plus "world"
      /// shows "Hello world".
      /// </summary>
      private void ChatPanel_OnMessageEvent(string content)
      {
          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
          {
              try
              {
                  if (!string.IsNullOrEmpty(content))
                  {
                      InputTB.Document.Blocks.Clear();
                      InputTB.Document.Blocks.Add(new Paragraph(new Run(_previousText + content)));
                      InputTB.ScrollToEnd();
                      // InputText receives only the recognized fragment here, while the document
                      // shows the prefix plus the fragment.
                      _viewModel.InputText = content;
                      InputTB.CaretPosition = InputTB.Document.ContentEnd;
                  }
              }
              catch (Exception)
              {

              }
          }));
      }
      /// <summary>
      /// Moves keyboard focus to the input and scrolls its end into view when the view model asks
      /// for input.
      /// </summary>
      private void ViewModel_AskToInputChanged()
      {
          InputTB.Focus();
          InputTB.ScrollToEnd();
      }
      /// <summary>
      /// Opens a new, non-modal SwitchCloudTipsWindow each time the event is raised.
      /// </summary>
      private void Instance_ShowSwitchCloudTips()
      {
          var showSwitchCloudTip = new View.Windows.SwitchCloudTipsWindow();
          showSwitchCloudTip.Show();
      }

      /// <summary>
      /// Scrolls the conversation list itself by the wheel delta. The first ScrollViewer in the
      /// list's visual tree is found by depth-first search. A positive Delta (wheel up) is
      /// subtracted, so an offset of 300 with Delta 120 requests 180.
      /// </summary>
      private async void ItemsPresenter_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
      {
          _viewModel.IsScrollToEnd = true;
          // 获取 ListView 的垂直滚动视图
          ListView listView = sender as ListView;
          if (listView != null)
          {
              // 获取 ScrollViewer
              ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(listView);

              double temp_previousScrollPosition = scrollViewer.VerticalOffset;
              if (scrollViewer != null)
              {
                  //auto scroll when open the feedback
                  scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
              }
              // Publishes Notify_FeedbackPopup when the list has moved since the offset stored at
              // the end of the previous wheel event.
              if (temp_previousScrollPosition != previousScrollPosition)
              {
                  EventAggregator.Instance.Publish("Notify_FeedbackPopup", "");
              }

              previousScrollPosition = scrollViewer.VerticalOffset;
          }
      }

      /// <summary>
      /// Depth-first, pre-order search. Each child is tested and its whole subtree is searched
      /// before its next sibling, so the first match in that order is returned. Returns null when
      /// nothing in the subtree has type T.
      /// </summary>
      private static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
      {
          for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
          {
              DependencyObject child = VisualTreeHelper.GetChild(obj, i);
              if (child != null && child is T)
              {
                  return (T)child;
              }
              else
              {
                  T childOfChild = FindVisualChild<T>(child);
                  if (childOfChild != null)
                  {
                      return childOfChild;
                  }
              }
          }
          return null;
      }

      /// <summary>
      /// 设置输入框文本
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void Instance_SetInputTextFunction(object sender, bool e)
      {
          // The bool argument is not used. An empty InputText leaves the document as it is.
          // Otherwise the document is replaced by a single plain paragraph holding InputText, and
          // the caret is placed at the end.
          if (string.IsNullOrEmpty(_viewModel.InputText))
          {
              return;
          }
          //设置FlowDocument 内容
          FlowDocument flowDocument = new FlowDocument();
          Paragraph paragraph = new Paragraph();
          paragraph.Inlines.Add(new Run(_viewModel.InputText));
          flowDocument.Blocks.Add(paragraph);
          InputTB.Document = flowDocument;
          InputTB.CaretPosition = InputTB.Document.ContentEnd;
      }

      /// <summary>
      /// 清除输入框中的文字
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void Instance_ClearTextFunction(object sender, bool e)
      {
          // The document is always cleared first. With true, the box is refilled from InputText as
          // plain text, so any formatted runs are lost. With false and no template button shown,
          // sending is re-enabled and the placeholder is chosen: cloud or local text by
          // radioColud, with the wallpaper tip taking precedence when IsShowImage is set. When
          // called from InputTB_TextChanged, the TextChanged event raised by the clear returns
          // early because of _isProgrammaticTextChange.
          InputTB.Document.Blocks.Clear();

          if (e)
          {
              if (string.IsNullOrEmpty(_viewModel.InputText))
              {
                  return;
              }
              //设置FlowDocument 内容
              FlowDocument flowDocument = new FlowDocument();
              Paragraph paragraph = new Paragraph();
              paragraph.Inlines.Add(new Run(_viewModel.InputText));
              flowDocument.Blocks.Add(paragraph);
              InputTB.Document = flowDocument;
              InputTB.CaretPosition = InputTB.Document.ContentEnd;
          }
          else
          {
              if (_viewModel.IsShowTemplateBtnToInputBox == false)
              {
                  _viewModel.IsEnableSend = true;
                  if (radioColud.IsChecked == true)
                  {
                      _viewModel.InputTextTip = StringResources.Cloud_Text_PlaceHolder;
                  }
                  else
                  {
                      _viewModel.InputTextTip = StringResources.Text_PlaceHolder;
                  }
                  if (_viewModel.IsShowImage)
                  {
                      _viewModel.InputTextTip = StringResources.InputBox_SetDesktopWallpaperTip;
                  }
              }

          }
      }

      /// <summary>
      /// Routes the flag to the cloud "show bottom" placement in cloud mode and to the local one
      /// otherwise. Each call touches only one of the two flags, and the assigned value always
      /// equals e.
      /// </summary>
      private void Instance_ShowButtomFunction(object sender, bool e)
      {
          if (_viewModel.IsUseCloudMark)
          {
              if (e)
              {
                  _viewModel.IsCloudShowButtomPlacement = true;
              }
              else
              {
                  _viewModel.IsCloudShowButtomPlacement = false;
              }
              return;
          }
          if (e)
          {
              _viewModel.IsShowButtomPlacement = true;
          }
          else
          {
              _viewModel.IsShowButtomPlacement = false;
          }
      }
      /// <summary>
      /// Stops the timer on its first tick, so each start gives at most one tick.
      /// </summary>
      private void Timer_Tick(object sender, EventArgs e)
      {
          // 停止定时器
          timer.Stop();
      }
      /// <summary>
      /// Maps the Export and Copy tip types to success toasts. Any other value is ignored.
      /// </summary>
      private void ViewModel_ShowTxtTipFunction(object sender, ChatTipInfoType chatTipInfo)
      {
          if (chatTipInfo == ChatTipInfoType.Export)
          {
              VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Success, StringResources.Tip_Export_Successful);
          }
          else if (chatTipInfo == ChatTipInfoType.Copy)
          {
              VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Success, StringResources.Tip_Copied);
          }
      }

      private void Instance_SelectFileTipFunction(object sender, bool e)
      {
          _viewModel.ShowDocumentNextReminderCommand(e);
      }

      /// <summary>
      /// A null file is ignored. Otherwise the file is attached to the cloud or local input
      /// according to IsUseCloudMark.
      /// </summary>
      private void Instance_TransmitDataChanged(object sender, FileModel e)
      {
          if (e is null)
          {
              return;
          }

          FileModel fileData = e;
          if (_viewModel.IsUseCloudMark)
          {
              _viewModel.SetCloudFileToInputBox(fileData, true);
          }
          else
          {
              _viewModel.SetLocalFileToInputBox(fileData, true);
          }
      }

      /// <summary>
      /// Re-entrancy guard for InputTB_TextChanged. While the handler runs it is true, so the
      /// handler's own edits to the document (truncating, clearing) raise TextChanged calls that
      /// return at once instead of recursing.
      /// </summary>
      private bool _isProgrammaticTextChange = false;

      /// <summary>
      /// 监听输入框的输入变化
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void InputTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
      {
          try
          {
              Logs.Log("ChatPanel InputTB_TextChanged Start");

              // 如果是程序修改的文本，直接返回
              if (_isProgrammaticTextChange)
              {
                  return;
              }

              try
              {
                  // Set before any other work, and reset in the finally block even on the early
                  // return below or on an exception.
                  _isProgrammaticTextChange = true;

                  if (!this.IsLoaded)
                      return;

                  // Reports typing activity on the thread pool, so the keystroke is not blocked.
                  // This happens once per user edit and is not awaited.
                  Task.Run(() =>
                  {
                      MainServiceCommandControl.ChatTyping();
                  });

                  if (maxTextLength != null)
                      maxTextLength.Visibility = Visibility.Collapsed;
                  PETemplatePopup.IsOpen = false;
                  _viewModel.IsOpenCloudPETemplate = false;
                  // The attached-file list of the active side. The new collection is always
                  // replaced in one of the two branches.
                  ObservableCollection<FileModel> fileList = new ObservableCollection<FileModel>();
                  if (_viewModel.IsUseCloudMark)
                  {
                      fileList = _viewModel.CloudFileListData;
                  }
                  else
                  {
                      fileList = _viewModel.LocalFileListData;
                  }

                  //获取输入框的文字
                  string copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text;
                  copyText = copyText.TrimEnd('\n').TrimEnd('\r');
                  // Max-length mode: sending needs at most 1500 characters and either more than
                  // 100 characters or an attached file. Examples: 120 characters without files is
                  // enabled, 80 without files is disabled, 80 with a file is enabled, 1600 is
                  // disabled and the text is cut to 1500.
                  if (_viewModel.IsShowMaxLength)
                  {
                      bool isGreater = copyText.Length > _maxLength;
                      bool haveFile = fileList.Count > 0;
                      _viewModel.IsEnableSend = !isGreater && (copyText.Length > 100 || haveFile);
                      if (minTxtLength is not null)
                          minTxtLength.Text = copyText.Length.ToString();
                      if (isGreater)
                      {
                          minTxtLength.Text = _maxLength.ToString();
                          InputLength(copyText, _maxLength);
                          InputTB.CaretPosition = InputTB.Document.ContentEnd;
                          InputTB.Focus();
                          InputTB.ScrollToEnd();
                      }
                  }

                  // IsEnableSend is assigned again below. In max-length mode the value from the
                  // max-length block above is kept unless a required file is missing.
                  bool isConferenceSummaryChat = _viewModel._type == ChatIntention.CloudPolish.ToString() || _viewModel._type == ChatIntention.OpenPolish.ToString() || _viewModel._type == ChatIntention.CloudProcessMeeting.ToString();
                  // Document and email-summary templates need at least one attached file before
                  // anything can be sent.
                  bool isEmailSummaryChat = _viewModel._type == ChatIntention.Document.ToString() || _viewModel._type == ChatIntention.ProcessEmail.ToString();

                  // True when at least one file is attached or the text is not empty.
                  bool _isHaveFle = fileList.Count > 0 || (isConferenceSummaryChat && fileList.Count > 0) || copyText.Length > 0 ;
                  // A Document or ProcessEmail chat with no files always disables sending, even in
                  // max-length mode. For example, "summarize this" with no attachment stays
                  // disabled. Otherwise, outside max-length mode, sending follows _isHaveFle.
                  if (isEmailSummaryChat == true && fileList.Count == 0)
                  {
                      _viewModel.IsEnableSend = false;
                  }
                  else
                  {
                      if (!_viewModel.IsShowMaxLength)
                      {
                          _viewModel.IsEnableSend = _isHaveFle;
                      }
                  }

                  // Outside template mode the counter appears from 1990 characters. For example,
                  // 1995 shows "1995" without cutting. From 2000 characters the text is truncated
                  // to 2000.
                  if (_viewModel.IsShowTemplateBtnToInputBox == false)
                  {
                      if (copyText.Length >= _inputMaxLength)
                      {
                          maxLength.Text = copyText.Length.ToString();
                          maxTextLength.Visibility = Visibility.Visible;
                          if (copyText.Length >= _inputNumberLength)
                          {
                              InputLength(copyText, _inputNumberLength);
                              maxLength.Text = _inputNumberLength.ToString();
                              InputTB.CaretPosition = InputTB.Document.ContentEnd;
                              InputTB.Focus();
                              InputTB.ScrollToEnd();
                          }
                      }
                  }

                  // Input that is exactly "/" after trimming opens the local template popup and
                  // loads the template data. On the cloud side nothing happens.
                  if (copyText == "/")
                  {
                      //云端能力时拉起不显示template tab
                      if (radioColud.IsChecked != true)
                      {
                          _templateClassification.Visibility = Visibility.Visible;
                          _viewModel.SetTemplateTypeData();
                          _viewModel.SetLocalTemplateDataList();
                          PETemplatePopup.IsOpen = true;
                          _viewModel.IsOpenCloudPETemplate = false;
                          _viewModel.InputTextTip = string.Empty;
                          LudpNativeControl.TrackEvent("Chat", "Conversation_PEOverall");
                      }
                  }

                  //显示输入框提示语
                  if (!string.IsNullOrEmpty(copyText))
                  {
                      // Non-empty input hides the placeholder and copies the text into the view
                      // model.
                      _viewModel.InputTextTip = string.Empty;
                      _viewModel.InputText = copyText;
                  }
                  else
                  {
                      // Empty input resets the placeholder and send state through the false path.
                      // The TextChanged raised by its clear is ignored because the guard is set.
                      // Afterwards, if a template button is shown and no tip is set, a tip is
                      // chosen from _type, falling back to the plain placeholder.
                      Instance_ClearTextFunction(null, false);
                      _viewModel.InputText = copyText;
                      if (_viewModel.IsShowTemplateBtnToInputBox && string.IsNullOrEmpty(_viewModel.InputTextTip))
                      {
                          if (_viewModel._type == ChatIntention.Document.ToString())
                          {
                              _viewModel.InputTextTip = StringResources.TextInputTip_Document;
                          }
                          else if (_viewModel._type == ChatIntention.ProcessEmail.ToString())
                          {
                              _viewModel.InputTextTip = StringResources.TextInputTip_Email_Summary;
                          }
                          else if (_viewModel._type == ChatIntention.CloudProcessMeeting.ToString())
                          {
                              _viewModel.InputTextTip = StringResources.TextInputTip_ConferenceSummary;
                          }
                          else if (_viewModel._type == ChatIntention.CloudPolish.ToString() ||
                              _viewModel._type == ChatIntention.OpenPolish.ToString())
                          {
                              _viewModel.InputTextTip = StringResources.TextInputTip_DocumentPolishing;
                          }
                          else
                          {
                              _viewModel.InputTextTip = StringResources.Text_PlaceHolder;
                          }
                      }

                      if (_viewModel.IsTemplateOperate == false)
                      {
                          _viewModel.InputText = string.Empty;
                      }
                  }


              }
              finally
              {
                  _isProgrammaticTextChange = false;
              }



          }
          catch (Exception ex)
          {
              Logs.Log("ChatPanel InputTB_TextChanged " + ex.ToString());
          }
          Logs.Log("ChatPanel InputTB_TextChanged End");
      }

      /// <summary>
      /// 在输入框按下Backspace选中输入的内容
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void InputTB_KeyDown(object sender, KeyEventArgs e)
      {
          // Every key hides the template classification panel. Backspace on an empty box leaves
          // template mode. Enter sends. Ctrl+C copies the whole input. Any other key copies the
          // current text into InputText. KeyDown runs before the key's own text edit, so that copy
          // is the text as it was before this key.
          try
          {
              Logs.Log("ChatPanel InputTB_KeyDown Start");
              var copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text;
              copyText = copyText.TrimEnd('\n').TrimEnd('\r');
              _templateClassification.Visibility = Visibility.Collapsed;
              if (e.Key == Key.Back)
              {
                  // Leaving template mode clears the template type and name, restores the local
                  // placeholder, turns off max-length mode and re-enables sending.
                  if (string.IsNullOrEmpty(copyText) && _viewModel.IsShowTemplateBtnToInputBox == true)
                  {
                      _viewModel._type = string.Empty;
                      _viewModel.TemplateName = string.Empty;
                      _viewModel.IsShowTemplateBtnToInputBox = false;
                      _viewModel.InputTextTip = StringResources.Text_PlaceHolder;
                      if (_viewModel.IsShowMaxLength)
                      {
                          _viewModel.IsShowMaxLength = false;
                      }
                      _viewModel.IsEnableSend = true;
                  }
              }
              else if (e.Key == Key.Enter)
              {
                  // 检查按下的键是否为 Enter 键
                  // 确保没有绑定命令
                  var statue = _viewModel.IsUseCloudMark ? _viewModel.CloudChatStatus : _viewModel.ChatStatus;
                  switch (statue)
                  {
                      case ChatMessageStatus.Over:
                      case ChatMessageStatus.Wait:
                          // 阻止默认的回车行为
                          e.Handled = true;
                          // e.Handled is already true, so when sending is disabled, Enter neither
                          // sends nor inserts a line break.
                          if (!_viewModel.IsEnableSend)
                              return;
                          // Focus moves off the input before the send. The command is chosen by
                          // radioColud and receives the whole FlowDocument.
                          TipBorder.Focus();
                          if (radioColud.IsChecked == true)
                          {
                              _viewModel.CloudSendRequestCommand.Execute(InputTB.Document);
                          }
                          else
                          {
                              _viewModel.SendRequestCommand.Execute(InputTB.Document);
                          }

                          break;
                      default:
                          break;
                  }
              }
              else
              {
                  //Get Input box context
                  _viewModel.InputText = copyText.TrimEnd('\n').TrimEnd('\r');
              }

              // Modifiers must be exactly Control, so Ctrl+Shift+C is not caught. The whole input
              // text is copied, not just the selection, and the event is marked handled only when
              // there is text to copy.
              if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.C)
              {
                  copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text;

                  if (!string.IsNullOrEmpty(copyText))
                  {
                      Clipboard.SetText(copyText.TrimEnd('\n').TrimEnd('\r'));

                      // 标记事件已处理
                      e.Handled = true;
                  }
              }
          }
          catch (Exception ex)
          {

              Logs.Log("ChanPanel InputTB_KeyDown error:" + ex.Message);
          }

      }

      /// <summary>
      /// 鼠标按键按下事件，开始选择
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void InputTB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
          // Captures the mouse, focuses the box and collapses the selection to the clicked point.
          // Passing true snaps a point between characters to the nearest position.
          try
          {
              RichTextBox richTextBox = (RichTextBox)sender;
              isDragging = true;
              richTextBox.CaptureMouse();
              richTextBox.Focus();
              Point position = e.GetPosition(richTextBox);
              var textPointer = richTextBox.GetPositionFromPoint(position, true);
              if (textPointer != null)
              {
                  richTextBox.Selection.Select(textPointer, textPointer);
              }
          }
          catch (Exception ex)
          {

              Logs.Log("ChanPanel InputTB_MouseLeftButtonDown error:" + ex.Message);
          }
      }

      /// <summary>
      /// 鼠标左击Up事件
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void InputTB_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
          // Ends the capture taken on mouse down.
          try
          {
              RichTextBox richTextBox = (RichTextBox)sender;
              isDragging = false;
              richTextBox.ReleaseMouseCapture();
          }
          catch (Exception ex)
          {
              Logs.Log("ChanPanel InputTB_MouseLeftButtonDown error:" + ex.Message);
          }
      }

      /// <summary>
      /// 关闭文件
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void AnnexControl_CloseFileEvent(object sender, bool e)
      {
          // The sender's string form is used as the path of the file to remove. On the cloud side
          // sending is always re-enabled. On the local side, meeting and polish templates stay
          // sendable if there is text or any file on either side. Document and ProcessEmail
          // templates are disabled even if other files remain. Any other type is enabled.
          Logs.Log("ChatPanel AnnexControl_CloseFileEvent Start");
          _viewModel.IsOpenCloudPETemplate = false;
          string annexPath = sender.ToString();
          string copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text.TrimEnd(new char[] { '\n', '\r' });
          if (_viewModel.IsUseCloudMark)
          {
              _viewModel.CloseCloudFileCommand(annexPath);
              _viewModel.IsEnableSend = true;
          }
          else
          {
              _viewModel.CloseLocalFileCommand(annexPath);
              if (_viewModel._type == ChatIntention.CloudProcessMeeting.ToString() || _viewModel._type == ChatIntention.CloudPolish.ToString() ||_viewModel._type == ChatIntention.OpenPolish.ToString())
              {
                  bool ishave = !string.IsNullOrEmpty(copyText) || _viewModel.CloudFileListData.Count > 0 || _viewModel.LocalFileListData.Count > 0;
                  _viewModel.IsEnableSend = ishave;
              }
              else
              {
                  bool isTrue = _viewModel._type == ChatIntention.Document.ToString() || _viewModel._type == ChatIntention.ProcessEmail.ToString();
                  _viewModel.IsEnableSend = !isTrue;
              }
          }
          Logs.Log("ChatPanel AnnexControl_CloseFileEvent End");
      }

      /// <summary>
      /// The view model writes the chosen assistant into InputText, and the box is then rebuilt so
      /// the name inside 「」 gets a highlighted background run.
      /// </summary>
      private void _templateClassification_SelectAssistantEvent(object sender, bool e)
      {
          Logs.Log("ChatPanel _templateClassification_SelectAssistantEvent Start");
          PETemplatePopup.IsOpen = false;
          CloudTemplatePopup.IsOpen = false;
          //显示输入框提示
          var button = sender as Button;
          _viewModel.SetSelectAssistantToInputBox(button.Content.ToString());

          // '.' does not match a line break, so each line can match separately. The greedy first
          // group takes the last 「」 pair on a line. For example, "Use 「Writer」 now" gives "Use ",
          // "Writer" and " now".
          string pattern = @"(.*)「(.*?)」(.*)";
          var matches = Regex.Matches(_viewModel.InputText, pattern);
          foreach (Match match in matches)
          {
              // Each match clears the document, so with several matching lines only the last one
              // remains. An empty name between the brackets leaves the box empty.
              InputTB.Document.Blocks.Clear();

              string assistantName = match.Groups[2].Value;
              try
              {
                  if (!string.IsNullOrEmpty(assistantName))
                  {
                      Paragraph paragraph = new Paragraph();
                      Run run1 = new Run(match.Groups[1].Value);

                      //助理名称------------------blue--------
                      Run run2 = new Run("「" + match.Groups[2].Value + "」");
                      Color bgColor = (Color)ColorConverter.ConvertFromString("#E2F3FF");
                      run2.Background = new SolidColorBrush(bgColor);

                      Run run3 = new Run(match.Groups[3].Value);
                      paragraph.Inlines.Add(run1);
                      paragraph.Inlines.Add(run2);
                      paragraph.Inlines.Add(run3);
                      InputTB.Document.Blocks.Add(paragraph);
                  }

              }
              catch (Exception ex)
              {
                  Logs.Log("ChatPanel _templateClassification_SelectAssistantEvent End" + ex.ToString());
                  // The exception is logged and then rethrown to the caller.
                  throw;
              }
          }

          LudpNativeControl.TrackEvent("Chat", "Conversation_PESingle");
          Logs.Log("ChatPanel _templateClassification_SelectAssistantEvent End");
      }
      private void _templateClassification_SelectDeviceAndAssistantEvent(object sender, bool e)
      {
          Logs.Log("ChatPanel _templateClassification_SelectDeviceAndAssistantEvent Start");
          PETemplatePopup.IsOpen = false;
          CloudTemplatePopup.IsOpen = false;
          //显示输入框提示
          var button = sender as Button;
          // A button whose text equals the BaiyingService resource puts the
          // Disk_OpenServiceAssistant text into the box. Any other button puts in its own text.
          if (button.Content.ToString() == StringResources.ChatTemplate_Service_BaiyingService)
          {
              var richInputText = StringResources.Disk_OpenServiceAssistant;
              _viewModel.SetDeviceAndMeetingInputBox(richInputText);
          }
          else
          {
              _viewModel.SetDeviceAndMeetingInputBox(button.Content.ToString());
          }
          Logs.Log("ChatPanel _templateClassification_SelectDeviceAndAssistantEvent End");
      }

      private void InputTB_MouseDown(object sender, MouseButtonEventArgs e)
      {
          Logs.Log("ChatPanel InputTB_MouseDown Start");
          // While the placeholder is the wallpaper tip, clicking turns the tip into real input:
          // InputText and the document both get that text, and the caret goes to the end.
          if (_viewModel.InputTextTip == StringResources.InputBox_SetDesktopWallpaperTip)
          {
              _viewModel.InputText = StringResources.InputBox_SetDesktopWallpaperTip;
              //设置FlowDocument 内容
              FlowDocument flowDocument = new FlowDocument();
              Paragraph paragraph = new Paragraph();
              paragraph.Inlines.Add(new Run(_viewModel.InputTextTip));
              flowDocument.Blocks.Add(paragraph);
              InputTB.Document = flowDocument;
              InputTB.CaretPosition = InputTB.Document.ContentEnd;
          }
          Logs.Log("ChatPanel InputTB_MouseDown End");
      }

      /// <summary>
      /// 显示会话列表
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="talkModel"></param>
      private async void Instance_ShowHistoryFunction(object sender, HistoryTalkModel talkModel)
      {
          Logs.Log("ChatPanel Instance_ShowHistoryFunction");
          // Waits 100 ms before changing the layout. The cloud flag is then cleared, the tips of
          // the visible side are hidden, that side's list is set back to one row, and the history
          // is loaded.
          await Task.Delay(100);
          TipBorder.Visibility = Visibility.Collapsed;
          _viewModel.IsUseCloudMark = false;
          if (radioColud.IsChecked == true)
          {
              coludTipBorder.Visibility = Visibility.Collapsed;
              cloudConversationListView.SetValue(Grid.RowSpanProperty, 1);
          }
          else
          {
              TipBorder.Visibility = Visibility.Collapsed;
              YouCanTryAskingBorder.Visibility = Visibility.Collapsed;
              ConversationListView.SetValue(Grid.RowSpanProperty, 1);
          }

          _viewModel.ShowHistoryFunction(talkModel);
      }

      /// <summary>
      /// Jumps the local list to its end and hides its "scroll to bottom" placement.
      /// </summary>
      private void Button_Click(object sender, RoutedEventArgs e)
      {
          ScrollToBottom();
          _viewModel.IsShowButtomPlacement = false;
      }

      /// <summary>
      /// Cloud counterpart of Button_Click.
      /// </summary>
      private void CloudButton_Click(object sender, RoutedEventArgs e)
      {
          CloudScrollToBottom();
          _viewModel.IsCloudShowButtomPlacement = false;
      }

      private void ScrollToBottom()
      {
          var scrollViewer = GetListViewScrollViewer();
          if (scrollViewer != null)
          {
              scrollViewer.ScrollToEnd();
          }
      }

      private void CloudScrollToBottom()
      {
          var scrollViewer = GetCloudListViewScrollViewer();
          if (scrollViewer != null)
          {
              scrollViewer.ScrollToEnd();
          }
      }

      /// <summary>
      /// Requires the ListView template to be applied, with a Border as its first visual child and
      /// a ScrollViewer as that Border's first child. Otherwise GetChild or the casts throw.
      /// </summary>
      private ScrollViewer GetListViewScrollViewer()
      {
          var border = (Border)VisualTreeHelper.GetChild(ConversationListView, 0);
          return (ScrollViewer)VisualTreeHelper.GetChild(border, 0);
      }

      private ScrollViewer GetCloudListViewScrollViewer()
      {
          var border = (Border)VisualTreeHelper.GetChild(cloudConversationListView, 0);
          return (ScrollViewer)VisualTreeHelper.GetChild(border, 0);
      }

      /// <summary>
      /// Any left click that reaches the control closes the local template popup.
      /// </summary>
      private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
          PETemplatePopup.IsOpen = false;
      }

      /// <summary>
      /// local、cloud RadioButton切换
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void radioColud_Checked(object sender, RoutedEventArgs e)
      {
          // Switches between cloud and local. It animates the selection background, resets the
          // placeholder and file-list visibility, and swaps the typed text with the other side's
          // stash. For example, with "draft" typed locally, switching to cloud stores "draft" in
          // TempLocalInputText, clears the box and shows TempCloudInputText if there is any. Text
          // is stashed only when it is not empty, so an emptied box keeps the older stash.
          EventAggregator.Instance.Publish<object>("Notify_SideChanged", SideExtendMode.Unkonwn);
          _viewModel.ResetIsCheckedPreview();//关闭上传的文件的小眼睛预览
          if (radioColud.IsChecked == true)
          {
              StartRightAnimation();
          }
          else
          {
              StartLeftAnimation();
          }
          // Hides the homepage card when either side has no conversations yet.
          if (_viewModel.Conversations.Count == 0 || _viewModel.CloudConversations.Count == 0)
          {
              EventAggregator.Instance.Publish<bool>("Notify_ShowHomepageCard", false);
          }
          ObservableCollection<FileModel> fileList = new ObservableCollection<FileModel>();
          // IsUseCloudMark is read as it is at this point, which can differ from radioColud.
          if (_viewModel.IsUseCloudMark)
          {
              fileList = _viewModel.CloudFileListData;
              _viewModel.IsShowTemplateBtnToInputBox = false;
          }
          else
          {
              fileList = _viewModel.LocalFileListData;
          }

          //获取输入框的文字
          string copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text;
          copyText = copyText.TrimEnd('\n').TrimEnd('\r');

          // The text must be read before this call, because the call clears the document.
          Instance_ClearTextFunction(null, false);

          if (radioColud.IsChecked == true)
          {
              //选中的为Cloud
              _viewModel.InputTextTip = StringResources.Cloud_Text_PlaceHolder;

              if (fileList.Count > 0)
              {
                  _viewModel.IsShowCloudTemplate = true;
                  _viewModel.IsShowCloudFileList = true;
              }

              EventAggregator.Instance.Publish("Notify_ResetToast");
              _viewModel.IsShowLocalFileList = false;
              // Going to the cloud while offline shows a warning toast. The switch still
              // completes.
              if (!NetworkTool.IsConnectedToInternet())
              {
                  var toastModel = new ToastModel { ToastType = ToastType.Warm, Content = StringResources.Network_Disconnect_Tips };

                  EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
              }

              //切换tab时将文字拉取到输入框中
              if (!string.IsNullOrEmpty(copyText))
              {
                  _viewModel.TempLocalInputText = copyText;
              }
              if (!string.IsNullOrEmpty(_viewModel.TempCloudInputText))
              {
                  _viewModel.InputText = _viewModel.TempCloudInputText;
                  SetInputTBText();
              }
          }
          else
          {
              //选中的为Local
              _viewModel.InputTextTip = StringResources.Text_PlaceHolder;
              _viewModel.IsShowCloudTemplate = false;
              _viewModel.IsShowLocalFileList = true;
              _viewModel.IsShowCloudFileList = false;
              EventAggregator.Instance.Publish("Notify_LocalHideFielStatusBar");

              if (!string.IsNullOrEmpty(copyText))
              {
                  _viewModel.TempCloudInputText = copyText;
              }

              if (!string.IsNullOrEmpty(_viewModel.TempLocalInputText))
              {
                  _viewModel.InputText = _viewModel.TempLocalInputText;
                  SetInputTBText();
              }
          }
          _viewModel.IsShowTemplateBtnToInputBox = false;
          _viewModel._type = string.Empty;
      }
      /// <summary>
      /// 设置输入框内容
      /// </summary>
      private void SetInputTBText()
      {
          //设置FlowDocument 内容
          FlowDocument flowDocument = new FlowDocument();
          // Same rebuild as Instance_SetInputTextFunction but without the empty check, so an empty
          // InputText gives an empty paragraph.
          Paragraph paragraph = new Paragraph();
          paragraph.Inlines.Add(new Run(_viewModel.InputText));
          flowDocument.Blocks.Add(paragraph);
          InputTB.Document = flowDocument;
          InputTB.CaretPosition = InputTB.Document.ContentEnd;
      }

      private void InputGrid_SizeChanged(object sender, SizeChangedEventArgs e)
      {
          // Publishes the input area's height to the main view model on every resize.
          VMLocator.Instance.MainVM.InputHight = e.NewSize.Height;
      }

      private void SelectCloudPE_Click(object sender, RoutedEventArgs e)
      {
          Logs.Log("ChatPanel SelectCloudPE_Click Start");
          // Closes the cloud template popup and unchecks its toggle before passing the chosen
          // RadioButton's text to the view model.
          CloudTemplateBtn.IsChecked = false;
          CloudTemplatePopup.IsOpen = false;
          var button = sender as RadioButton;
          _viewModel.SetSelectCloudAssistantBox(button.Content.ToString());
          Logs.Log("ChatPanel SelectCloudPE_Click End");
      }

      /// <summary>
      /// 云端语音输入
      /// </summary>
      private string _previousText = string.Empty;
      private void VideoBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
      {
          // Push-to-talk start. It requires a connection, and without a login it opens the login
          // side and returns. A one-time tip toast is shown on first use.
          if (!NetworkTool.IsConnectedToInternet())
          {
              VMLocator.Instance.MainVM.ShowChatPanlToastControl(ToastType.Warm, StringResources.AccountUnblocking_Submit_FailTip);
              return;
          }

          if (!AccountManager.IsLogin)
          {
              EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Login);
              return;
          }
          if (AppConfiguration.Instance.IsFirstUseVoiceIn == true)
          {
              var toastModel = new ToastModel { ToastType = ToastType.Info, Content = StringResources.Tip_CloudVoice_Tip };

              EventAggregator.Instance.Publish<ToastModel>("Notify_ShowChatPanelToast", toastModel);
              AppConfiguration.Instance.IsFirstUseVoiceIn = false;
          }

          var copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text;
          copyText = copyText.TrimEnd('\n').TrimEnd('\r');
          // Snapshot of the current text. ChatPanel_OnMessageEvent prepends it to every recognized
          // fragment until the button is released.
          _previousText = copyText;

          // Playback is stopped before recording starts.
          WaveOutHelper.GetInstance().StopWaveOut(true);

          _viewModel.IsVideoStatue = true;
          RecordingGif.Visibility = Visibility.Visible;
          WaveInHelper.GetInstance().StartRecording();
      }
      /// <summary>
      /// Releasing the button stops recording and drops the prefix, so later recognized text no
      /// longer uses it.
      /// </summary>
      private void VideoBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
      {
          StopVideo();
          _previousText = string.Empty;
      }
      /// <summary>
      /// UI state is updated on the calling thread. StopRecording and the memory flush run on the
      /// thread pool, so the UI is not blocked. InputText receives the box's current text.
      /// </summary>
      private void StopVideo()
      {
          try
          {
              //停止动效
              _viewModel.IsVideoStatue = false;
              RecordingGif.Visibility = Visibility.Collapsed;

              //Get Input box context
              var copyText = new TextRange(InputTB.Document.ContentStart, InputTB.Document.ContentEnd).Text;
              copyText = copyText.TrimEnd('\n').TrimEnd('\r');
              _viewModel.InputText = copyText;

              Task.Run(() =>
              {
                  WaveInHelper.GetInstance().StopRecording();
                  GCHelper.FlushMemory();
              });

          }
          catch (Exception)
          {

          }
      }

      /// <summary>
      /// Moving the pointer off the button also ends recording, but _previousText is kept.
      /// </summary>
      private void VideoBtn_MouseLeave(object sender, MouseEventArgs e)
      {
          StopVideo();
      }

      private void VideoBtn_PreviewMouseDown_1(object sender, MouseButtonEventArgs e)
      {
          StopVideo();
      }

      /// <summary>
      /// 打开Cloud能力
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OpenCloudTemplate_Click(object sender, RoutedEventArgs e)
      {
          // Opens the cloud template popup and checks only the items whose AssistantName equals
          // CloudTemplateName. Every other item is unchecked.
          CloudTemplatePopup.IsOpen = true;
          foreach (var item in _viewModel.CloudTemplateDataList)
          {
              if (item.AssistantName == _viewModel.CloudTemplateName)
              {
                  item.IsChecked = true;
              }
              else
              {
                  item.IsChecked = false;
              }
          }
      }

      /// <summary>
      /// 展示主页卡片 没有会话就展示卡片
      /// </summary>
      /// <param name="isShow"></param>
      private void Notify_ShowHomepageCard(bool isShow)
      {
          // With true, all tip borders are hidden and the conversation list spans two rows. With
          // false, the tip of the current side is shown only when its conversation list is empty.
          // The list then spans one row with a 10-pixel bottom margin, and the input grid is
          // shown.
          Logs.Log("ChatPanel Notify_ShowHomepageCard");
          if (isShow)
          {
              coludTipBorder.Visibility = Visibility.Collapsed;
              TipBorder.Visibility = Visibility.Collapsed;
              YouCanTryAskingBorder.Visibility = Visibility.Collapsed;
              ConversationListView.SetValue(Grid.RowSpanProperty, 2);
          }
          else
          {
              if (radioColud.IsChecked == true)
              {
                  if (_viewModel.CloudConversations.Count == 0)
                  {
                      coludTipBorder.Visibility = Visibility.Visible;
                  }
                  else
                  {
                      coludTipBorder.Visibility = Visibility.Collapsed;
                  }
                  YouCanTryAskingBorder.Visibility = Visibility.Collapsed;
                  TipBorder.Visibility = Visibility.Collapsed;
              }
              else
              {
                  coludTipBorder.Visibility = Visibility.Collapsed;
                  // When local conversations exist, TipBorder and YouCanTryAskingBorder are left
                  // as they are.
                  if (_viewModel.Conversations.Count == 0)
                  {
                      TipBorder.Visibility = Visibility.Visible;
                      YouCanTryAskingBorder.Visibility = Visibility.Visible;
                  }
              }
              ConversationListView.SetValue(Grid.RowSpanProperty, 1);
              InputGrid.Visibility = Visibility.Visible;
              ConversationListView.Margin = new Thickness(0, 0, 0, 10);
          }
      }

      /// <summary>
      /// 选择首页卡片5分钟
      /// </summary>
      private void Notify_ShowHomepage5MinsCard()
      {
          // Ignored on the cloud side. On the local side all tip borders are hidden and the list
          // spans two rows.
          Logs.Log("ChatPanel Notify_ShowHomepage5MinsCard");
          if (radioColud.IsChecked == true)
          {
              //云端能力去掉标题
              return;
          }
          coludTipBorder.Visibility = Visibility.Collapsed;
          TipBorder.Visibility = Visibility.Collapsed;
          YouCanTryAskingBorder.Visibility = Visibility.Collapsed;
          ConversationListView.SetValue(Grid.RowSpanProperty, 2);
      }

      /// <summary>
      /// 截取文字
      /// </summary>
      /// <param name="text"></param>
      /// <param name="length"></param>
      private void InputLength(string text, int length)
      {
          Logs.Log("ChatPanel InputLength Start");
          // Keeps the first min(text length, limit) characters. For example, 1600 characters with
          // a limit of 1500 keeps characters 0 through 1499. Shorter text is kept whole.
          int len = Math.Min(text.Length, length);

          // 截取文字并设置为 TextBlock 的内容
          string substring = text.Substring(0, len);

          if (maxLength != null)
              maxLength.Text = substring.Length.ToString();

          // Replaces the document with one plain paragraph, so any formatting is lost. When called
          // from InputTB_TextChanged, the TextChanged this raises is ignored by the guard.
          InputTB.Document.Blocks.Clear();
          InputTB.Document.Blocks.Add(new Paragraph(new Run(substring)));

          // 将光标移动到末尾
          TextPointer endPointer = InputTB.Document.ContentEnd;
          InputTB.CaretPosition = endPointer;

          // 确保富文本框获取焦点
          InputTB.Focus();
          Logs.Log("ChatPanel InputLength End");
      }


      /// <summary>
      /// Moves the background's left margin from 0 to 90 in 0.02 s, so the highlight jumps under
      /// the cloud option. With the default fill behaviour the margin stays at 90 after the
      /// animation ends.
      /// </summary>
      private void StartRightAnimation()
      {
          // 创建一个 ThicknessAnimation 对象
          var thicknessAnimation = new ThicknessAnimation
          {
              From = new Thickness(0, 0, 0, 0), // 起始位置
              To = new Thickness(90, 0, 0, 0), // 结束位置
              Duration = TimeSpan.FromSeconds(0.02) // 动画持续时间
          };

          // 创建一个 Storyboard 并将 ThicknessAnimation 添加进去
          var storyboard = new Storyboard();
          storyboard.Children.Add(thicknessAnimation);
          // 设置目标对象和属性
          Storyboard.SetTarget(thicknessAnimation, background);
          Storyboard.SetTargetProperty(thicknessAnimation, new PropertyPath("Margin"));

          storyboard.Begin(this);
      }

      /// <summary>
      /// Reverse of StartRightAnimation: the margin goes from 90 back to 0 and stays there.
      /// </summary>
      private void StartLeftAnimation()
      {
          // 创建一个 ThicknessAnimation 对象
          var thicknessAnimation = new ThicknessAnimation
          {
              From = new Thickness(90, 0, 0, 0), // 起始位置
              To = new Thickness(0, 0, 0, 0), // 结束位置
              Duration = TimeSpan.FromSeconds(0.02) // 动画持续时间
          };

          // 创建一个 Storyboard 并将 ThicknessAnimation 添加进去
          var storyboard = new Storyboard();
          storyboard.Children.Add(thicknessAnimation);

          // 设置目标对象和属性
          Storyboard.SetTarget(thicknessAnimation, background);
          Storyboard.SetTargetProperty(thicknessAnimation, new PropertyPath("Margin"));

          storyboard.Begin(this);
      }


  }
