using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using HandHistories.Objects.GameDescription;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    /// <summary>
    /// Copies a List&lt;SiteName&gt; into a new List&lt;object&gt; for controls that edit untyped
    /// lists. Any other input gives null.
    /// </summary>
    public class PokerRoomListToObjectListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<object> newList = new List<object>();

            List<SiteName> list = value as List<SiteName>;
            if (list == null) return null;

            foreach (SiteName obj in list)
                newList.Add(obj);

            return newList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<SiteName> newList = new List<SiteName>();

            // ConvertBack expects a List<object>. An item that is not a SiteName throws
            // InvalidCastException.
            if ((value as List<object>) == null) return null;

            foreach (object obj in (List<object>)value)
                newList.Add((SiteName)obj);

            return newList;
        }
    }
}
