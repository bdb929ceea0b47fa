/*
 * Drives a splash screen that either shows a progress bar until a process named pfmService exists,
 * or simply waits, and then raises LLMReadyEvent. The view runs LoadedCommand with whether
 * progress is wanted. A DispatcherTimer then advances LoadProgress by random steps at random
 * intervals. It completes when progress would reach 100 with the process running, or once 180
 * seconds have passed since the view model was created.
 */
using DravoVel.Framework;
using DravoVel.Framework.Command;
using System.Windows.Threading;
using DravoVel.ViewModel.Global;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace DravoVel.ViewModel.ViewModel.SplashScreen
{
    public class SplashScreenVM : VMBase
    {
        public event Action LLMReadyEvent;
        public int LoadProgress { get => _loadedProgress; set => SetProperty(ref _loadedProgress, value); }
        public bool IsShowProgress { get => _isShowProgress; set => SetProperty(ref _isShowProgress, value); }

        public RelayCommand<bool> LoadedCommand { get; set; }
        /// <summary>
        /// Without progress, the event fires after about four seconds in total (500 ms plus 3500
        /// ms). A subscriber must be attached before it is raised.
        /// </summary>
        private async void OnLoadedCommand(bool isNeedProgress)
        {
            Logs.Log($"{nameof(SplashScreenVM)} {nameof(OnLoadedCommand)}");

            IsShowProgress = isNeedProgress;
            await Task.Delay(500);
            if (_isShowProgress)
            {
                _progressTimer.Start();
            }
            else
            {
                await Task.Delay(3500);
                LLMReadyEvent();
            }
        }

        private DispatcherTimer _progressTimer = new DispatcherTimer();
        private DateTimeOffset _timeoutDate = DateTimeOffset.Now;
        private int _forwardValue = 1;
        private int _loadedProgress = 1;
        private bool _isInvoke = false;
        private bool _isShowProgress;

        public SplashScreenVM()
        {
            LoadedCommand = new RelayCommand<bool>(OnLoadedCommand);

            _progressTimer.Tick += ProgressTimer_Tick;
            // The first tick fires almost at once. Each later tick resets the interval to 170–249
            // ms and the step to 1–4.
            _progressTimer.Interval = TimeSpan.FromTicks(1);
        }

        private void ProgressTimer_Tick(object? sender, EventArgs e)
        {
            var isReady = IsExistPFM();
            Logs.Log($"{nameof(ProgressTimer_Tick)} isReady: {isReady}");
            //超时3分钟判定完成
            if ((DateTimeOffset.Now - _timeoutDate).TotalSeconds >= 180)
            {
                CompleteProgressAsync();
                return;
            }
            // Progress stops just short of 100 until the process exists. For example, at 97 with
            // step 4 the sum is 101 and reaches 100, so LoadProgress stays at 97 and the step is
            // drawn again.
            if (_loadedProgress + _forwardValue >= 100)
            {
                // _isInvoke keeps the ready event from being raised a second time.
                if (isReady && !_isInvoke)
                {
                    CompleteProgressAsync();
                    return;
                }
            }
            else
            {
                LoadProgress += _forwardValue;
            }
            var radomNum = new Random().Next(170, 250);
            _progressTimer.Interval = TimeSpan.FromMilliseconds(radomNum);
            _forwardValue = new Random().Next(1, 5);
        }
        /// <summary>
        /// The timer is stopped before progress is forced to 100, so no later tick completes again.
        /// </summary>
        private async void CompleteProgressAsync()
        {
            Logs.Log($"{nameof(SplashScreenVM)} CompleteProgress");
            _isInvoke = true;
            _progressTimer.Stop();
            LoadProgress = 100;
            LLMReadyEvent();
        }

        private static bool IsExistPFM()
        {
            // The process is matched by name only, without the .exe extension.
            Process[] processes = Process.GetProcessesByName("pfmService");
            return processes.Length != 0;
        }

    }
}
