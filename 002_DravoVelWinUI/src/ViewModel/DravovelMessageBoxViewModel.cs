/*
 * Declares a view model that derives from VMBase and adds no members of its own.
 */
using DravoVel.Localization;
using DravoVel.ViewModel;
using System.Windows;
using System.Windows.Controls;
using DravoVel.WinUI.View.Windows;


namespace DravoVel.WinUI.ViewModel
{

    public class DravovelMessageBoxViewModel : VMBase
    {
    }
}
