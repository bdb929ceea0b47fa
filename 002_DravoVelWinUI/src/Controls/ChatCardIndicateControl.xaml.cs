/*
 * Code-behind for a user control whose constructor only loads its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{
    public partial class ChatCardIndicateControl : UserControl
    {
        public ChatCardIndicateControl()
        {
            InitializeComponent();
        }
    }
}
