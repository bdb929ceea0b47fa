/*
 * Lists the splash screen modes, with None first so it is the default value 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DravoVel.WinUI.View
{
    public enum SplashScreenMode
    {
        None,
        Standard,
        Tray
    }
}
