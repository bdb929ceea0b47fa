/*
 * Page showing an enlarged image. The constructor binds its view model and routes the model's tip
 * event to an info toast. LoadPageData puts the thumbnail in the image and hands the model to the
 * view model's loaded command.
 */
using DravoVel.Framework;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel;
using DravoVel.ViewModel.ViewModel;
using System.Windows.Controls;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// ImageAmplifyPage.xaml 的交互逻辑
    /// </summary>
    public partial class ImageAmplifyPage : Page
    {
        ImageAmplifyPageVM _viewModel = new ImageAmplifyPageVM();
        public ImageAmplifyPage()
        {
            InitializeComponent();
            DataContext = _viewModel;
            // The tip text sent by the view model is ignored; the toast shows the
            // export-successful string instead.
            _viewModel.ShowTxtTipFunction += (sender, tip) =>
                VMLocator.Instance.MainVM.ShowToastControl(ToastType.Info, StringResources.Tip_Export_Successful);
        }

        /// <summary>
        /// 页面首次加载初始化数据
        /// </summary>
        public void LoadPageData(ImageInfo model)
        {
            Logs.Log("ImageAmplifyPage LoadPageData");
            // A null model clears the image, since model?.Thumb yields null.
            image.Source = model?.Thumb;
            _viewModel.LoadedCommand?.Execute(model);
        }
    }
}
