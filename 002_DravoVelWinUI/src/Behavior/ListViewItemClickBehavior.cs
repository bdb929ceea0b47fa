/*
 * Runs an ICommand when the left mouse button is released over a ListViewItem. Setting the
 * attached Command property hooks or unhooks PreviewMouseLeftButtonUp on the item. On release the
 * handler passes CommandParamter if it is set, otherwise the item's DataContext, and executes only
 * when CanExecute allows it. Elements that are not ListViewItems are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVel.WinUI.Behavior
{
    public static class ListViewItemClickBehavior
    {
        public static readonly DependencyProperty CommandProperty
        = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ListViewItemClickBehavior),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnCommandPropertyChanged));
        /// <summary>
        /// This property has no change callback, so setting it alone never hooks the mouse event.
        /// Command must also be set.
        /// </summary>
        public static readonly DependencyProperty CommandParamterProperty =
            DependencyProperty.RegisterAttached("CommandParamter", typeof(object), typeof(ListViewItemClickBehavior), new PropertyMetadata());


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
            var uiElement = d as ListViewItem;
            if (uiElement != null)
            {
                //消息
                if (e.NewValue is ICommand)
                {
                    // The handler is removed before it is added, so replacing the command keeps
                    // a single handler and it runs once per click.
                    uiElement.PreviewMouseLeftButtonUp -= ListViewItem_PreviewMouseLeftButtonUp;
                    uiElement.PreviewMouseLeftButtonUp += ListViewItem_PreviewMouseLeftButtonUp;
                    return;
                }
                // Any value that is not an ICommand, such as null, unhooks the handler.
                uiElement.PreviewMouseLeftButtonUp -= ListViewItem_PreviewMouseLeftButtonUp;
            }
        }

        private static void ListViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var listViewItem = sender as ListViewItem;
            if (listViewItem == null)
            {
                return;
            }
            var command = GetCommand(listViewItem);
            var commandParamter = GetCommandParamter(listViewItem);
            // When a parameter is set but CanExecute rejects it, the DataContext is not tried as a
            // fallback and nothing runs.
            if (commandParamter != null)
            {
                if (command != null && command.CanExecute(commandParamter))
                {
                    command.Execute(commandParamter);
                    return;
                }
            }
            else if (command != null && command.CanExecute(listViewItem.DataContext))
            {
                command.Execute(listViewItem.DataContext);
            }
        }

        public static object GetCommandParamter(DependencyObject obj)
        {
            return (object)obj.GetValue(CommandParamterProperty);
        }

        public static void SetCommandParamter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParamterProperty, value);
        }
    }
}
