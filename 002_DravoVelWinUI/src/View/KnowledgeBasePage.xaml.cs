/*
 * Connects input on the knowledge-base page to commands on a KnowledgeBasePageVM that it creates
 * and uses as DataContext. Clicking an entry's name either opens a folder, through
 * ExpendDirectoryCommand plus a breadcrumb button on KnowBaseControl, or previews the document in
 * a WebView2 placed in `frame`, narrowing the list to 300 pixels while preview mode is on. List
 * selection is copied into the view model's checked state, and the entry last selected, clicked or
 * passed by a routed command is kept in _currentSingleDelete, which delete, move and ask hand to
 * view-model commands. View-model events drive a status strip (spinner, done, hidden) on the UI
 * dispatcher, and unloading disposes the preview and stops the view model's tasks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Global;
using DravoVel.ViewModel.ViewModel;
using DravoVel.WinUI.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// KnowledgeBasePage.xaml 的交互逻辑
    /// </summary>
    public partial class KnowledgeBasePage : Page
    {

        /// <summary>
        /// Created with the page; the same instance is the DataContext and the source of every
        /// command and event used below.
        /// </summary>
        KnowledgeBasePageVM _viewModel = new KnowledgeBasePageVM();
        /// <summary>
        /// Target of the single delete, move and ask actions; it is set by item selection, detail
        /// clicks, routed commands and the toolbar buttons, becomes a new empty KnowledgeModel on
        /// select-all, and is null when a toolbar button finds no selected entry.
        /// </summary>
        private KnowledgeModel _currentSingleDelete;

        /// <summary>
        /// Pointer position relative to the page, stored on every preview mouse down in the normal
        /// list so MouseMove can ignore small vertical jitter before starting a drag.
        /// </summary>
        private Point _ptDown;
        /// <summary>
        /// Folder chosen in the move tree; it is sent with _currentSingleDelete to MoveFileCommand
        /// and is null once the tree has no selected item.
        /// </summary>
        private string _moveToPath = "";
        /// <summary>
        /// Replaced on each CreateAnimation call; StopAnimation stops whichever one was created
        /// last.
        /// </summary>
        private Storyboard storyboard;

        public KnowledgeBasePage()
        {
            InitializeComponent();
            this.DataContext = _viewModel;
         
            // Passing true makes the handler run even after a list item has marked the event
            // handled. Both lists send mouse-up to the same handler, which acts only on
            // KnowledgeBase items.
            LstLocalKnowLedge.AddHandler(FrameworkElement.MouseUpEvent, new MouseButtonEventHandler(this.LstKnowLedge_MouseLeftButtonDown), true);
            LstCloudKnowLedge.AddHandler(FrameworkElement.MouseUpEvent, new MouseButtonEventHandler(this.LstKnowLedge_MouseLeftButtonDown), true);
            // Preview mouse down tunnels, so it runs before the ListBox changes selection; mouse
            // up runs after the toggle, which lets the up handler read the new IsSelected value.
            KnowledgeNormalStyleList.AddHandler(FrameworkElement.PreviewMouseDownEvent, new MouseButtonEventHandler(this.KnowledgeNormalStyleList_MouseLeftButtonDown), true);
            KnowledgeNormalStyleList.AddHandler(FrameworkElement.MouseUpEvent, new MouseButtonEventHandler(this.KnowledgeNormalStyleList_MouseLeftButtonUp), true);
            KnowledgeNormalStyleList.AddHandler(FrameworkElement.MouseMoveEvent, new MouseEventHandler(this.KnowledgeNormalStyleList_MouseMove), true);
            // Both grids share one handler, which checks the grid's Name so clicks on child
            // content are ignored.
            GdSpace.AddHandler(FrameworkElement.PreviewMouseDownEvent, new MouseButtonEventHandler(this.GdSpace_MouseLeftButtonDown), true);
            GdSpaceContent.AddHandler(FrameworkElement.PreviewMouseDownEvent, new MouseButtonEventHandler(this.GdSpace_MouseLeftButtonDown), true);
            KnowledgeDetailStyleList.AddHandler(FrameworkElement.MouseUpEvent, new MouseButtonEventHandler(this.KnowledgeDetailStyleList_MouseLeftButtonUp), true);
            KnowledgeDetailStyleList.AddHandler(ListView.MouseDoubleClickEvent, new MouseButtonEventHandler(this.KnowledgeDetailStyleList_DoubleClick), true);
            KnowledgeDetailStyleList.AddHandler(FrameworkElement.MouseMoveEvent, new MouseEventHandler(this.KnowledgeDetailStyleList_MouseMove), true);
            // Removing each handler before adding it keeps a single subscription per source.
            this.Unloaded -= KnowledgeBasePage_Unloaded;
            this.Unloaded += KnowledgeBasePage_Unloaded;
            KnowBaseControl.ExchangeFolderEvent -= KnowBaseControl_ExchangeFolderEvent;
            KnowBaseControl.ExchangeFolderEvent += KnowBaseControl_ExchangeFolderEvent;
            _viewModel.AnimationStatus -= _viewModel_AnimationStatus;
            _viewModel.AnimationStatus += _viewModel_AnimationStatus;
            _viewModel.PendingStatus -= _viewModel_PendingStatus;
            _viewModel.PendingStatus += _viewModel_PendingStatus;
            _viewModel.AutoBackToMainEvent -= _viewModel_AutoBackToMainEvent;
            _viewModel.AutoBackToMainEvent += _viewModel_AutoBackToMainEvent;
        }

        private void _viewModel_PendingStatus()
        {
            // Synchronous Invoke: the status strip is fully hidden before the view model
            // continues.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Loaded, () =>
            {
                TbOffLine.Visibility = Visibility.Collapsed;
                TbDone.Visibility = Visibility.Collapsed;
                TbLoading.Visibility = Visibility.Collapsed;
                tbStausIcon.Visibility = Visibility.Collapsed;
            });
        }

        private void _viewModel_AutoBackToMainEvent()
        {
            KnowBaseControl.AutoBackMain(null);

        }

        private void _viewModel_AnimationStatus(bool obj)
        {
            // An empty current list hides the whole strip whatever the argument is. Otherwise true
            // starts the spinner and false shows the done state.
            if (_viewModel != null && _viewModel.CrruentKnowLedgeSource.Count == 0)
            {
                // Queued asynchronously, unlike the synchronous Invoke in
                // _viewModel_PendingStatus.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
                {
                    TbOffLine.Visibility = Visibility.Collapsed;
                    TbDone.Visibility = Visibility.Collapsed;
                    TbLoading.Visibility = Visibility.Collapsed;
                    tbStausIcon.Visibility = Visibility.Collapsed;
                });
                return;
            }
            if (obj)
            {
                 CreateAnimation();
            }
            else
            {
                StopAnimation();
            }

        }

        private void KnowBaseControl_ExchangeFolderEvent(string name,string path)
        {
            // The root breadcrumb button is recognised by its name and maps to the "MainDirectory"
            // key; any other button navigates to its own path. Selection is cleared first so
            // checked entries from the old folder are not carried over.
            if (name == "BtnKnowMain")
            {
                ClearSelectStatus();
                _viewModel.ExpendDirectoryCommand.Execute("MainDirectory");
            }
            else
            {
                ClearSelectStatus();
                _viewModel.ExpendDirectoryCommand.Execute(path);
            }
        }

        private void KnowledgeBasePage_Unloaded(object sender, RoutedEventArgs e)
        {
            Logs.Log($"KnowledgeBasePage KnowledgeBasePage_Unloaded");
            // The null-conditional covers the case where no preview was ever opened.
            _previewWebView?.Dispose();
            if (_viewModel.IsPreviewMode)
            {
                _viewModel.IsPreviewMode = false;
            }
            // Only the AnimationStatus subscription is detached after the tasks are stopped.
            _viewModel.StopAllTasksCommand.Execute(this);
            _viewModel.AnimationStatus -= _viewModel_AnimationStatus;
        }

        private void GdSpace_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press whose original source is one of the two background grids resets the
            // layout; presses on elements inside them fall through.
            if (e.OriginalSource is Grid)
            {
                var grid = e.OriginalSource as Grid;
                if (grid != null)
                {
                    if (grid.Name == "GdSpace" || grid.Name == "GdSpaceContent")
                    {
                        // NaN width with Stretch undoes the 300-pixel preview layout. Preview mode
                        // is then turned off, and the add panel and vector popup are closed.
                        KnowledgeNormalStyleList.Width = Double.NaN;
                        KnowledgeNormalStyleList.HorizontalAlignment = HorizontalAlignment.Stretch;
                        _viewModel.SetPreviewCommand.Execute(false);
                        if (BdAddPanel.IsVisible)
                        {
                            BdAddPanel.Visibility = Visibility.Collapsed;
                        }
                        if (VectorPopup.IsOpen)
                        {
                            VectorPopup.IsOpen = false;
                        }
                    }
                }
            }
        }

        private void KnowledgeDetailStyleList_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // FindParent walks up from the visual under the pointer to its ListBoxItem; the
                // result is null when the press was outside any item.
                ListBoxItem item = _viewModel.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
                if (item != null)
                {
                    KnowledgeModel currentItem = item.DataContext as KnowledgeModel;
                    // DoDragDrop blocks until the drop ends. The payload is the item's
                    // KnowledgeModel, or null when its DataContext is another type.
                    DragDrop.DoDragDrop(item, currentItem, DragDropEffects.Move);
                }
            }
        }

        private void KnowledgeNormalStyleList_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Only vertical travel is measured. Example: pressed at Y=100 and moved to Y=102
                // gives posY=2, so the move is swallowed; at Y=103 (or Y=97) the drag starts.
                var p = e.GetPosition(this); 
                var posY = p.Y - _ptDown.Y;
                if (Math.Abs(posY) >= 0 && Math.Abs(posY) < 3)
                {
                    e.Handled = true;
                    return;
                }
                ListBoxItem item = _viewModel.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
                if (item != null)
                {
                    KnowledgeModel currentItem = item.DataContext as KnowledgeModel;
                    DragDrop.DoDragDrop(item, currentItem, DragDropEffects.Move);
                }
            }
        }

        private void LstKnowLedge_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs on mouse up for both source lists; items bound to anything other than
            // KnowledgeBase are ignored.
            ListBoxItem item = _viewModel.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                KnowledgeBase currentItem = item.DataContext as KnowledgeBase;
                if (currentItem != null)
                {
                    _viewModel.KnowledgeBaseItemClickCommand.Execute(currentItem);
                }
            }
        }

        private void BtnNormalStyle_Click(object sender, RoutedEventArgs e)
        {
            // Switching layout hides the add panel and clears the selection in both lists and the
            // view model before the view model changes style.
            if (BdAddPanel.IsVisible)
            {
                BdAddPanel.Visibility = Visibility.Collapsed;
            }
            ClearSelectStatus();
            _viewModel.NormalStyleCommand.Execute(null);

        }

        private void BtnDetailStyle_Click(object sender, RoutedEventArgs e)
        {
            if (BdAddPanel.IsVisible)
            {
                BdAddPanel.Visibility = Visibility.Collapsed;
            }
            ClearSelectStatus();
            _viewModel.DetailStyleCommand.Execute(null);
        }

        /// <summary>
        /// Recreated on every name click, after the previous instance is disposed; the environment
        /// is also recreated each time with the cache path and the current UI culture as language.
        /// </summary>
        private WebView2 _previewWebView;
        private CoreWebView2Environment _webView2Env;

        private async void KnowledgeNormalStyleList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stored before any filtering, so a press anywhere in the list sets the drag origin.
            _ptDown = e.GetPosition(this);
            ListBoxItem item = _viewModel.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
            TextBlock tourceTextBlock = null;
            if (e.OriginalSource is TextBlock)
            {
                tourceTextBlock = e.OriginalSource as TextBlock;
            }
            // Only a left-button press on the TextBlock named TbDocumentName inside an item opens
            // anything; other presses are left to normal list selection.
            if (tourceTextBlock != null && tourceTextBlock.Name == "TbDocumentName" && item != null && e.ChangedButton == MouseButton.Left)
            {
                // The new WebView2 is put into the frame before the entry's type is checked, so
                // folder and image clicks also replace the previous preview.
                _previewWebView?.Dispose();
                _previewWebView = new WebView2();
                // Because the handler is async void, everything after this await runs later on the
                // UI thread, once the environment exists.
                _webView2Env = await CoreWebView2Environment.CreateAsync(null,
                        Webview2CachePath.WV2CachePath, new CoreWebView2EnvironmentOptions(null, CultureInfoManager.CurrentUICulture.Name));
                _previewWebView.EnsureCoreWebView2Async(_webView2Env);
                frame.Content = _previewWebView;
                KnowledgeModel currentItem = item.DataContext as KnowledgeModel;
                if (currentItem != null)
                {
                    // Folder: navigate into it, restore the full-width layout, turn preview off,
                    // and add a breadcrumb button unless one for that path exists.
                    if (currentItem.IsDirectoryType)
                    {
                        ClearSelectStatus();
                        _viewModel.ExpendDirectoryCommand.Execute(currentItem.DocumentLinkPath);
                        KnowledgeNormalStyleList.Width = double.NaN;
                        KnowledgeNormalStyleList.HorizontalAlignment = HorizontalAlignment.Stretch;
                        _viewModel.SetPreviewCommand.Execute(false);
                        // Returning here stops a second breadcrumb button for the same path.
                        if (KnowBaseControl.CheckIsExistPath(currentItem.DocumentLinkPath))
                        {
                            e.Handled = true;
                            return;
                        }
                        KnowBaseControl.AddBtnFolderControl(currentItem.DocumentName, currentItem.DocumentLinkPath);
                    }
                    else
                    {
                        // Images get a warning toast and leave the layout and preview mode
                        // unchanged.
                        if (currentItem.DocumentType == (int)DocumentTypeEnum.image)
                        {
                            ToastModel toastModel = new ToastModel
                            {
                                ToastType = ToastType.Warm,
                                Content = StringResources.Preview_File_NotSupport
                            };
                            EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            string path = string.Empty;
                            // PDFDicRes maps a document's path to the address shown in the
                            // preview. A missing or empty entry gives a warning toast and no
                            // layout change.
                            if (_viewModel.PDFDicRes.ContainsKey(currentItem.DocumentPath))
                            {
                                path = _viewModel.PDFDicRes[currentItem.DocumentPath];
                            }
                            if (!string.IsNullOrEmpty(path))
                            {
                                _previewWebView.Source = new Uri(path);
                            }
                            else
                            {
                                ToastModel toastModel = new ToastModel
                                {
                                    ToastType = ToastType.Warm,
                                    Content = StringResources.KnowSettingTimeTipFour
                                };
                                EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                                e.Handled = true;
                                return;
                            }


                        }

                        // Preview layout: the list is pinned left at 300 pixels and preview mode
                        // is switched on.
                        KnowledgeNormalStyleList.Width = 300;
                        KnowledgeNormalStyleList.HorizontalAlignment = HorizontalAlignment.Left;
                        _viewModel.SetPreviewCommand.Execute(true);
                    }

                }
                e.Handled = true;
            }

        }
        /// <summary>
        /// Syncs the view model's checked state with the ListBox selection after the click has
        /// toggled it.
        /// </summary>
        private void KnowledgeNormalStyleList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = _viewModel.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                // A selected item becomes _currentSingleDelete; deselecting unchecks it but leaves
                // _currentSingleDelete as it was.
                if (item.IsSelected)
                {
                    var currentItem = item.DataContext as KnowledgeModel;
                    _viewModel.SetCheckedCommand.Execute(currentItem);
                    _currentSingleDelete = currentItem;


                }
                else
                {
                    var currentItem = item.DataContext as KnowledgeModel;
                    _viewModel.SetUnCheckedCommand.Execute(currentItem);
                }
            }
        }


        private void KnowledgeDetailStyleList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = _viewModel.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                var currentItem = item.DataContext as KnowledgeModel;
                // The detail list checks the clicked item on every mouse up, whatever its
                // selection state, and records it as the single target.
                _viewModel.DetailSetCheckedCommand.Execute(currentItem);
                _currentSingleDelete = currentItem;


            }
        }

        private void KnowledgeDetailStyleList_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = _viewModel.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                var currentItem = item.DataContext as KnowledgeModel;
                // Double-click acts only on folders; it navigates into the folder and adds its
                // breadcrumb button unless that path is already shown.
                if (currentItem.IsDirectoryType)
                {
                    ClearSelectStatus();
                    _viewModel.ExpendDirectoryCommand.Execute(currentItem.DocumentLinkPath);
                    if (KnowBaseControl.CheckIsExistPath(currentItem.DocumentLinkPath))
                    {
                        e.Handled = true;
                        return;
                    }
                    KnowBaseControl.AddBtnFolderControl(currentItem.DocumentName, currentItem.DocumentLinkPath);
                }


            }
        }

        /// <summary>
        /// Toggles select-all.
        /// </summary>
        private void CbAll_Click(object sender, RoutedEventArgs e)
        {
            // The flag is flipped first, and the ListBox selection and the view-model check state
            // then follow the new value together. Select-all sets _currentSingleDelete to an empty
            // model; unselect-all leaves it unchanged.
            _viewModel.IsCheckedAllFlag = !_viewModel.IsCheckedAllFlag;
            if (_viewModel.IsCheckedAllFlag)
            {
                KnowledgeNormalStyleList.SelectAll();
                _viewModel.CheckAllCommand.Execute(null);
                _currentSingleDelete = new KnowledgeModel();
            }
            else
            {
                KnowledgeNormalStyleList.UnselectAll();
                _viewModel.UnCheckAllCommand.Execute(null);
            }
        }

        void ClearSelectStatus()
        {
            // Both layouts' lists and the view model are cleared together, so whichever layout is
            // showing stays in step with the checked state.
            KnowledgeNormalStyleList.UnselectAll();
            KnowledgeDetailStyleList.UnselectAll();
            _viewModel.ClearSelectCommand.Execute(null);
        }


        /// <summary>
        /// True when the confirm dialog was opened from the toolbar delete button with several
        /// entries checked (one checked entry is deleted as _currentSingleDelete). In that case
        /// confirming deletes every checked document instead of _currentSingleDelete. Every close
        /// path resets it.
        /// </summary>
        private bool _isDeleteMutil;
        #region MovePanel
        private void MovePanelBtnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        private void MovePanelBtnConfrim_Click(object sender, RoutedEventArgs e)
        {
            // Sends the current target entry and the folder picked in the tree as one pair.
            _viewModel.MoveFileCommand.Execute(new Tuple<KnowledgeModel, string>(_currentSingleDelete, _moveToPath));
        
        }

        private void MovePanelBtnCancel_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion
        #region RemoveTipPanel

        private void RemoveTipPanelBtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Close, cancel and confirm all close the popup and reset the multi-delete flag, so
            // the next opening starts in single mode.
            DeleteTipPopup.IsOpen = false;
            _isDeleteMutil = false;
        }
        #region custom remove tip panel command
        /// <summary>
        /// Executed from the toolbar buttons with the entry as parameter and a null target; a null
        /// target makes WPF route the command from the element with keyboard focus.
        /// </summary>
        public static readonly RoutedUICommand OpenMovePanelCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RemoveTipPanelCommand = new RoutedUICommand();
        #endregion
        private void RemoveTipPanelBtnConfrim_Click(object sender, RoutedEventArgs e)
        {
            DeleteTipPopup.IsOpen = false;
            // Multi mode deletes through MutilDeleteDocumentCommand with no argument; otherwise
            // only _currentSingleDelete is deleted.
            if (_isDeleteMutil)
            {
                _viewModel.MutilDeleteDocumentCommand.Execute(null);
            }
            else
            {
                _viewModel.DeleteDocumentCommand.Execute(_currentSingleDelete);
            }
            _isDeleteMutil = false;
        }

        private void RemoveTipPanelBtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DeleteTipPopup.IsOpen = false;
            _isDeleteMutil = false;
        }
        #endregion

        #region custom move panel command
        private void OpenMovePanelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both routed commands can always execute; availability is checked by GetCanExcute in
            // the toolbar handlers.
            e.CanExecute = true;
        }

        private void OpenMovePanelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only records the entry passed as parameter; the move itself happens when the move
            // panel is confirmed.
            _currentSingleDelete = e.Parameter as KnowledgeModel;

        }



        #endregion

        #region custom remove tip panel command
        private void RemoveTipPanelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }



        private void RemoveTipPanelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The page takes focus before the popup opens. The parameter then replaces
            // _currentSingleDelete, which from the toolbar path is the value already stored.
            this.Focus();
            DeleteTipPopup.IsOpen = true;
            _currentSingleDelete = e.Parameter as KnowledgeModel;
        }

        #endregion



        #region 知识库管理功能

        private void BtnCreateFolder_Click(object sender, RoutedEventArgs e)
        {
            // The literal "newfolder" is passed as the command argument; the null-conditional
            // skips the call when the command is not set.
            _viewModel.CreateFolderCommand?.Execute("newfolder");
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar delete only opens the confirmation. The flag is set after Execute, but
            // the popup only reads it when confirm is pressed, so the order works. Delete, Move
            // and Ask take the entry selected when clicked (in multi mode the view model acts
            // on every selected one).
            if (_viewModel.GetCanExcute())
            {
                _currentSingleDelete = _viewModel.CrruentKnowLedgeSource.FirstOrDefault(t => t.IsSelectedItem);
                RemoveTipPanelCommand?.Execute(_currentSingleDelete, null);
                _isDeleteMutil = _viewModel.IsMutilMode;
            }


        }

        private void BtnMoveTo_Click(object sender, RoutedEventArgs e)
        {
            // As with delete, the first selected entry (or null) becomes the target before the
            // move command is raised.
            if (_viewModel.GetCanExcute())
            {
                _currentSingleDelete = _viewModel.CrruentKnowLedgeSource.FirstOrDefault(t => t.IsSelectedItem);
                OpenMovePanelCommand?.Execute(_currentSingleDelete, null);
            }


        }

        #endregion

        private void MoveFile_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // No item (the tree was filled again) leaves no target folder.
            _moveToPath = (e.NewValue as KnowLedgeInfoDetail)?.path;

        }

        private void CreateAnimation()
        {
            // Queued on the UI dispatcher: the loading text and icon are shown, the icon is filled
            // green (RGB 91, 192, 113), and a new storyboard is built.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
            {
                TbOffLine.Visibility = Visibility.Collapsed;
                TbDone.Visibility = Visibility.Collapsed;
                TbLoading.Visibility = Visibility.Visible;
                tbStausIcon.Visibility = Visibility.Visible;
                tbStausIcon.Fill = new SolidColorBrush(Color.FromRgb(91, 192, 113));
                storyboard = new Storyboard();
                // Angle reset to 0 and rotation centered at (9, 9) in the icon's own coordinates.
                rotate.Angle = 0;
                rotate.CenterX = 9;
                rotate.CenterY = 9;

                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.From = 0;
                doubleAnimation.To = 360;
                // One full turn every 2 seconds, repeated forever by the storyboard's
                // RepeatBehavior.
                doubleAnimation.Duration = TimeSpan.FromSeconds(2);
                // The path goes through the Rectangle's RenderTransform to the RotateTransform
                // angle. Begin with isControllable true is what allows Stop(tbStausIcon) to halt
                // it later.
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(Rectangle.RenderTransform).(RotateTransform.Angle)"));
                storyboard.RepeatBehavior = RepeatBehavior.Forever;
                storyboard.Children.Add(doubleAnimation);
                storyboard.Begin(tbStausIcon, true);
            });

        }

        private void StopAnimation()
        {
            // Synchronous: shows only the done text, hides the spinner, and stops the last
            // storyboard if one was created.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Loaded, () =>
            {
                TbOffLine.Visibility = Visibility.Collapsed;
                TbDone.Visibility = Visibility.Visible;
                TbLoading.Visibility = Visibility.Collapsed;
                tbStausIcon.Visibility = Visibility.Collapsed;
                if (storyboard != null)
                {
                    storyboard.Stop(tbStausIcon);
                }
            });
        }
        private void BtAsk_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.GetCanExcute())
            {
                // The first selected entry, or null when none is selected, is handed to
                // AskLocalCommand.
                _currentSingleDelete = _viewModel.CrruentKnowLedgeSource.FirstOrDefault(t => t.IsSelectedItem);
                _viewModel.AskLocalCommand?.Execute(_currentSingleDelete);
            }
        }

        private void BtnAddDoc_Click(object sender, RoutedEventArgs e)
        {
            if (BdAddPanel.IsVisible)
            {
                BdAddPanel.Visibility = Visibility.Collapsed;
            }                
            else
            {
                // The add panel is placed under the add button in page coordinates: 15 pixels to
                // the left and 5 below its bottom. Example: button at (200, 40) with height 30
                // gives margin (185, 75).
                var buttonPoint = ButtonVector.TranslatePoint(new Point(0, 0), this);
                var left = buttonPoint.X - 15;
                var top = buttonPoint.Y + ButtonVector.Height + 5;
                BdAddPanel.Margin = new Thickness(left, top, 0, 0);
                BdAddPanel.Visibility = Visibility.Visible;
            }
        }
        private void BtnAddFile_Click(object sender, RoutedEventArgs e)
        {
            if (BdAddPanel.IsVisible)
            {
                BdAddPanel.Visibility = Visibility.Collapsed;
            }
            // The add panel is hidden before the document picker command runs; adding a folder
            // below does the same.
            _viewModel.AddDocumentCommand?.Execute(null);
        }

        private void BtnAddDic_Click(object sender, RoutedEventArgs e)
        {
            if (BdAddPanel.IsVisible)
            {
                BdAddPanel.Visibility = Visibility.Collapsed;
            }
            _viewModel.AddDictoryCommand?.Execute(null);
        }

        private void StartAll_Click(object sender, RoutedEventArgs e)
        {
            if (VectorPopup.IsOpen)
            {
                VectorPopup.IsOpen = false;
            }


            // The popup is closed, then the vector status command gets true here and false in
            // StopAll_Click.
            _viewModel.VectorStatusCommand?.Execute(true);
        }

        private void StopAll_Click(object sender, RoutedEventArgs e)
        {
            if (VectorPopup.IsOpen)
            {
                VectorPopup.IsOpen = false;
            }            
            _viewModel.VectorStatusCommand?.Execute(false);
        }

        private void VecorMore_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the vector popup; opening it first hides the add panel so the two never show
            // together.
            if (VectorPopup.IsOpen)
            {
                VectorPopup.IsOpen = false;
            }
            else
            {
                if (BdAddPanel.IsVisible)
                {
                    BdAddPanel.Visibility = Visibility.Collapsed;
                }
                VectorPopup.IsOpen = true;

            }
        }

    }
}
