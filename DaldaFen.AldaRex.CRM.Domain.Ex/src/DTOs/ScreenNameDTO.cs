/*
 * Holds a player's current screen name, up to three earlier names, and the poker room and skin
 * details behind that name. HasName matches a candidate against the current and earlier names,
 * ignoring case and surrounding spaces. PokerRoomSkin picks a skin label that depends on the room.
 * Equality and hashing use only Name, IsActive, PokerRoom, PokerRoomReservation, IPokerSkin and
 * IPokerSkinOther, so Id, the old names and the GGNetwork fields do not affect them.
 */
using DaldaFen.AldaRex.DLL.GGPokerok;
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class ScreenNameDTO : IEquatable<ScreenNameDTO>
    {
        public int Id { get; set; }

        public string Name { get; set; }
        public string OldName { get; set; }
        public string OldName2 { get; set; }
        public string OldName3 { get; set; }

        public bool IsActive { get; set; }
        public PokerRoomEnum PokerRoom { get; set; }
        public PokerRoomReservationEnum PokerRoomReservation { get; set; }

        public string GGNetworkBrandName { get; set; }
        public string GGNetworkBrandId { get; set; }
        public string GGNetworkSiteId { get; set; }

        public IPokerSkinEnum? IPokerSkin { get; set; }
        public string IPokerSkinOther { get; set; }

        public bool HasName(string scrName)
        {
            // Null, empty or whitespace-only input throws instead of returning false.
            if (string.IsNullOrWhiteSpace(scrName))
            {
                throw new ArgumentNullException(nameof(scrName));
            }

            // Normalized once so that, for example, " Bob " matches a stored "bob".
            scrName = scrName.Trim().ToLower();

            // An unset old name yields null here, which never equals the non-empty normalized
            // input.
            return (Name.Trim().ToLower() == scrName
                || OldName?.Trim().ToLower() == scrName
                || OldName2?.Trim().ToLower() == scrName
                || OldName3?.Trim().ToLower() == scrName);
        }

        public string PokerRoomSkin()
        {
            string skin = null;

            if (PokerRoom == PokerRoomEnum.GGPoker)
            {
                skin = GGNetworkBrandName?.Trim();
            }
            else if (PokerRoom == PokerRoomEnum.IPoker)
            {
                // The enum name wins, and the free-text skin is used only when IPokerSkin is null.
                skin = IPokerSkin?.ToString()
                    ?? IPokerSkinOther?.Trim();
            }

            // Other rooms and missing values give an empty string, never null.
            return skin ?? string.Empty;
        }

        public override bool Equals(object obj) => Equals(obj as ScreenNameDTO);

        public bool Equals(ScreenNameDTO other) => other != null && Name == other.Name && IsActive == other.IsActive && PokerRoom == other.PokerRoom && PokerRoomReservation == other.PokerRoomReservation && IPokerSkin == other.IPokerSkin && IPokerSkinOther == other.IPokerSkinOther;

        /// <summary>
        /// XORs the same fields Equals compares, so equal objects get equal hashes, and a null
        /// IPokerSkinOther hashes like an empty string.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode()
                ^ IsActive.GetHashCode()
                ^ PokerRoom.GetHashCode()
                ^ PokerRoomReservation.GetHashCode()
                ^ IPokerSkin.GetHashCode()
                ^ (IPokerSkinOther ?? string.Empty).GetHashCode();
        }
    }
}
