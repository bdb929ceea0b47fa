/*
 * Defines a lookless templated control for a chat answer card. It exposes an arbitrary Content
 * object and four boolean flags for a style or template to bind to, and it stops wheel input from
 * reaching anything inside the card.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{
    public class ChatAnswerCard : Control
    {
        /// <summary>
        /// Content is declared here because Control, unlike ContentControl, has no Content property
        /// of its own.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ChatAnswerCard), new PropertyMetadata(null, OnContentPropertyChanged));
        /// <summary>
        /// The flags default to false and no code in this class reads them, so any effect they have
        /// comes from the style or template that binds them.
        /// </summary>
        public static readonly DependencyProperty HideBottomProperty = DependencyProperty.Register("HideBottom", typeof(bool), typeof(ChatAnswerCard), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowRelevantFileExtendProperty = DependencyProperty.Register("ShowRelevantFileExtend", typeof(bool), typeof(ChatAnswerCard), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowPPTPageExtendProperty = DependencyProperty.Register("ShowPPTPageExtend", typeof(bool), typeof(ChatAnswerCard), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowMultipleAnswerProperty = DependencyProperty.Register("ShowMultipleAnswer", typeof(bool), typeof(ChatAnswerCard), new PropertyMetadata(false));

        static ChatAnswerCard()
        {
            // Without this override the control would keep Control's default style key, so no
            // theme style, and therefore no template, would be found for it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChatAnswerCard), new FrameworkPropertyMetadata(typeof(ChatAnswerCard)));
        }
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        private static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            // Marking the tunnelling event handled before calling base stops elements inside the
            // card from handling it. WPF raises the paired bubbling MouseWheel with the same
            // arguments, so that event also arrives already handled.
            e.Handled = true;
            base.OnPreviewMouseWheel(e);
        }

        public bool HideBottom
        {
            get { return (bool)GetValue(HideBottomProperty); }
            set { SetValue(HideBottomProperty, value); }
        }
        
        public bool ShowRelevantFileExtend
        {
            get { return (bool)GetValue(ShowRelevantFileExtendProperty); }
            set { SetValue(ShowRelevantFileExtendProperty, value); }
        }
        
        public bool ShowPPTPageExtend
        {
            get { return (bool)GetValue(ShowPPTPageExtendProperty); }
            set { SetValue(ShowPPTPageExtendProperty, value); }
        }
        
        public bool ShowMultipleAnswer
        {
            get { return (bool)GetValue(ShowMultipleAnswerProperty); }
            set { SetValue(ShowMultipleAnswerProperty, value); }
        }
    }
}
