/*
 * A plain button subclass that carries a string Index dependency property, with no XAML of its
 * own.
 */
namespace DravoVel.WinUI.Controls
{
    public class RelevantFileButton : System.Windows.Controls.Button
    {
        public string Index
        {
            get => (string)this.GetValue(IndexProperty);
            set => this.SetValue(IndexProperty, value);
        }
        /// <summary>
        /// The default is an empty string rather than null, so the getter returns "" when nothing
        /// is set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IndexProperty = System.Windows.DependencyProperty.Register(nameof(Index), typeof(string), typeof(RelevantFileButton), new System.Windows.PropertyMetadata(""));

        public RelevantFileButton()
        {

        }
    }
}
