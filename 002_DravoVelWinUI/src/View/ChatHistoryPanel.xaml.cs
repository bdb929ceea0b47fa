/*
 * Binds a view model created with the control as its data context and re-raises the view model's
 * close notification as this control's own event; history loading is passed straight through to
 * the view model.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DravoVel.ViewModel.ViewModel;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// ChatHistoryPanel.xaml 的交互逻辑
    /// </summary>
    public partial class ChatHistoryPanel : UserControl
    {
        private ChatHistoryPanelVM _viewModel = new ChatHistoryPanelVM();
        /// <summary>
        /// 关闭面板
        /// </summary>
        public event EventHandler<bool> IsCloseHistoryEvent;
        public ChatHistoryPanel()
        {
            this.InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against this view model.
            this.DataContext = _viewModel;
            _viewModel.IsCloseHistoryFuntion += _viewModel_IsCloseHistoryFuntion;
        }

        private void _viewModel_IsCloseHistoryFuntion(object? sender, bool e)
        {
            // Re-raising with this as sender shows hosts the panel instead of the view model, and
            // the null-conditional skips the call when nothing has subscribed.
            IsCloseHistoryEvent?.Invoke(this, e);
        }

        /// <summary>
        /// 设置历史会话数据
        /// </summary>
        public void SetHistoryDialogueData() 
        {
            _viewModel.SetHistoryDialogueData();
        }
    }
}
