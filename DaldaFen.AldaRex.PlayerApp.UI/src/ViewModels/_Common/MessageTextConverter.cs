using System;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common
{
    /// <summary>
    /// Shows a missing-data marker with its two dates, such as "OnlyHH*08 Mar 2020*12 Mar 2020*",
    /// as a sentence; any other text is shown as it is.
    /// </summary>
    public class MessageTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string[] parts = value?.ToString().Split('*');
            if (parts == null || parts.Length != 4) { return value; }

            if (parts[0] == "AuditAndHH") { return $"The audit and the hand history from {parts[1]} to {parts[2]} are missing."; }
            if (parts[0] == "OnlyHH") { return $"The hand history from {parts[1]} to {parts[2]} is missing."; }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
