/*
 * A tip window owned by the main window and docked at the right edge of the primary screen. Its
 * confirm button saves the don't-show-again checkbox to AppConfiguration and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using static DravoVel.Framework.Helper.EnumHelper;
using DravoVel.ViewModel.Global;

namespace DravoVel.WinUI.View.Windows
{
    /// <summary>
    /// SwitchCloudTipsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchCloudTipsWindow : Window
    {
        public SwitchCloudTipsWindow()
        {
            InitializeComponent();
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.Loaded += SwitchCloudTipsWindow_Loaded;
            // Re-runs the Loaded sizing with null arguments each time the shared layout values
            // change, so the handler must not use its sender or args.
            DravoVel.Framework.Notify.EventAggregator.Instance.Subscribe<string>("Notify_StaticPropertyChanged", (param)=> { SwitchCloudTipsWindow_Loaded(null, null); });
        }

        /// <summary>
        /// The window is as wide as the chat column and as tall as the app's window height, so Left
        /// = screen width - Width puts it flush against the right edge.
        /// </summary>
        private void SwitchCloudTipsWindow_Loaded(object sender, RoutedEventArgs e)
        
        {
            Width = DravoVel.ViewModel.Global.WindowAppState.WindowChatWidth;
            Height = DravoVel.ViewModel.Global.WindowAppState.WindowHeight;
            Left = GetPrimaryScreen().Width - Width;
            Top = 0;
        }

        private System.Windows.Size GetPrimaryScreen()
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;
            Logs.Log($"SwitchCloudTipsWindow GetPrimaryScreen Size: width {width} height {height}");
            return new System.Windows.Size(width, height);
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool. Convert.ToBoolean turns a null into false, so an
            // indeterminate box is saved as unchecked.
            AppConfiguration.Instance.IsNoTipsSwitchCloud = System.Convert.ToBoolean(cbox_NoTips.IsChecked);
            this.Close();
        }
    }
}
