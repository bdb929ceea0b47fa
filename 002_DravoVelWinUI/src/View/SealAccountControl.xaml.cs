/*
 * Blocked-account notice that uses OOBEWarmReminderVM as its data context. Its link opens the
 * appeal side panel by publishing Notify_SideChanged with ToAppeal, and both of its buttons shut
 * down the application.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.ViewModel;
using DravoVel.ViewModel.ViewModel;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// SealAccountControl.xaml 的交互逻辑
    /// </summary>
    public partial class SealAccountControl : UserControl
    {
        OOBEWarmReminderVM _viewModel = new OOBEWarmReminderVM();
        public SealAccountControl()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        private void Hyperlink_GenerativeRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.ToAppeal);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Unlike btnGotIt_Click, Close stops the view model's timer before shutting down;
            // neither button logs out.
            _viewModel.StopTimer();
            Application.Current.Shutdown();
        }

        private void btnGotIt_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
