/*
 * A non-modal confirm/cancel popup owned by the main window. It binds to its own properties, gets
 * its texts and callbacks from a MesBoxModel in Show, and docks against the right edge of the
 * primary screen. Two EventAggregator subscriptions keep it in step with the app:
 * Notify_StaticPropertyChanged recomputes its layout and Notify_SideChanged closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DravoVel.ViewModel;
using DravoVel.Localization;
using static DravoVel.Framework.Helper.EnumHelper;
using DravoVel.ViewModel.ViewModel;
using DravoVel.Framework.Helper;
using DravoVel.Framework;
using DravoVel.Model.Entity.Chat;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Configuration;
using DravoVel.Model.Entity;
using System.Windows.Forms;
using System.Windows.Threading;
using Action = System.Action;
using DravoVel.Model.Entity.PromptBox;
using DravoVel.ViewModel.Global;

namespace DravoVel.WinUI.View.Windows
{
    /// <summary>
    /// MessageBoxYesOrNo.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxYesOrNo : Window
    {


        public MessageBoxYesOrNo()
        {
            InitializeComponent();
            // Binding to itself lets the XAML read the plain auto-properties. They raise no change
            // events, so Show sets them before the window is displayed.
            DataContext = this;
            this.Owner = System.Windows.Application.Current.MainWindow;

            DravoVel.Framework.Notify.EventAggregator.Instance.Subscribe<string>("Notify_StaticPropertyChanged", StaticPropertyChange);

            DravoVel.Framework.Notify.EventAggregator.Instance.Subscribe<object>("Notify_SideChanged", (obj) =>  this.Close());

        }


        private static System.Windows.Size GetPrimaryScreen()
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;
            Logs.Log($"SwitchCloudTipsWindow GetPrimaryScreen Size: width {width} height {height}");
            return new System.Windows.Size(width, height);
        }

        /// <summary>
        /// Chat mode puts the popup over the chat column at the right edge. Otherwise it sits just
        /// left of that column. For example, with a 1920 screen width, a chat width of 400 and a
        /// side width of 300, the left edge is 1920-300-400 = 1220.
        /// </summary>
        public void StaticPropertyChange(string param)
        {
            if (IsChat)
            {
                this.Width = DravoVel.ViewModel.Global.WindowAppState.WindowChatWidth;
                this.Height = DravoVel.ViewModel.Global.WindowAppState.WindowHeight;
                this.Left = GetPrimaryScreen().Width - DravoVel.ViewModel.Global.WindowAppState.WindowChatWidth;
                this.Top = 0;
            }
            else
            {
                this.Width = DravoVel.ViewModel.Global.WindowAppState.WindowSideExtendWidth;
                this.Height = DravoVel.ViewModel.Global.WindowAppState.WindowHeight;
                this.Left = GetPrimaryScreen().Width - DravoVel.ViewModel.Global.WindowAppState.WindowSideExtendWidth - DravoVel.ViewModel.Global.WindowAppState.WindowChatWidth;
                this.Top = 0;
            }
        }


        /// <summary>
        /// 确认按钮的操作
        /// </summary>
        public Action ConfirmButtonCollback { get; set; }
        /// <summary>
        /// 取消按钮的功能操作
        /// </summary>
        public Action CancelButtonCollback { get; set; }


        /// <summary>
        /// 确认按钮文字
        /// </summary>
        public string ConfirmButtonText { get; set; }
        /// <summary>
        /// 取消按钮文字
        /// </summary>
        public string CancelButtonText { get; set; }
        /// <summary>
        /// 提示弹窗的title
        /// </summary>
        public string TitleText { get; set; }

        /// <summary>
        /// 提示的内容
        /// </summary>
        public string ContentText { get; set; }
        /// <summary>
        /// 追记是不是在聊天界面
        /// </summary>
        public bool IsChat { get; set; }

        /// <summary>
        /// Queued with BeginInvoke on the application dispatcher, so it can be called from any
        /// thread and returns before the window exists. The layout is the same calculation as
        /// StaticPropertyChange, applied before the first Show.
        /// </summary>
        public static void Show(MesBoxModel  model)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageBoxYesOrNo win = new MessageBoxYesOrNo();
                win.ConfirmButtonCollback = model.ConfirmButtonCollback;
                win.CancelButtonCollback = model.CancelButtonCollback;
                win.ConfirmButtonText = model.ConfirmButtonText;
                win.CancelButtonText = model.CancelButtonText;
                win.ContentText = model.ContentText;
                win.TitleText = model.TitleText;
                win.IsChat = model.IsChat;
                if (model.IsChat)
                {
                    win.Width = DravoVel.ViewModel.Global.WindowAppState.WindowChatWidth;
                    win.Height = DravoVel.ViewModel.Global.WindowAppState.WindowHeight;
                    win.Left = GetPrimaryScreen().Width - DravoVel.ViewModel.Global.WindowAppState.WindowChatWidth;
                    win.Top = 0;
                }
                else
                {
                    win.Width = DravoVel.ViewModel.Global.WindowAppState.WindowSideExtendWidth;
                    win.Height = DravoVel.ViewModel.Global.WindowAppState.WindowHeight;
                    win.Left = GetPrimaryScreen().Width - DravoVel.ViewModel.Global.WindowAppState.WindowSideExtendWidth - DravoVel.ViewModel.Global.WindowAppState.WindowChatWidth;
                    win.Top = 0;
                }
                win.Show();
            }));
        }

        /// <summary>
        /// The window closes before the callback runs, and a null callback is skipped. The cancel
        /// handler follows the same order.
        /// </summary>
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            if (ConfirmButtonCollback != null)
            {
                ConfirmButtonCollback();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            if (CancelButtonCollback != null)
            {
                CancelButtonCollback();
            }
        }
    }
}
