/*
 * Code-behind for a file-selection tip panel. A checkbox click reports a choice to the shared
 * view-model locator and then hides the tip.
 */
namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// SelectFileDialodInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class SelectFileDialodInfoControl : System.Windows.Controls.UserControl
    {
        public SelectFileDialodInfoControl()
        {
            this.InitializeComponent();
        }

        private void CheckBox_Click(
            object sender,
            System.Windows.RoutedEventArgs e)
        {
            // Clicks from anything other than a CheckBox are ignored.
            if (sender is not System.Windows.Controls.CheckBox checkBox) {
                return;
            }

            // The cast to object makes this a reference comparison, so it is true only when
            // Content is the very string instance the resource property returned.
            if (checkBox.Content == (object)DravoVel.Localization.StringResources.NonKnowledge_Document_Next_Reminder) {
                DravoVel.ViewModel.VMLocator.Instance.OnSelectFileTipFunction(true);
                // The box state is set opposite to the flag passed just above.
                checkBox.IsChecked = false;
            }
            else {
                DravoVel.ViewModel.VMLocator.Instance.OnSelectFileTipFunction(false);
                checkBox.IsChecked = true;
            }

            DravoVel.ViewModel.VMLocator.Instance.OnShowTipFunction(false);
        }
    }
}
