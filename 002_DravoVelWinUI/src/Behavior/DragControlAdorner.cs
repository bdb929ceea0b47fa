/*
 * Draws a dragged item's text on an adorner layer over the element. The drag code creates it at a
 * point, then moves it with SetControlLocation, which redraws the text at the new point.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DravoVel.WinUI.Behavior
{
    /// <summary>
    /// 拖拽时跟随鼠标显示文件名的装饰层
    /// </summary>
    internal class DragControlAdorner : Adorner
    {
        private readonly string _text;
        private Point _location;

        public DragControlAdorner(UIElement adornedElement, Point location, string text) : base(adornedElement)
        {
            _text = text;
            _location = location;
            // Without hit testing, the label cannot take mouse or drop input away from the
            // elements beneath it.
            IsHitTestVisible = false;
        }

        public void SetControlLocation(Point location)
        {
            _location = location;
            // Invalidating makes OnRender run again with the new location; without it the text
            // would stay where it was.
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Null text draws as empty. The DPI scale keeps the size-12 text sharp on high-DPI
            // screens.
            var formattedText = new FormattedText(_text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Microsoft YaHei"), 12, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(formattedText, _location);
        }
    }
}
