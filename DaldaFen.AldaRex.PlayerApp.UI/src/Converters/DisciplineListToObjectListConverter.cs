/*
 * Converts between a typed list of tournament flags and a list of boxed objects, for bindings that
 * need untyped items. Each direction builds a new list and copies the elements in order. Input of
 * the wrong list type gives null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Markup;
using DaldaFen.AldaRex.CRM.Domain;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class DisciplineListToObjectListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var convResult = new List<object>();
            var item = value as List<TournamentFlagEnum>;
            // The `as` cast fails for null and for any other collection type, such as an array or
            // a `List<object>`, so those inputs yield null and not an empty list.
            if (item == null) return null;
            foreach (var type in item)
            {
                // Assigning to `object` boxes the enum value, so the result holds boxed flags in
                // the same order.
                object val = type;
                convResult.Add(val);
            }
            return convResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var conResult = new List<TournamentFlagEnum>();
            // Only an actual `List<object>` is accepted; any other value, including null, gives
            // null.
            if (!(value is List<object>)) return null;
            foreach (var type in (List<object>)value)
            {
                // Each element is unboxed, so a null element or one that is not a boxed flag value
                // makes the cast throw.
                conResult.Add((TournamentFlagEnum)type);
            }
            return conResult;
        }
    }
}
