using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace DravoVel.WinUI.Controls
{
}
