/*
 * Draws one line of text directly in OnRender. When the text is wider than the control, its middle
 * is replaced with "..." and the same number of characters is kept from each end. Character width
 * is estimated as the average over the whole string. Any exception while measuring or drawing is
 * swallowed, which leaves the control blank for that pass.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DravoVel.WinUI.Controls
{
    public class CustomTextBlock : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(CustomTextBlock), new PropertyMetadata(""));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                base.OnRender(drawingContext);

                var formattedText = new FormattedText(
                Text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection,
                new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                FontSize,
                Foreground,
                VisualTreeHelper.GetDpi(this).PixelsPerDip
            );

                double availableWidth = ActualWidth;
                if (formattedText.Width > availableWidth)
                {
                    var ellipsisText = new FormattedText(
                    "...",
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection,
                    new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                    FontSize,
                    Foreground,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip
                );

                    // Example: 40 chars measuring 400 wide give 10 per char; with 200 available
                    // and an ellipsis 20 wide, (200-20)/10/2 = 9, so the result is the first 9
                    // chars, "...", and the last 9. A negative count, which happens when the width
                    // is smaller than the ellipsis, makes Substring throw, and the catch absorbs
                    // it.
                    int charsToShow = (int)Math.Floor((availableWidth - ellipsisText.Width) / (formattedText.Width / Text.Length) / 2);
                    formattedText = new FormattedText(
                        Text.Substring(0, charsToShow) + "..." + Text.Substring(Text.Length - charsToShow),
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection,
                        new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                        FontSize,
                        Foreground,
                        VisualTreeHelper.GetDpi(this).PixelsPerDip
                    );
                }
                // The y origin is minus half the text height, so the text is centred on the
                // control's top edge.
                drawingContext.DrawText(formattedText, new Point(0, 0 - (formattedText.Height / 2)));
            }
            catch { }
        }
    }
}
