/*
 * Combines several boolean bindings into one Visibility. The values are first reduced with OR, or
 * with AND when ANDMode is set, then optionally negated. Deriving from DependencyObject lets both
 * switches be set or bound in XAML.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class MultiBooleanToVisibilityConverter : DependencyObject, IMultiValueConverter
    {
        /// <summary>
        /// Defaults to false, so the combined result is used as is.
        /// </summary>
        public static readonly DependencyProperty InverseProperty = DependencyProperty.Register("Inverse", typeof(bool), typeof(MultiBooleanToVisibilityConverter), new PropertyMetadata(false));

        public bool Inverse { get => (bool)this.GetValue(InverseProperty); set => this.SetValue(InverseProperty, value); }


        /// <summary>
        /// Defaults to false, which means OR: one true input is enough.
        /// </summary>
        public static readonly DependencyProperty ANDModeProperty = DependencyProperty.Register("ANDMode", typeof(bool), typeof(MultiBooleanToVisibilityConverter), new PropertyMetadata(false));

        public bool ANDMode { get => (bool)this.GetValue(ANDModeProperty); set => this.SetValue(ANDModeProperty, value); }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Every value is cast to bool, so an unset or non-bool binding value throws. With no
            // values, All gives true and Any gives false.
            var result = ANDMode ? values.All((object x) => (bool)x) : values.Any((object x) => (bool)x);

            // Example: inputs true and false in OR mode give true, which is Visible; with Inverse
            // set, the result is Collapsed.
            result = Inverse ? !result : result;

            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
