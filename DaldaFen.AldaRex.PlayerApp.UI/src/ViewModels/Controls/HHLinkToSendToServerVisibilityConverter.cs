/*
 * Hides the bound element when the hand-history link holds the local-files marker text, and shows
 * it for any other value, including null or non-string input; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public class HHLinkToSendToServerVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The comparison is by string value, so a link the user typed as exactly the marker
            // text also hides the element.
            return value is string path && path == PokerStarsVerificationControlViewModel.LocalPathTitle
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
