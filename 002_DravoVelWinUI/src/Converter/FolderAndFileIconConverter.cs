/*
 * Picks an icon pack URI by checking the bound value's text for substrings in a fixed order. The
 * first match wins, and any non-empty text that matches nothing gets the DOC icon.
 */
using DravoVel.Model.Entity;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DravoVel.WinUI.Converter
{
    public class FolderAndFileIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var size = value?.ToString();

            // A null value or empty text gives null, so no image source is produced.
            if (string.IsNullOrEmpty(size))
            {
                return null;
            }

            // Contains is ordinal and case-sensitive, so lowercase "pdf" does not match here and
            // falls through to the DOC default.
            if (size.Contains("PDF")) return "pack://application:,,,/Theme/Images/PDF.png";

            if (size.Contains("DOC") || size.Contains("DOCX")) return "pack://application:,,,/Theme/Images/DOC.png";

            if (size.Contains("XLS") || size.Contains("XLSX")) return "pack://application:,,,/Theme/Images/XSL.png";

            if (size.Contains("PPT") || size.Contains("PPTX")) return "pack://application:,,,/Theme/Images/PDF.png";

            return "pack://application:,,,/Theme/Images/DOC.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
