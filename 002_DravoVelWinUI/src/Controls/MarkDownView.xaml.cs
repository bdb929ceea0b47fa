/*
 * A Markdown viewer whose document font size is driven by a string property. Setting that property
 * hooks the control's SizeChanged event and applies the size to the current Document at once. Each
 * later resize applies the size again and, when the control grows taller, stores the new height in
 * Tag.
 */
namespace DravoVel.WinUI.Controls;

public class MarkDownView : Markdig.Wpf.MarkdownViewer
{
    public string DocumentFontSize
    {
        get => (string)this.GetValue(DocumentFontSizeProperty);
        set => this.SetValue(DocumentFontSizeProperty, value);
    }

    public static readonly System.Windows.DependencyProperty DocumentFontSizeProperty = System.Windows.DependencyProperty.Register(nameof(DocumentFontSize), typeof(string), typeof(MarkDownView), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback(OnDocumentFontSize)));

    private static void OnDocumentFontSize(
        System.Windows.DependencyObject d,
        System.Windows.DependencyPropertyChangedEventArgs e)
    {
        MarkDownView? obj = d as MarkDownView;

        obj!.SizeChanged += MarkDown_SizeChanged;

        if (obj!.Document != null && !string.IsNullOrEmpty(obj.DocumentFontSize)) {
            // Convert.ToInt32 accepts only whole-number text: "14" gives 14, while "14.5" throws a
            // FormatException.
            obj.Document.FontSize = System.Convert.ToInt32(obj.DocumentFontSize);
        }
    }

    private static void MarkDown_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
        MarkDownView? obj = sender as MarkDownView;

        if (obj != null) {
            // The size is applied again on resize as well as when the property changes; a null
            // Document or an empty size string skips this step.
            if (obj!.Document != null && !string.IsNullOrEmpty(obj.DocumentFontSize)) {
                obj.Document.FontSize = System.Convert.ToInt32(obj.DocumentFontSize);
            }

            double moveHeight = e.NewSize.Height - e.PreviousSize.Height;
            // Tag changes only when the height grows; a shrink leaves the last larger height in
            // place.
            if (moveHeight > 0) {
                obj.Tag = e.NewSize.Height;
            }
        }
    }
}
