/*
 * A collapsible group header with an icon, a name, file-count values and a list of string items,
 * all exposed as dependency properties for the XAML to bind. When one of the item radio buttons is
 * clicked, the button's Tag is forwarded through GroupItemClick. A Tag that is missing, empty or
 * not a string is ignored.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DravoVel.Framework;
using System;
using static DravoVel.Framework.Logs;

namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// GroupExpanderControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupExpanderControl : UserControl
    {
        /// <summary>
        /// Receives the clicked item's Tag string, which is never empty.
        /// </summary>
        public event Action<string> GroupItemClick;

        /// <summary>
        /// Defaults to true, so the group starts expanded.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(GroupExpanderControl), new PropertyMetadata(true));

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(string), typeof(GroupExpanderControl), new PropertyMetadata(null));
        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Registered under the name "HeaderName" even though the field is named
        /// HeaderSourceProperty. Bindings and styles must use HeaderName.
        /// </summary>
        public static readonly DependencyProperty HeaderSourceProperty = DependencyProperty.Register(nameof(HeaderName), typeof(string), typeof(GroupExpanderControl), new PropertyMetadata(null));
        public string HeaderName
        {
            get => (string)GetValue(HeaderSourceProperty);
            set => SetValue(HeaderSourceProperty, value);
        }

        /// <summary>
        /// Default 0. FileCount and FileCountStr are separate values, and nothing here derives one
        /// from the other.
        /// </summary>
        public static readonly DependencyProperty FileCountProperty = DependencyProperty.Register(nameof(FileCount), typeof(int), typeof(GroupExpanderControl), new PropertyMetadata(0));
        public int FileCount
        {
            get => (int)GetValue(FileCountProperty);
            set => SetValue(FileCountProperty, value);
        }

        public static readonly DependencyProperty FileCountStrProperty = DependencyProperty.Register(nameof(FileCountStr), typeof(string), typeof(GroupExpanderControl), new PropertyMetadata(null));
        public string FileCountStr
        {
            get => (string)GetValue(FileCountStrProperty);
            set => SetValue(FileCountStrProperty, value);
        }

        /// <summary>
        /// Holds the item strings. Its change callback does no work.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty
            = DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<string>), typeof(GroupExpanderControl), new PropertyMetadata(null, OnItemsSourceChanged));
        public ObservableCollection<string> ItemsSource
        {
            get => (ObservableCollection<string>)base.GetValue(ItemsSourceProperty);
            set => base.SetValue(ItemsSourceProperty, value);
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public GroupExpanderControl()
        {
            InitializeComponent();
        }

        private void GroupItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is RadioButton btn))
            {
                return;
            }
            // Tag is read "as string", so a Tag of any other type counts as empty here.
            if (string.IsNullOrEmpty(btn.Tag as string))
            {
                return;
            }
            GroupItemClick?.Invoke(btn.Tag?.ToString());
        }
    }
}
