/*
 * Extends ToggleButton with a bindable ImageSource string, so a style or template can read the
 * image path from the button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DaldaFen.AldaRex.PlayerApp.UI.Controls
{
    public class ImageToggleButton : ToggleButton
    {
        /// <summary>
        /// Defaults to an empty string, not null, when no source is set.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(string), typeof(ImageToggleButton),
                new PropertyMetadata(string.Empty));

        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
    }
}
