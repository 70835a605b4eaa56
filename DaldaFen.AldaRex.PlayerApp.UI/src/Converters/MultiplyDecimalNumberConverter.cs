/*
 * Scales a bound number by the converter parameter, and divides by the same parameter on the way
 * back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class MultiplyDecimalNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                   System.Globalization.CultureInfo culture)
        {
            // Convert.ToDecimal turns null into 0, and parses a string parameter such as "4" with
            // the current culture.
            decimal valueLocal = System.Convert.ToDecimal(value);
            decimal p = System.Convert.ToDecimal(parameter);
            // Example: value 2.5 with parameter "4" gives 10.
            return valueLocal * p;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            decimal valueLocal = System.Convert.ToDecimal(value);
            decimal p = System.Convert.ToDecimal(parameter);
            // Reverses the scaling, so 10 with parameter "4" gives 2.5. A parameter of zero, or a
            // null parameter (which becomes 0), throws DivideByZeroException.
            return valueLocal / p;
        }
    }
}
