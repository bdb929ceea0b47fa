using System;
using System.Globalization;
using System.Windows.Data;

namespace DravoVel.WinUI.Converter
{
    /// <summary>
    /// Hands the bound values on as one object[]: the clicked file and its whole list, the
    /// parameter ChatPanelVM.ViewDocumentsCommand expects.
    /// </summary>
    public class MultiParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values.Clone();

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
