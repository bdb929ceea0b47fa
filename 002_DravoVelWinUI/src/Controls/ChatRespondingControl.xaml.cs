/*
 * Code-behind for a waiting indicator that steps its text through three localized stages at random
 * intervals. Loaded creates and starts a DispatcherTimer. Each tick stops the timer, counts
 * _randomTime down from 3, sets the text for the new value, and restarts with a fresh interval
 * until the count reaches 0. Unloaded stops the timer and drops it.
 */
using DravoVel.Framework;
using DravoVel.Localization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DravoVel.WinUI.Controls
{
    public partial class ChatRespondingControl : UserControl
    {
        private DispatcherTimer _timer;
        private readonly Random _random;
        /// <summary>
        /// The count is not reset on reload, so once it is 0 a reloaded control ticks once more, to
        /// -1, without changing the text or restarting.
        /// </summary>
        private int _randomTime = 3;
        public ChatRespondingControl()
        {
            Logs.Log($"{nameof(ChatRespondingControl)} Constructor");
            InitializeComponent();
            _random = new Random();
            Loaded += ChatRespondingControl_Loaded;
            Unloaded += ChatRespondingControl_Unloaded;
        }
        private void ChatRespondingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Logs.Log($"{nameof(ChatRespondingControl)} ChatRespondingControl_Unloaded");
            _timer?.Stop();
            _timer = null;
        }
        private void ChatRespondingControl_Loaded(object sender, RoutedEventArgs e)
        {
            Logs.Log($"{nameof(ChatRespondingControl)} ChatRespondingControl_Loaded");
            InitializeTimer();
        }

        private void InitializeTimer()
        {
            Logs.Log($"{nameof(ChatRespondingControl)} InitializeTimer");
            // The null check avoids a second timer; Unloaded nulls the field so that the next
            // Loaded builds a new one.
            if (_timer == null)
            {
                _timer = new DispatcherTimer();
                _timer.Tick += Timer_Tick;
                _timer.Interval = GenerateRandomTime();
                _timer.Start();
            }
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            Logs.Log($"{nameof(ChatRespondingControl)} Timer_Tick Begin");
            // Trace: 3→2 shows inferring and restarts, 2→1 shows generating and restarts, and 1→0
            // shows responding with the timer left stopped.
            _timer.Stop();

            _randomTime--;

            if (_randomTime == 2)
            {
                respText.Text = StringResources.ChatAnswer_RespondInferring;
            }
            else if (_randomTime == 1)
            {
                respText.Text = StringResources.ChatAnswer_RespondGenerating;
            }
            else if (_randomTime == 0)
            {
                respText.Text = StringResources.ChatAnswer_RespondResponding;
            }

            if (_randomTime > 0)
            {
                _timer.Interval = GenerateRandomTime();
                _timer.Start();
            }
            Logs.Log($"{nameof(ChatRespondingControl)} Timer_Tick End");
        }

        private TimeSpan GenerateRandomTime()
        {
            // Random.Next excludes the upper bound, so each interval is 100 to 1999 ms.
            int milliseconds = _random.Next(100, 2000);
            Logs.Log($"{nameof(ChatRespondingControl)} GenerateRandomTime Milliseconds: {milliseconds}");
            return TimeSpan.FromMilliseconds(milliseconds);
        }
    }
}
