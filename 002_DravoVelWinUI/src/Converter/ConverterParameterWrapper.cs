/*
 * Holds one object in a dependency property, so the value can be set or bound in XAML and read
 * from code through Value.
 */
using System;
using System.Windows;

namespace DravoVel.WinUI.Converter
{
    public class ConverterParameterWrapper : DependencyObject
    {
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(ConverterParameterWrapper));
    }
}
