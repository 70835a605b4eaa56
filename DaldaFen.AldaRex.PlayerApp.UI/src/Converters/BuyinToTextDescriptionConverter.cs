/*
 * Renders a Buyin as a currency symbol followed by its total buy-in. USD, EURO and GBP each get
 * their own symbol, and any other currency gets a question mark.
 */
using HandHistories.Objects.GameDescription;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class BuyinToTextDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Buyin objBuyIn = value as Buyin;
            // Anything that is not a Buyin, null included, shows the placeholder "??".
            if (objBuyIn == null) return "??";
            

            switch (objBuyIn.Currency)
            {
                case Currency.USD:
                    // The "0.##" format drops trailing zeros and rounds to two places: 10 becomes
                    // "$ 10", 10.5 becomes "$ 10.5" and 3.456 becomes "$ 3.46". The decimal
                    // separator follows the thread's current culture.
                    return string.Format("$ {0}", objBuyIn.TotalBuyin().ToString("0.##"));
                case Currency.EURO:
                    return string.Format("€ {0}", objBuyIn.TotalBuyin().ToString("0.##"));
                case Currency.GBP:
                    return string.Format("£ {0}", objBuyIn.TotalBuyin().ToString("0.##"));
                default:
                    return string.Format("? {0}", objBuyIn.TotalBuyin().ToString("0.##"));
            }            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
