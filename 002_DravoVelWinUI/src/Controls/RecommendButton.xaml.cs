/*
 * A button described by six dependency properties: a main image and an alternative image, a main
 * text and a secondary text, and a brush for each text. Because they are dependency properties,
 * they accept bindings, styles and triggers from XAML. The class itself never reads them; its
 * constructor only loads the button's XAML content.
 */
namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// RecommendButton.xaml 的交互逻辑
    /// </summary>
    public partial class RecommendButton : System.Windows.Controls.Button
    {
        public RecommendButton()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Wraps ImageProperty; the getter casts the stored value, so it returns null while nothing
        /// is set.
        /// </summary>
        public System.Windows.Media.ImageSource Image
        {
            get => (System.Windows.Media.ImageSource)this.GetValue(ImageProperty);
            set => this.SetValue(ImageProperty, value);
        }

        /// <summary>
        /// A second image slot kept apart from Image; no code in this class chooses between the
        /// two.
        /// </summary>
        public System.Windows.Media.ImageSource AlternativeImage
        {
            get => (System.Windows.Media.ImageSource)this.GetValue(AlternativeImageProperty);
            set => this.SetValue(AlternativeImageProperty, value);
        }

        /// <summary>
        /// Null until set; this class supplies no fallback brush of its own.
        /// </summary>
        public System.Windows.Media.Brush MainTextBrush
        {
            get => (System.Windows.Media.Brush)this.GetValue(MainTextBrushProperty);
            set => this.SetValue(MainTextBrushProperty, value);
        }

        /// <summary>
        /// Plain string with a null default, so bound text shows nothing until a value is assigned.
        /// </summary>
        public string MainText
        {
            get => (string)this.GetValue(MainTextProperty);
            set => this.SetValue(MainTextProperty, value);
        }

        public string SecondaryText
        {
            get => (string)this.GetValue(SecondaryTextProperty);
            set => this.SetValue(SecondaryTextProperty, value);
        }

        public System.Windows.Media.Brush SecondaryTextBrush
        {
            get => (System.Windows.Media.Brush)this.GetValue(SecondaryTextBrushProperty);
            set => this.SetValue(SecondaryTextBrushProperty, value);
        }

        /// <summary>
        /// All six registrations use a null default and no change callback. Setting one of them
        /// only stores the value and raises the standard change notification that bindings listen
        /// for.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ImageProperty = System.Windows.DependencyProperty.Register(nameof(Image), typeof(System.Windows.Media.ImageSource), typeof(RecommendButton), new System.Windows.PropertyMetadata(null));
        public static readonly System.Windows.DependencyProperty AlternativeImageProperty = System.Windows.DependencyProperty.Register(nameof(AlternativeImage), typeof(System.Windows.Media.ImageSource), typeof(RecommendButton), new System.Windows.PropertyMetadata(null));
        public static readonly System.Windows.DependencyProperty MainTextBrushProperty = System.Windows.DependencyProperty.Register(nameof(MainTextBrush), typeof(System.Windows.Media.Brush), typeof(RecommendButton), new System.Windows.PropertyMetadata(null));
        public static readonly System.Windows.DependencyProperty MainTextProperty = System.Windows.DependencyProperty.Register(nameof(MainText), typeof(string), typeof(RecommendButton), new System.Windows.PropertyMetadata(null));
        public static readonly System.Windows.DependencyProperty SecondaryTextProperty = System.Windows.DependencyProperty.Register(nameof(SecondaryText), typeof(string), typeof(RecommendButton), new System.Windows.PropertyMetadata(null));
        public static readonly System.Windows.DependencyProperty SecondaryTextBrushProperty = System.Windows.DependencyProperty.Register(nameof(SecondaryTextBrush), typeof(System.Windows.Media.Brush), typeof(RecommendButton), new System.Windows.PropertyMetadata(null));
    }
}
