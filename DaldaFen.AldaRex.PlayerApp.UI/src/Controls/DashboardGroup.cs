/*
 * Defines a headered content control whose only addition is a HeaderMargin dependency property.
 * The constructor points the control at its own default style.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaldaFen.AldaRex.PlayerApp.UI.Controls
{
    public class DashboardGroup : HeaderedContentControl
    {
        /// <summary>
        /// Defaults to a zero Thickness when neither the style nor the caller sets a value.
        /// </summary>
        public static readonly DependencyProperty HeaderMarginProperty =
            DependencyProperty.Register("HeaderMargin", typeof (Thickness), typeof (DashboardGroup),
                new PropertyMetadata(new Thickness(0)));

        public DashboardGroup()
        {
            // Makes WPF look up the default style keyed on DashboardGroup rather than on
            // HeaderedContentControl.
            this.DefaultStyleKey = typeof (DashboardGroup);
        }

        public Thickness HeaderMargin
        {
            get { return (Thickness) GetValue(HeaderMarginProperty); }
            set { SetValue(HeaderMarginProperty, value); }
        }
    }
}
