/*
 * Code-behind for a settings feedback user control; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// SettingFeedbackControl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingFeedbackControl : UserControl
    {
        public SettingFeedbackControl()
        {
            this.InitializeComponent();
        }
    }
}
