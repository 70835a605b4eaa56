/*
 * Describes a kind of tournament: name, table size, active flag, starting stack, room,
 * reservation, game, limit, type, speed and flags, its total buy-in in one currency, and the
 * multiplier setups attached to it.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class TournamentDescriptionDTO
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int TableSize { get; set; }

        public bool IsActive { get; set; }

        public decimal StartingStackSize { get; set; }

        public PokerRoomEnum PokerRoom { get; set; }

        public PokerRoomReservationEnum Reservation { get; set; }

        public PokerGameEnum PokerGame { get; set; }

        public PokerLimitEnum PokerLimit { get; set; }

        public TournamentTypeEnum Type { get; set; }

        public TournamentSpeedEnum Speed { get; set; }

        public TournamentFlagEnum Flags { get; set; }

        public decimal BuyinTotalValue { get; set; }

        public CurrencyEnum BuyinCurrency { get; set; }

        /// <summary>
        /// TournamentParticipationSetupDTO points back at these setups when a contract picks
        /// participation multipliers for one.
        /// </summary>
        public List<TournamentMultipliersSetupDTO> MultipliersSetups { get; set; }
    }
}
