using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{
}
