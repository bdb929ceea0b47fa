/*
 * A user control whose markup is loaded by the constructor and which exposes one bindable
 * ICommand, ToastFirstCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVel.WinUI.Controls
{
    public partial class ToastControl : UserControl
    {
        public ICommand ToastFirstCommand
        {
            get { return (ICommand)GetValue(ToastFirstCommandProperty); }
            set { SetValue(ToastFirstCommandProperty, value); }
        }

        /// <summary>
        /// The metadata is empty, so the default is null and no callback runs when the command
        /// changes.
        /// </summary>
        public static readonly DependencyProperty ToastFirstCommandProperty =
            DependencyProperty.Register("ToastFirstCommand", typeof(ICommand), typeof(ToastControl), new PropertyMetadata() { });

        public ToastControl()
        {
            InitializeComponent();
        }
    }
}
