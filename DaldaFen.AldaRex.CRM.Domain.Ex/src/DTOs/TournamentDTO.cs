/*
 * Carries one tournament's data between layers: who played it, its number and session, buy-in,
 * register, complete and unregister times, and a result summary. It also holds its game
 * description, using enums from the HandHistories library, and the import sources used to check
 * its audit and hand histories. Every property is virtual, so a subclass or proxy can override any
 * of them.
 */
using System;
using HandHistories.Objects.GameDescription;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class TournamentDTO
    {
        public virtual ScreenNameDTO ScreenName { get; set; }
        public virtual long Number { get; set; }
        public virtual long? SessionCode { get; set; }
        public virtual bool IsRefunded { get; set; }
        /// <summary>
        /// Nullable, so a value that was never set stays distinct from an explicit false.
        /// </summary>
        public virtual bool? IsReliable { get; set; }
        public virtual long? LastHandNumber { get; set; }
        public virtual BuyinDTO Buyin { get; set; }
        public virtual DateTime? DateTimeRegister { get; set; }
        public virtual DateTime? DateTimeComplete { get; set; }
        public virtual DateTime? DateTimeUnRegister { get; set; }
        /// <summary>
        /// Holds the aggregated results; null until a summary has been attached.
        /// </summary>
        public virtual TournSummaryDTO Summary { get; set; }
        public virtual int TableSize { get; set; }
        public virtual decimal StartingStackSize { get; set; }
        public virtual PokerGameEnum PokerGame { get; set; }
        public virtual PokerLimitEnum PokerLimit { get; set; }
        public virtual TournamentTypeEnum Type { get; set; }
        public virtual TournamentSpeedEnum Speed { get; set; }
        public virtual TournamentFlagEnum Flags { get; set; }
        public virtual ImportDataSource AuditHistoryVerification { get; set; }
        public virtual ImportDataSource HandHistoryVerification { get; set; }
        /// <summary>
        /// Records the hand history calculation check, kept apart from the two import source fields
        /// above.
        /// </summary>
        public virtual VerificationEnum HHCalcVerification { get; set; }
        public virtual double? Multiplier { get; set; }
        public virtual string HData { get; set; }
        /// <summary>
        /// Nullable like IsReliable, so an unknown completion state is not read as incomplete.
        /// </summary>
        public virtual bool? IsComplete { get; set; }

        public virtual IPokerSplit? IPokerSplit { get; set; }

        public virtual string ClientVersion { get; set; }

        public virtual string GameName { get; set; }
    }
}
