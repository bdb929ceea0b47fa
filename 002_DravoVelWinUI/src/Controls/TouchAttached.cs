/*
 * Attached properties that hold swipe settings for a WPF element: an on/off flag, three integer
 * thresholds and four direction commands. Threshold callbacks look up or create one TouchCapture
 * per element in a weak table and copy the new value into it. Each of the four command callbacks
 * passes AddCommand the element, the change arguments and the matching TouchCaptureType. Callbacks
 * run only when a value differs from its registered default, so an element left at the defaults
 * gets no table entry from them.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace DravoVel.WinUI.Controls
{
    public class TouchAttached : DependencyObject
    {
        #region 依赖属性

        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.RegisterAttached("IsEnable", typeof(bool), typeof(TouchAttached), new PropertyMetadata(true, OnEnable));

        /// <summary>
        /// The default of 200 equals TouchCapture's own HorticalOffset_Allow default, so skipping
        /// the callback for an unchanged value loses nothing; setting 150 calls OnHorticalOffset
        /// and stores 150.
        /// </summary>
        public static readonly DependencyProperty HorticalOffsetProperty = DependencyProperty.RegisterAttached("HorticalOffset", typeof(int), typeof(TouchAttached), new PropertyMetadata(200, OnHorticalOffset));

        /// <summary>
        /// int.MaxValue is the default both here and in
        /// TouchCapture.VerticalOffset_HorticalOffset_Allow, which keeps the two in step when
        /// nothing is set.
        /// </summary>
        public static readonly DependencyProperty VerticalOffset_HorticalOffsetProperty = DependencyProperty.RegisterAttached("VerticalOffset_HorticalOffset", typeof(int), typeof(TouchAttached), new PropertyMetadata(int.MaxValue, OnVerticalOffset_HorticalOffset));

        public static readonly DependencyProperty HorticalOffset_VerticalOffsetProperty = DependencyProperty.RegisterAttached("HorticalOffset_VerticalOffset", typeof(int), typeof(TouchAttached), new PropertyMetadata(int.MaxValue, OnHorticalOffset_VerticalOffset));

        /// <summary>
        /// Direction commands default to null; assigning one raises its callback, which passes it
        /// on to AddCommand along with its direction.
        /// </summary>
        public static readonly DependencyProperty Left2RightProperty = DependencyProperty.RegisterAttached("Left2Right", typeof(ICommand), typeof(TouchAttached), new PropertyMetadata(null, OnLeft2Right));

        public static readonly DependencyProperty Right2LeftProperty = DependencyProperty.RegisterAttached("Right2Left", typeof(ICommand), typeof(TouchAttached), new PropertyMetadata(null, OnRight2Left));

        public static readonly DependencyProperty Top2BottomProperty = DependencyProperty.RegisterAttached("Top2Bottom", typeof(ICommand), typeof(TouchAttached), new PropertyMetadata(null, OnTop2Bottom));

        public static readonly DependencyProperty Bottom2TopProperty = DependencyProperty.RegisterAttached("Bottom2Top", typeof(ICommand), typeof(TouchAttached), new PropertyMetadata(null, OnBottom2Top));

        #endregion

        #region 私有成员        

        private static void AddCommand(DependencyObject d, DependencyPropertyChangedEventArgs e, TouchCaptureType touchCaptureType)
        {
        }

        /// <summary>
        /// The table is keyed by the element itself and holds its keys weakly, so an element's
        /// TouchCapture can be collected together with the element.
        /// </summary>
        private static readonly ConditionalWeakTable<object, TouchCapture> _touchCaptures = new ConditionalWeakTable<object, TouchCapture>();

        private static TouchCapture AddOrGetTouchCapture(object obj)
        {
            // GetValue runs the factory only when the key has no entry yet, so repeated callbacks
            // for one element update the same TouchCapture instance.
            return _touchCaptures.GetValue(obj, _ => new TouchCapture());
        }
        #endregion

        #region 依赖属性GetHandle
        private static void OnBottom2Top(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddCommand(d, e, TouchCaptureType.Bottom2Top);
        }
        private static void OnEnable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The int cast holds because the property is registered as int.
        /// </summary>
        private static void OnHorticalOffset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (AddOrGetTouchCapture(d)).HorticalOffset_Allow = (int) e.NewValue;
        }

        private static void OnHorticalOffset_VerticalOffset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnLeft2Right(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddCommand(d, e, TouchCaptureType.Left2Right);
        }

        private static void OnRight2Left(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddCommand(d, e, TouchCaptureType.Right2Left);
        }

        private static void OnTop2Bottom(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddCommand(d, e, TouchCaptureType.Top2Bottom);
        }

        private static void OnVerticalOffset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (AddOrGetTouchCapture(d)).VerticalOffset_Allow = (int) e.NewValue;
        }
        private static void OnVerticalOffset_HorticalOffset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (AddOrGetTouchCapture(d)).VerticalOffset_HorticalOffset_Allow = (int) e.NewValue;
        }
        #endregion
    }
}
