/*
 * Hosts the update settings window, bound to an UpdateSettingVM, with close and minimize buttons.
 */
using DravoVel.ViewModel.ViewModel;
using System.Windows;
using System.Windows.Controls;
using DravoVel.ViewModel.Global;

namespace DravoVel.WinUI.View.Update
{
    /// <summary>
    /// UpdateWindowSetting.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindowSetting : Window
    {
        public UpdateWindowSetting()
        {
            InitializeComponent();

            DataContext = _viewModel;
        }

        UpdateSettingVM _viewModel = new UpdateSettingVM();

        //关闭
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            // Clears the update-in-progress flag and shows the main window again before this
            // window closes.
            DravoVel.ViewModel.Global.StateManager.IsUpdateDownloadOrInstall = false;
            Application.Current.MainWindow.Show();
            this.Close();
        }


        /// <summary>
        /// 最小化窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinimizeWindClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

    }
}
