using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using DravoVel.Core.Interface;
using DravoVel.Core;

namespace DravoVel.WinUI.Controls
{
}
