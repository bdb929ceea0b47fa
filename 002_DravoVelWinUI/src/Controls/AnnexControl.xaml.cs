/*
 * Code-behind for a user control that exposes a bindable collection of file models. When a close
 * button in its markup is clicked, it raises CloseFileEvent with that button's CommandParameter as
 * the sender and true as the argument.
 */
using DravoVel.Model.Entity;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{
    public partial class AnnexControl : UserControl
    {
        public event EventHandler<bool> CloseFileEvent;

        public static readonly DependencyProperty SelectedAnnexDataProperty =
        DependencyProperty.Register("SelectedAnnexData", typeof(ObservableCollection<FileModel>), typeof(AnnexControl));

        public ObservableCollection<FileModel> SelectedAnnexData
        {
            get => (ObservableCollection<FileModel>)GetValue(SelectedAnnexDataProperty);
            set => SetValue(SelectedAnnexDataProperty, value);
        }

        public AnnexControl()
        {
            InitializeComponent();
        }
        
        private void btn_CloseFile_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null)
                return;

            // The event sender is the CommandParameter, not the button, so handlers cast it to
            // learn which file to close.
            CloseFileEvent?.Invoke(btn.CommandParameter, true);
        }
    }
}
