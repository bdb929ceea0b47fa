/*
 * A spinner control that turns its SpinnerRotate transform in fixed steps on a dispatcher timer
 * while it is visible. Becoming visible attaches the tick handler and starts the timer; becoming
 * hidden or being unloaded stops the timer and detaches the handler. Each 90 ms tick adds 36
 * degrees, so one full turn takes ten ticks, about 0.9 s.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DravoVel.WinUI.Controls
{
    public partial class LoadingWait : UserControl
    {
        public string FontZize
        {
            get => (string)this.GetValue(FontZizeProperty);
            set => this.SetValue(FontZizeProperty, value);
        }
        public static readonly DependencyProperty FontZizeProperty = DependencyProperty.Register(nameof(FontZize), typeof(string), typeof(LoadingWait), new PropertyMetadata(null));
        private readonly DispatcherTimer animationTimer;
        public LoadingWait()
        {
            this.InitializeComponent();
            // ContextIdle priority runs ticks only after higher-priority dispatcher work such as
            // layout and input.
            this.animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher)
            {
                Interval = new TimeSpan(0, 0, 0, 0, 90)
            };
        }

        private void Start()
        {
            this.animationTimer.Tick += HandleAnimationTick;
            this.animationTimer.Start();
        }

        private void Stop()
        {
            this.animationTimer.Stop();
            this.animationTimer.Tick -= HandleAnimationTick;
        }

        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle within 0 to 324; for example 324 + 36 = 360 wraps to 0.
            this.SpinnerRotate.Angle = (this.SpinnerRotate.Angle + 36) % 360;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Places the ellipse on a radius-5 circle centred at (5, 5). With offset 0, posOffSet 1
        /// and step π/2, Left is 10 and Top is 5.
        /// </summary>
        private void SetPosition(Ellipse ellipse, double offset, double posOffSet, double step)
        {
            ellipse.SetValue(Canvas.LeftProperty, 5 + Math.Sin(offset + posOffSet * step) * 5);
            ellipse.SetValue(Canvas.TopProperty, 5 + Math.Cos(offset + posOffSet * step) * 5);
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged fires only when visibility actually flips, so Start and Stop
            // alternate here.
            if ((bool)e.NewValue) {
                Start();
            }
            else {
                Stop();
            }
        }
    }
}
