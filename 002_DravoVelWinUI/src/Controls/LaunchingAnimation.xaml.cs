/*
 * Code-behind for a user control that builds its XAML content in the constructor and runs its
 * image-timer setup step when the Loaded event fires.
 */
namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// LaunchingAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class LaunchingAnimation : System.Windows.Controls.UserControl
    {
        private System.Windows.Threading.DispatcherTimer? _imageTimer;

        public LaunchingAnimation()
        {
            InitializeComponent();

            // Loaded fires after the control joins the element tree, and again whenever it is
            // reloaded.
            this.Loaded += LaunchingAnimation_Loaded;
        }

        private void LaunchingAnimation_Loaded(
            object sender,
            System.Windows.RoutedEventArgs e)
        {
            InitializeImageTimer();
        }

        private void InitializeImageTimer()
        {
        }
    }
}
