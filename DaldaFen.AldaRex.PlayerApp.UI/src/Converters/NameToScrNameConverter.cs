/*
 * Builds a newline-separated list of the player's active screen names for one poker room. The room
 * key arrives as "Room" or "Room.Reservation" and is matched against the shared
 * PlayerProfile.Instance screen names. IPoker and GGPoker names get a skin or brand suffix in
 * parentheses. If nothing matches, the converter returns null.
 */
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;


namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public class NameToScrNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null both when no room is given and when the profile has no screen-name
            // collection yet.
            if (value == null || (PlayerProfile.Instance.ScreenNames == null)) return null;

            var room = value.ToString();

            // With no dot in the key, the reservation falls back to "COM".
            string reservation = "COM";
            if (room.IndexOf(".") == -1)
            {
                room = value.ToString();
            }
            else
            {
                // The split is at the first dot, so "A.B.C" yields room "A" and reservation "B.C".
                room = value.ToString().Substring(0, value.ToString().IndexOf("."));
                reservation = value.ToString().Substring(value.ToString().IndexOf(".") + 1);
            }

            // Matching is case-insensitive because both sides are lowercased. The room is compared
            // by its enum name. IPoker names match on room alone and ignore the reservation.
            var lstScreenNames = PlayerProfile.Instance.ScreenNames.Where(x => x.IsActive
                                                                                && x.PokerRoom.ToString().ToLower() == room.ToLower()
                                                                                && (x.PokerRoom == PokerRoomEnum.IPoker || x.PokerRoomReservation.ToString().ToLower() == reservation.ToLower())
                                                                                )
                                                                  .Select(x =>
                                                                  {
                                                                      if (x.PokerRoom == PokerRoomEnum.IPoker)
                                                                      {
                                                                          // The enum value Other means the skin is given
                                                                          // as free text in IPokerSkinOther. Any other value
                                                                          // uses the enum name.
                                                                          string iPokerSkin = (x.IPokerSkin != IPokerSkinEnum.Other ? x.IPokerSkin.ToString() : x.IPokerSkinOther);

                                                                          // If the skin text is null or empty, the bare name
                                                                          // is shown with no empty parentheses.
                                                                          if (string.IsNullOrEmpty(iPokerSkin)) return x.Name;

                                                                          return x.Name + " (" + iPokerSkin + ")";
                                                                      }
                                                                      else if (x.PokerRoom == PokerRoomEnum.GGPoker)
                                                                      {
                                                                          // GGPoker names are suffixed with their brand name
                                                                          // only when one is set.
                                                                          if (string.IsNullOrEmpty(x.GGNetworkBrandName)) return x.Name;

                                                                          return x.Name + " (" + x.GGNetworkBrandName + ")";
                                                                      }

                                                                      return x.Name;
                                                                  })
                                                                  .Distinct()
                                                                  .ToList();

            // Returns null rather than an empty string when nothing matches.
            if (lstScreenNames.Count == 0) return null;

            return string.Join(Environment.NewLine, lstScreenNames);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
