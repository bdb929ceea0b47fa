/*
 * Hooks PreviewKeyDown on the attached RichTextBox and unhooks it when the behavior detaches.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVel.WinUI.Behavior
{
    /// <summary>
    /// 向富文本框粘贴时，若剪贴板中没有文本，则阻止粘贴
    /// </summary>
    public class PasteTextBehavior : Behavior<RichTextBox>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewKeyDown += RichTextBox_PreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= RichTextBox_PreviewKeyDown;
        }

        private void RichTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // ctrl v
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V &&
                !Clipboard.ContainsText())
            {
                e.Handled = true;
            }
        }
    }
}
