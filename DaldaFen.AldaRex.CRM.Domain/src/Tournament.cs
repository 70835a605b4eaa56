/*
 * Holds one played tournament for a screen name: its number, times, buy-in, result summary, game
 * format and verification state. The constructor creates the buy-in and summary objects so nested
 * reads work on a new instance. SpinGoBlank and HeadsUpBlank build unsaved tournaments with a
 * fixed format, IsTournReliable checks the summary against the starting stack, and
 * TournDescReservation finds the matching description through the cached helper.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Collections.Generic;

    public class Tournament
    {
        public DateTime? DateTimeCreate { get; set; }
        public DateTime? DateTimeUpdate { get; set; }
        public int? HyperEvUpdateCounter { get; set; }
        public int? MoneyNetWonUpdateCounter { get; set; }
        public ImportDataSource? CreationSource { get; set; }

        /// <summary>
        /// Buyin and Summary exist on every new instance, so IsTournReliable and description
        /// matching can read their fields directly.
        /// </summary>
        public Tournament()
        {
            Buyin = new TournamentBuyin();
            Summary = new TournamentSummary();
            TeamReportTournaments = new List<TeamReportTournament>();
        }

		public int Id { get; set; }
		public int ScreenNameId { get; set; }
        public long Number { get; set; }
        public long? SessionCode { get; set; }
        public DateTime? DateTimeRegister { get; set; }
        public DateTime? DateTimeComplete { get; set; }
        public DateTime? DateTimeUnRegister { get; set; }
        public TournamentBuyin Buyin { get; set; }
        public TournamentSummary Summary { get; set; }
        public bool IsRefunded { get; set; }
        public bool? IsReliable { get; set; }
        public long? LastHandNumber { get; set; }
        public bool? Hacked { get; set; }
        public String HackData { get; set; }
        public bool? IsComplete { get; set; }
        public String UserEditLogs { get; set; }
        public int? UpdatesCount { get; set; }
        public bool DontUpdateWinanaxMoneyNetWon { get; set; }
        public String ClientVersion { get; set; }
        public PoolFormula? PoolFormula { get; set; }
        public IPokerSplit? IPokerSplit { get; set; }
        public NotInPool? NotInPool { get; set; }
        public ImportDataSource AuditHistoryVerification { get; set; }
        public ImportDataSource HandHistoryVerification { get; set; }
        public int TableSize { get; set; }
        public PokerGameEnum PokerGame { get; set; }
        public PokerLimitEnum PokerLimit { get; set; }
        public TournamentTypeEnum Type { get; set; }
        public TournamentSpeedEnum Speed { get; set; }
        public TournamentFlagEnum Flags { get; set; }
        public Decimal StartingStackSize { get; set; }
        public Double? Multiplier { get; set; }
        public Int32? MultiplierError { get; set; }
        public Byte[] RowVersion { get; set; }
        public String GameName { get; set; }
        public Boolean? IsCalcError { get; set; }

        public virtual ScreenName ScreenName { get; set; }
        public virtual ICollection<TeamReportTournament> TeamReportTournaments { get; set; }

        /// <summary>
        /// Computed on each read: the helper may reload all descriptions from the database when its
        /// cache is stale, and it returns null when nothing matches or any error occurs.
        /// </summary>
        public PokerRoomReservationEnum? TournDescReservation
        {
            get { return TournamentDescriptionHelper.GetReservation(this); }
        }

        /// <summary>
        /// Only the format fields and the stack are set; Number, buy-in and screen name keep their
        /// defaults.
        /// </summary>
        public static Tournament SpinGoBlank(int startStack)
        {
            return new Tournament
            {
                TableSize = 3,
                PokerGame = PokerGameEnum.Holdem,
                PokerLimit = PokerLimitEnum.NoLimit,
                Type = TournamentTypeEnum.STT,
                Speed = TournamentSpeedEnum.SuperTurbo,
                Flags = TournamentFlagEnum.SpinAndGo,
                StartingStackSize = startStack
            };
        }

        /// <summary>
        /// Like SpinGoBlank but two-handed, with the caller's speed.
        /// </summary>
        public static Tournament HeadsUpBlank(TournamentSpeedEnum speed, int startStack)
        {
            return new Tournament
            {
                TableSize = 2,
                PokerGame = PokerGameEnum.Holdem,
                PokerLimit = PokerLimitEnum.NoLimit,
                Type = TournamentTypeEnum.STT,
                Flags = TournamentFlagEnum.HeadsUp,
                Speed = speed,
                StartingStackSize = startStack
            };
        }

        /// <summary>
        /// Reliable only when the tournament is not marked incomplete, all five summary values are
        /// present, and the chip result is an exact bust or an exact win of every opponent's stack
        /// with positive money.
        /// </summary>
        public Boolean IsTournReliable()
        {
            Boolean result;

            // A null IsComplete counts as complete; only an explicit false fails here.
            if(!(IsComplete ?? true) || 
                !(Summary.HyperEvWon.HasValue) || !(Summary.ChipEvWon.HasValue) || !(Summary.ChipNetWonNoShowdown.HasValue) ||
                !(Summary.ChipNetWonShowdown.HasValue) || !(Summary.ChipNetWon.HasValue))
            {
                result = false;
            }
            else
            {
                // && binds tighter than ||, so a bust needs no money check while a full win needs
                // MoneyNetWon above zero. With a stack of 500 and TableSize 3, ChipNetWon -500 is
                // reliable, 1000 is reliable only if money was won, and 200 is not.
                Boolean result1 = (Summary.ChipNetWon == (-StartingStackSize)) || 
                                ((Summary.ChipNetWon == (StartingStackSize * (TableSize - 1))))
                                && Summary.MoneyNetWon > 0M;

                result = result1;
            }

            return result;
        }
    }
}
