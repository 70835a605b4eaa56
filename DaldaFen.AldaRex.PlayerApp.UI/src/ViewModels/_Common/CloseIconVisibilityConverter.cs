/*
 * Turns a value's text into a WPF Visibility: null stays null, one fixed notice text collapses the
 * close icon, and any other text shows it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common
{
    public class CloseIconVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value == null) { return null; }
            // The match is exact and case-sensitive, so any change to that wording makes the icon
            // show again.
            if (value.ToString() == "Here you can add one of the PokerStars reservations for European countries. Please add hand history folders and tournament summaries folders to the list below and set rakeback in percents.") { return Visibility.Collapsed; }

            return Visibility.Visible;

        }

        /// <summary>
        /// Throws, so bindings through this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
