/*
 * Turns a FileModel and the List<FileModel> that holds it into a one-based label such as "3.". An
 * entry named "..." gets an empty label. A missing or null input, or a second value that is not a
 * List<FileModel>, yields "1.".
 */
using DravoVel.Model.Entity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace DravoVel.WinUI.Converter
{
    public class FileIndexShowConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var defaultValue = 1;
            if (values == null || values.Length != 2)
            {
                return defaultValue.ToString() + ".";
            }
            if(values[0] == null || values[1] == null)
            {
                return defaultValue.ToString() + ".";
            }

            var fileModel = values[0] as FileModel;

            if (fileModel?.FileName == "...")
            {
                return "";
            }

            var collectionModel = values[1] as List<FileModel>;

            if(collectionModel == null)
            {
                return defaultValue.ToString() + ".";
            }

            // IndexOf finds the first equal entry, so the third item, at index 2, becomes "3.". An
            // item that is absent from the list gives -1 + 1, which is "0.".
            var currIndex = collectionModel.IndexOf(fileModel);
            currIndex += 1;

            return currIndex.ToString() + ".";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
