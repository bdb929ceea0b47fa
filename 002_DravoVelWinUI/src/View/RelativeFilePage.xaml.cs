/*
 * Page for related files. It binds its view model and hands it the file list, together with the
 * selected file, through the loaded command.
 */
using DravoVel.Framework;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// RelativeFilePage.xaml 的交互逻辑
    /// </summary>
    public partial class RelativeFilePage : Page
    {
        RelativeFilePageVM _viewModel = new RelativeFilePageVM();
        public RelativeFilePage()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        /// <summary>
        /// 页面首次加载初始化数据
        /// </summary>
        public void LoadPageData(Tuple<List<FileModel>, FileModel> data)
        {
            Logs.Log("RelativeFilePage LoadPageData");
            // The tuple goes to the command whole. If the command is null nothing runs, and a null
            // tuple is passed on as it is.
            _viewModel.LoadedCommand?.Execute(data);
        }
    }
}
