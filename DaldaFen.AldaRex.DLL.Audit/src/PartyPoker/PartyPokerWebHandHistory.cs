/*
 * Classes that Json.NET fills from the site's hand details; property names match the JSON members,
 * and members without a matching property are skipped. PartyPokerWebService keys its tournament
 * numbers by the Tournament.Ref it reads from these objects.
 */
using HandHistories.Objects.Players;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    /// <summary>
    /// One hand as the web site reports it; amounts are in cents, seats start at 0.
    /// </summary>
    public class PartyPokerWebHandHistory
    {
        public HHTourneyInfo HHTourneyInfo { get; set; }
        public string TableName { get; set; }
        /// <summary>
        /// Its inner array is left null, not empty, when the JSON has no players member.
        /// </summary>
        public RoundPlayersList RoundPlayersList { get; set; }
        public RoundEventsList RoundEventsList { get; set; }
        public RoundReference RoundReference { get; set; }
        public int DealerSeat { get; set; }
        public Time Time { get; set; }
        public PotsList PotsList { get; set; }
        /// <summary>
        /// This Tournament is the hand's own nested type, not the domain entity, and it carries
        /// only the site reference.
        /// </summary>
        public Tournament Tournament { get; set; }
        public Game Game { get; set; }
        public AnteInfo AnteInfo { get; set; }
        public MonetaryUnit MonetaryUnit { get; set; }
        public int MaxPlayers { get; set; }
        public string TableSpeedType { get; set; }
        public string Buyin { get; set; }
    }

    public class HHTourneyInfo
    {
        public long TourneyId { get; set; }
    }

    public class RoundPlayersList
    {
        public RoundPlayers[] RoundPlayers { get; set; }
    }

    public class RoundPlayers
    {
        public string Nickname { get; set; }
        public int Seat { get; set; }
        public long StartMoney { get; set; }
        public string[] PlayerHoleCards { get; set; }
        public Winnings Winnings { get; set; }
        /// <summary>
        /// Nullable, so a player without this index in the JSON stays null rather than zero.
        /// </summary>
        public int? LeftToDealerSeatIndex { get; set; }
        /// <summary>
        /// A plain int, so a missing rank reads as zero.
        /// </summary>
        public int TournamentRank { get; set; }
        public int Net { get; set; }
        public int Bet { get; set; }
    }

    public class RoundEventsList
    {
        public EventsList EventsList { get; set; }
    }

    public class EventsList
    {
        public Events[] Events { get; set; }
    }

    /// <summary>
    /// One table event; each optional field is null when the event's JSON omits it.
    /// </summary>
    public class Events
    {
        public string EventType { get; set; }
        public int? Seat { get; set; }
        public decimal? Amount { get; set; }
        public int? PotId { get; set; }
        public string Card { get; set; }
    }

    public class RoundReference
    {
        public long RoundNumber { get; set; }
    }

    /// <summary>
    /// Start is in Unix epoch milliseconds.
    /// </summary>
    public class Time
    {
        public long Start { get; set; }
    }

    public class PotsList
    {
        public Pots[] Pots { get; set; }
    }

    public class Pots
    {
        public int Id { get; set; }
        public int Amount { get; set; }
        /// <summary>
        /// Kept as the site's raw string.
        /// </summary>
        public string PotType { get; set; }
    }

    public class Tournament
    {
        /// <summary>
        /// Matched against PartyPokerWebAuditHistory.Ref to give audit rows their tournament
        /// numbers.
        /// </summary>
        public string Ref { get; set; }
    }

    public class Game
    {
        public string Type { get; set; }
        public string Limit { get; set; }
    }

    public class AnteInfo
    {
        public int SmallBlind { get; set; }
        public int BigBlind { get; set; }
    }

    public class MonetaryUnit
    {
        public string Currency { get; set; }
    }
}
