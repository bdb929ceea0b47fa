/*
 * Code-behind for a logo user control; the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// LogoControl.xaml 的交互逻辑
    /// </summary>
    public partial class LogoControl : UserControl
    {
        public LogoControl()
        {
            this.InitializeComponent();
        }
    }
}
