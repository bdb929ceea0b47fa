/*
 * A custom modal message box. The static ShowDialog creates an instance, and
 * CreateDravovelMessageBox sets up the text, buttons and position, blocks on the modal dialog, and
 * returns the result stored by the button handlers.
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
using static DravoVel.WinUI.View.Windows.DravovelMessageBox;
using Screen = System.Windows.Forms.Screen;
using DravoVel.ViewModel.Global;

namespace DravoVel.WinUI.View.Windows
{
    /// <summary>
    /// Chooses which buttons appear. OK shows only the first button, and the other two values show
    /// both buttons.
    /// </summary>
    public enum DravovelMessageBoxButton
    {
        OK,
        OKCancel,
        YesNo,
    }

    /// <summary>
    /// None is the result when the dialog closes without a button handler setting a value.
    /// </summary>
    public enum DravovelMessageBoxResult
    {
        None = 0,
        [EnumAlias("确认")]
        OK,
        Cancel,
        [EnumAlias("是")]
        Yes,
        No,
    }

    /// <summary>
    /// DravovelMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class DravovelMessageBox : Window
    {
        /// <summary>
        /// Reset to None at the start of each CreateDravovelMessageBox call. It is set only by
        /// bt_button1_Click and bt_button2_Click.
        /// </summary>
        private DravovelMessageBoxResult _result;
        private const string applicationName = "示例助手(商用Beta版)";
        private DravovelMessageBoxButton dravovelMessageboxButton;

        public DravovelMessageBox()
        {
            InitializeComponent();
        }

        public static DravovelMessageBoxResult ShowDialog(string message, string caption = applicationName,
            DravovelMessageBoxButton dravovelMessageboxButton = DravovelMessageBoxButton.OK, DravovelMessageBoxLocal dravovelMessageBoxLocal = DravovelMessageBoxLocal.ScreenCenter)
        {
            DravovelMessageBox customMessageBox = new DravovelMessageBox();
            return customMessageBox.CreateDravovelMessageBox(message, caption, dravovelMessageboxButton, dravovelMessageBoxLocal);
        }

        /// <summary>
        /// Button texts are localized per mode, with confirm/cancel or yes/no. In the
        /// conversation-window position, the dialog matches the main window's height, sits at the
        /// top, and is shifted right of the main window's left edge by WindowSideExtendWidth.
        /// </summary>
        public DravovelMessageBoxResult CreateDravovelMessageBox(string message, string caption = applicationName, DravovelMessageBoxButton dravovelMessageboxButton = DravovelMessageBoxButton.OK, DravovelMessageBoxLocal dravovelMessageBoxLocal = DravovelMessageBoxLocal.ScreenCenter)
        {
            this.dravovelMessageboxButton = dravovelMessageboxButton;
            this._result = DravovelMessageBoxResult.None;

            this.txt_message.Text = message;

            switch (dravovelMessageboxButton)
            {
                case DravovelMessageBoxButton.OK:
                    bt_button1.Visibility = Visibility.Visible;
                    bt_button2.Visibility = Visibility.Collapsed;
                    bt_button1.Content = StringResources.KnowLedgeBase_Confrim;
                    break;
                case DravovelMessageBoxButton.OKCancel:
                    bt_button1.Visibility = Visibility.Visible;
                    bt_button2.Visibility = Visibility.Visible;
                    bt_button1.Content = StringResources.KnowLedgeBase_Confrim;
                    bt_button2.Content = StringResources.KnowLedgeBase_Cancel;
                    break;
                case DravovelMessageBoxButton.YesNo:
                    bt_button1.Visibility = Visibility.Visible;
                    bt_button2.Visibility = Visibility.Visible;
                    bt_button1.Content = StringResources.ChatHistory_OKBtn;
                    bt_button2.Content = StringResources.ChatHistory_NoBtn;
                    break;
            }
            switch (dravovelMessageBoxLocal)
            {
                case DravovelMessageBoxLocal.ScreenCenter:
                    this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;
                case DravovelMessageBoxLocal.DravovelConversationWindow:
                    this.Height = App.Current.MainWindow.Height;
                    this.Top = 0d;
                    //弹窗位置左侧扩展
                    this.Left = App.Current.MainWindow.Left + DravoVel.ViewModel.Global.WindowAppState.WindowSideExtendWidth;
                    break;
            }
            // The base modal ShowDialog blocks until Close runs, so _result holds the clicked
            // button when it is returned.
            this.ShowDialog();

            return this._result;
        }

        /// <summary>
        /// The first button maps to OK in the OK and OKCancel modes and to Yes in the YesNo mode.
        /// </summary>
        private void bt_button1_Click(object sender, RoutedEventArgs e)
        {
            switch (dravovelMessageboxButton)
            {
                case DravovelMessageBoxButton.OK:
                    _result = DravovelMessageBoxResult.OK;
                    break;
                case DravovelMessageBoxButton.OKCancel:
                    _result = DravovelMessageBoxResult.OK;
                    break;
                case DravovelMessageBoxButton.YesNo:
                    _result = DravovelMessageBoxResult.Yes;
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// The second button maps to Cancel or No. In the OK mode this button is collapsed, and the
        /// case leaves the result at None.
        /// </summary>
        private void bt_button2_Click(object sender, RoutedEventArgs e)
        {
            switch (dravovelMessageboxButton)
            {
                case DravovelMessageBoxButton.OK:
                    break;
                case DravovelMessageBoxButton.OKCancel:
                    _result = DravovelMessageBoxResult.Cancel;
                    break;
                case DravovelMessageBoxButton.YesNo:
                    _result = DravovelMessageBoxResult.No;
                    break;
            }
            this.Close();
        }
        /// <summary>
        /// Closes without touching _result, so the caller receives None.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
