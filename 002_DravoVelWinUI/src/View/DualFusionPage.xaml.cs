/*
 * Page bound to DualFusionPageVM that keeps the CoverBD element's height at a fixed share of the
 * grid's width.
 */
using DravoVel.ViewModel.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// DualFusionPage.xaml 的交互逻辑
    /// </summary>
    public partial class DualFusionPage : Page
    {
        DualFusionPageVM _viewModel = new DualFusionPageVM();
        public DualFusionPage()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double actualWidth = e.NewSize.Width;
            // Keeps a 0.58 height-to-width ratio; a grid 500 wide gives a cover 290 high.
            CoverBD.Height = actualWidth * 0.58;
        }
    }
}
