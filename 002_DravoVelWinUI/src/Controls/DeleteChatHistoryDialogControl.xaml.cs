/*
 * Code-behind for a dialog user control; construction only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{
    public partial class DeleteChatHistoryDialogControl : UserControl
    {
        public DeleteChatHistoryDialogControl()
        {
            InitializeComponent();
        }
    }
}
