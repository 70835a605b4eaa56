/*
 * Turns a List of string into a List of object and back, copying element by element so each side
 * of the binding gets the list type it expects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class ScreenNameListToObjectListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<object> newList = new List<object>();

            List<string> list = value as List<string>;
            // Input that is not a List of string, null included, yields null.
            if (list == null) return null;

            foreach (object obj in list)
                    newList.Add(obj);

            return newList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<string> newList = new List<string>();

            // Non-list input returns null. The cast to string throws InvalidCastException for a
            // non-string element, while null elements pass through as null.
            if ((value as List<object>) == null) return null;

            foreach (object obj in (List<object>)value)
                newList.Add((string)obj);

            return newList;
        }
    }

}
