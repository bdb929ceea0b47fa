using DravoVel.Localization;
using DravoVel.WinUI.Common;
using System.Windows;
using DravoVel.WinUI.Extensions;
using System.Windows.Controls;
using DravoVel.WinUI.View.Windows;


namespace DravoVel.WinUI.ViewModel
{

    /// <summary>
    /// Backs the app's message box window.
    /// </summary>
    public class DravovelMessageBoxViewModel : IViewModelBase
    {
    }
}
