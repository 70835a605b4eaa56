/*
 * Acts as a multi-value converter that ignores all of its inputs and always yields Collapsed, so
 * any element bound through it stays hidden; converting back throws.
 */
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.PokerRoomSettings;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class ConnectToRusoVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
