/*
 * Turns a List of Buyin into a List of object and back, copying elements one by one so the binding
 * target and source each get their own list type.
 */
using HandHistories.Objects.GameDescription;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class BuyinListToObjectListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<object> newList = new List<object>();

            List<Buyin> list = value as List<Buyin>;
            // Any value that is not a List of Buyin, including null, yields null rather than an
            // empty list.
            if (list == null) return null;

            foreach (object obj in list)
                newList.Add(obj);

            return newList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<Buyin> newList = new List<Buyin>();

            // Non-list input returns null. Each element is hard-cast, so an element that is not a
            // Buyin throws InvalidCastException.
            if ((value as List<object>) == null) return null;

            foreach (object obj in (List<object>)value)
                newList.Add((Buyin)obj);

            return newList;
        }
    }
}
