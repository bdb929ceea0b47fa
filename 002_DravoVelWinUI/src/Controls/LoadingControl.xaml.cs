/*
 * Code-behind for a loading user control that builds its XAML content and exposes one string
 * dependency property for binding.
 */
namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// LoadingControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingControl : System.Windows.Controls.UserControl
    {
        public string EllipseWhithAndHight
        {
            get => (string)this.GetValue(EllipseWhithAndHightProperty);
            set => this.SetValue(EllipseWhithAndHightProperty, value);
        }

        /// <summary>
        /// Registered with a null default, so the getter returns null until a value is set, styled
        /// or bound.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EllipseWhithAndHightProperty = System.Windows.DependencyProperty.Register(nameof(EllipseWhithAndHight), typeof(string), typeof(LoadingControl), new System.Windows.PropertyMetadata(null));

        public LoadingControl()
        {
            this.InitializeComponent();
        }
    }
}
