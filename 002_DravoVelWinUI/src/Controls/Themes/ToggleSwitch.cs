using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace DravoVel.WinUI.Controls.Themes
{
}
