/*
 * A WPF user control that adds one command-typed dependency property, LoginCommand, so a hosting
 * view can bind the command this entry runs for login.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace DravoVel.WinUI.View
{
    public partial class EvritraIdLoginEntry : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default value is null until a binding or setter
        /// supplies a command.
        /// </summary>
        public static readonly DependencyProperty LoginCommandProperty =
            DependencyProperty.Register(nameof(LoginCommand),
                                            typeof(ICommand),
                                            typeof(EvritraIdLoginEntry));

        public ICommand LoginCommand
        {
            get { return (ICommand)GetValue(LoginCommandProperty); }
            set { SetValue(LoginCommandProperty, value); }
        }

        public EvritraIdLoginEntry()
        {
            InitializeComponent();
        }
    }
}
