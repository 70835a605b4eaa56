/*
 * Converts a nullable date for a date picker. Going forward it drops the time part. Going back it
 * snaps the picked day to its first moment or its last millisecond, depending on whether this
 * instance serves the start or the end of a period.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class PeriodDatesConverter : DependencyObject, IValueConverter
    {


        /// <summary>
        /// Chooses which end of the period ConvertBack produces; the registered default is
        /// BeginDate.
        /// </summary>
        public PeriodDate PeriodDate
        {
            get { return (PeriodDate)GetValue(PeriodDateProperty); }
            set { SetValue(PeriodDateProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PeriodDate.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PeriodDateProperty =
            DependencyProperty.Register("PeriodDate", typeof(PeriodDate), typeof(PeriodDatesConverter), new PropertyMetadata(PeriodDate.BeginDate));

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed DateTime passes the `DateTime?` test; null or any other type gives null.
            if (value == null || !(value is DateTime?)) return null;
            // Drops the time of day, so the picker shows only the calendar day.
            return (value as DateTime?).Value.Date;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;
            // A non-null value that is not a DateTime makes the `as` result null, and `.Value`
            // then throws.
            var selectDate = (value as DateTime?).Value.Date;
            // A begin date keeps midnight. An end date becomes 23:59:59.999 of the same day, so a
            // pick at 14:30 covers the whole chosen day.
            if (PeriodDate == PeriodDate.BeginDate)
                return selectDate;
            else
                return new DateTime(selectDate.Year, selectDate.Month, selectDate.Day, 23, 59, 59, 999);
        }
    }
}
