/*
 * Searches a WPF visual tree depth-first for the first descendant of a given type.
 */
using System.Windows;
using System.Windows.Media;

namespace DravoVel.Assist.Helper
{
    public static class FindVisualChildHelper
    {
        public static  T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                // Each child is tested before its own subtree, so a matching child ends the
                // search; null comes back when no descendant matches.
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childItem = FindVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }
    }
}
