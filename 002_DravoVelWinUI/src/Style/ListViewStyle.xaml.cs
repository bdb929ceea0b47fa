/*
 * Clicking an image in a list item opens the Popup kept as the second child of the image's parent
 * StackPanel. It then walks up from the popup's content to the popup's root and sizes that root to
 * the primary screen, so the content can cover the whole screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using static DravoVel.Framework.Logs;

namespace DravoVel.WinUI.Style
{
    public partial class ListViewStyle : ResourceDictionary
    {
        private void Img_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Log("ListViewStyle Img_MouseLeftButtonUp");

            if (sender is not Image img) { return; }

            if (VisualTreeHelper.GetParent(img) is not StackPanel sp) { return; }
            if (sp.Children == null || sp.Children.Count < 2) { return; }
            Popup popup = sp.Children[1] as Popup;

            popup.IsOpen = true;
            DependencyObject? dependencyObject = popup.Child;
            do
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
                // PopupRoot is not a public type, so it is recognized by its ToString, which gives
                // the full type name. The walk stops at the first match or at the top of the tree.
                if (dependencyObject != null && $"{dependencyObject}" == "System.Windows.Controls.Primitives.PopupRoot")
                {
                    (dependencyObject as FrameworkElement).Height = SystemParameters.PrimaryScreenHeight;
                    (dependencyObject as FrameworkElement).Width = SystemParameters.PrimaryScreenWidth;
                    break;
                }
            } while (dependencyObject != null);
        }
    }
}
