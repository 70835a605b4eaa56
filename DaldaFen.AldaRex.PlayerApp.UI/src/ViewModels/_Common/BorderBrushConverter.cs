/*
 * A WPF value converter whose Convert returns null for every input, leaving the bound brush null,
 * and whose ConvertBack throws, so it fits one-way bindings only.
 */
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;
using System;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common
{
    public class BorderBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
