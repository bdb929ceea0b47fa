/*
 * Attaches a command to a TextBlock through the attached Command property. The handler is hooked
 * to PreviewMouseLeftButtonDown, so it runs on every left press with no click-count check. It
 * executes the command with the TextBlock's DataContext when CanExecute allows it. Elements that
 * are not TextBlocks are ignored, and a non-ICommand value unhooks the handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVel.WinUI.Behavior
{
    public static class ListViewItemDoubleClickBehavior
    {
        public static readonly DependencyProperty CommandProperty
        = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ListViewItemDoubleClickBehavior),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnCommandPropertyChanged));


        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void OnCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = d as TextBlock;
            if (uiElement != null)
            {
                //消息
                if (e.NewValue is ICommand)
                {
                    // Removing before adding keeps a single subscription when the command is
                    // replaced.
                    uiElement.PreviewMouseLeftButtonDown -= ListViewItem_MouseDoubleClick;
                    uiElement.PreviewMouseLeftButtonDown += ListViewItem_MouseDoubleClick;
                    return;
                }
                uiElement.PreviewMouseLeftButtonDown -= ListViewItem_MouseDoubleClick;
            }
        }

        private static void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listViewItem = sender as TextBlock;
            if (listViewItem == null)
            {
                return;
            }
            var command = GetCommand(listViewItem);
            if (command != null && command.CanExecute(listViewItem.DataContext))
            {
                command.Execute(listViewItem.DataContext);
            }
        }
    }
}
