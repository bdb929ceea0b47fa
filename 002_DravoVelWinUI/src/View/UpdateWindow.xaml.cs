/*
 * Forced-update window; it only creates an UpdateVM and sets it as the XAML's data context.
 */
using DravoVel.ViewModel.ViewModel;
using System.Windows;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// 强制更新窗口
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private readonly UpdateVM _viewModel = new UpdateVM();

        public UpdateWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }
    }
}
