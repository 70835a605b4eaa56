/*
 * Describes one player's account in a poker room: its current and up to three former names, room
 * and reservation, status, audit credentials and room-specific skin fields, with links to the
 * player, tournaments and audit records. HasName matches a name against every name field, and
 * PokerRoomSkin picks the skin text by room. A new instance starts active, with empty tournament,
 * audit, date-range and contract lists.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Collections.Generic;

    public class ScreenName
    {
        public ScreenName()
        {
            Tournaments = new List<Tournament>();
            AuditRecords = new List<AuditRecord>();
            AuditDateRanges = new List<AuditDateRange>();
            ContractTournaments = new List<ContractTournDescription>();
            // New screen names stay active until set otherwise.
            IsActive = true;
        }

        public int Id { get; set; }
        public int? _IPokerSkinId { get; set; }
        public string Name { get; set; }
        public string OldName { get; set; }
        public string OldName2 { get; set; }
        public string OldName3 { get; set; }
        public int PlayerId { get; set; }
        public bool IsActive { get; set; }
        public PokerRoomEnum PokerRoom { get; set; }
        public DateTime? LastSessionActivity { get; set; }
        public string PokerRoomEmail { get; set; }
        public PokerRoomReservationEnum PokerRoomReservation { get; set; }
        public ScreenNameStatus Status { get; set; }
        public ScreenNameRole Role { get; set; }
        public string FileSrc { get; set; }
        public string AuditLogin { get; set; }
        public string AuditImported { get; set; }
        public string AuditPassword { get; set; }
        public string GGNetworkBrandName { get; set; }
        public string GGNetworkBrandId { get; set; }
        public string GGNetworkSiteId { get; set; }
        public IPokerSkinEnum? IPokerSkin { get; set; }
        public string IPokerSkinOther { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual Player Player { get; set; }
        public virtual IPokerSkin _IPokerSkin { get; set; }
        public virtual List<Tournament> Tournaments { get; set; }
        public virtual List<AuditRecord> AuditRecords { get; set; }
        public virtual List<AuditDateRange> AuditDateRanges { get; set; }
        public virtual List<ContractTournDescription> ContractTournaments { get; set; }
        public virtual List<GGPokerokAuditRecord> GGPokerokAuditRecords { get; set; }
        public virtual List<GGPokerokSessionRecord> GGPokerokSessionRecords { get; set; }
        
        /// <summary>
        /// Matching ignores case and surrounding spaces and checks Name, then OldName, OldName2 and
        /// OldName3, skipping null old names; for example " Bob " matches a Name of "bob" or an
        /// OldName2 of "BOB".
        /// </summary>
        public bool HasName(string scrName)
        {
            // A null, empty or blank name throws instead of returning false.
            if (string.IsNullOrWhiteSpace(scrName)) throw new ArgumentNullException("scrName");
            scrName = scrName.Trim().ToLower();
            // Name is read without a null check, so it must be set before this is called.
            if (Name.Trim().ToLower() == scrName) return true;
            if (OldName != null && OldName.Trim().ToLower() == scrName) return true;
            if (OldName2 != null && OldName2.Trim().ToLower() == scrName) return true;
            return (OldName3 != null && OldName3.Trim().ToLower() == scrName);
        }

        /// <summary>
        /// Gives the trimmed brand name for GGPoker, the skin for IPoker, and an empty string for
        /// any other room or when nothing is set, so the result is never null.
        /// </summary>
        public string PokerRoomSkin()
        {
            string skin = null;
            if (PokerRoom==PokerRoomEnum.GGPoker)
            {
              skin=GGNetworkBrandName?.Trim();
            }
            else if (PokerRoom == PokerRoomEnum.IPoker)
            {
              // The enum value's name wins; the free-text IPokerSkinOther is used only when
              // IPokerSkin is null.
              skin = this.IPokerSkin?.ToString() ?? IPokerSkinOther?.Trim();
            }
            return skin ?? string.Empty;
        }
    }
}
