/*
 * One-way WPF converter that gives true when the bound value equals ConverterParameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// True when the bound enum value equals ConverterParameter.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Equals on a boxed enum needs a parameter of the same enum type; a string parameter
            // always gives false.
            return value != null && value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Nothing is written back, so checking a bound control never changes the source
            // through this converter.
            return Binding.DoNothing;
        }
    }
}
