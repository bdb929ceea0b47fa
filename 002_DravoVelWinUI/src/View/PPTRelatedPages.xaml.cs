/*
 * Page listing related slides. It binds its view model and, when loaded, passes the index model
 * and the chosen item to it.
 */
using DravoVel.Framework;
using DravoVel.Model.Entity.Chat;
using DravoVel.ViewModel.ViewModel;
using System;
using System.Windows.Controls;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// PPTRelatedPages.xaml 的交互逻辑
    /// </summary>
    public partial class PPTRelatedPages : Page
    {
        PPTRelatedPagesVM _viewModel = new PPTRelatedPagesVM();
        public PPTRelatedPages()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        /// <summary>
        /// 页面首次加载初始化数据
        /// </summary>
        public void LoadPageData(Tuple<ChatAnswerPPTIndexModel, ChatAnswerPPTItem> data)
        {
            Logs.Log("PPTRelatedPages LoadPageData");
            // A null tuple sends null for both arguments instead of throwing.
            _viewModel.LoadData(data?.Item1, data?.Item2);
        }
    }
}
