/*
 * Shows or hides an element depending on whether the player has an active screen name for a given
 * room key. Both the key parsing and the matching rules are the same as in NameToScrNameConverter.
 * The Inverse flag flips the result. The class derives from DependencyObject, but Inverse is a
 * plain CLR property.
 */
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;


namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class ScrNamesToVisibilityConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// When true, the result is reversed: a match collapses the element and no match shows it.
        /// </summary>
        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Missing input counts as "not found": the element collapses normally and is visible
            // when inverted.
            if (value == null || (PlayerProfile.Instance.ScreenNames == null)) return Inverse ? Visibility.Visible : Visibility.Collapsed; 

            var room = value.ToString();

            string reservation = "COM";
            if (room.IndexOf(".") == -1)
            {
                room = value.ToString();
            }
            else
            {
                room = value.ToString().Substring(0, value.ToString().IndexOf("."));
                reservation = value.ToString().Substring(value.ToString().IndexOf(".") + 1);
            }

            // Any stops at the first active screen name whose room matches case-insensitively and
            // whose reservation matches too; IPoker skips the reservation check.
            var found = PlayerProfile.Instance.ScreenNames.Any(x => x.IsActive
                                                                    && x.PokerRoom.ToString().ToLower() == room.ToLower()
                                                                    && (x.PokerRoom == PokerRoomEnum.IPoker || x.PokerRoomReservation.ToString().ToLower() == reservation.ToLower())
                                                                    );

            // Truth table: found and not inverted gives Visible; not found and not inverted gives
            // Collapsed; found and inverted gives Collapsed; not found and inverted gives Visible.
            if ((!Inverse && !found) || (Inverse && found))
                return Visibility.Collapsed;
            else
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
