/*
 * Splash window that runs the view model's load step once shown. It turns the view model's ready
 * event into SplashScreenReady, so the caller can move on once the model service is up.
 */
using DravoVel.Framework;
using DravoVel.ViewModel.ViewModel.SplashScreen;
using System;
using System.Windows;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// 启动画面：加载完成（模型服务就绪）后发出 SplashScreenReady
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        private readonly SplashScreenVM _viewModel = new SplashScreenVM();
        private readonly SplashScreenMode _mode;

        public event Action SplashScreenReady;

        public SplashScreenWindow(SplashScreenMode mode)
        {
            InitializeComponent();
            _mode = mode;
            DataContext = _viewModel;
            // The ready event is re-raised only when something has subscribed to
            // SplashScreenReady.
            _viewModel.LLMReadyEvent += () => SplashScreenReady?.Invoke();
            // The load command waits for Loaded, so the window is on screen before it runs.
            Loaded += SplashScreenWindow_Loaded;
        }

        private void SplashScreenWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Logs.Log("SplashScreenWindow Loaded Mode: " + _mode);
            // 标准启动时模型服务刚被拉起，显示进度直到服务就绪
            _viewModel.LoadedCommand.Execute(_mode == SplashScreenMode.Standard);
        }
    }
}
