/*
 * Formats a DateTime passed through String.Format as its day with an English ordinal suffix
 * followed by the abbreviated month; any other argument type throws NotSupportedException.
 */
using System;
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public class DateFormatProvider : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
                return this;
            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is DateTime))
                throw new NotSupportedException();

            var theDate = (DateTime)arg;

            string suffix;
            // 11, 12 and 13 take th despite their last digit; e.g. day 12 gives th while day 22
            // gives nd.
            if (new[] {11,12,13}.Contains(theDate.Day))
                suffix = "th";
            else if (theDate.Day % 10 == 1)
                suffix = "st";
            else if (theDate.Day % 10 == 2)
                suffix = "nd";
            else if (theDate.Day % 10 == 3)
                suffix = "rd";
            else
                suffix = "th";

            // The format string is ignored and the month name follows the current culture; e.g. 22
            // March gives 22nd Mar in English.
            return String.Format("{1}{2} {0:MMM}", arg, theDate.Day, suffix);
        }
    }

}
