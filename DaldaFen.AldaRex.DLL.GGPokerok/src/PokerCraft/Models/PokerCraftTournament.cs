/*
 * Plain data shapes that Newtonsoft fills from PokerCraftApiClient's JSON replies.
 * PokerCraftTournament nests a buy-in, a total prize, two prize lists and an exchange-rate object,
 * and its TourneyId is what GetHandHistoryDownloadUrls sends back to the service. Properties bind
 * to JSON keys by name, ignoring case, and keys with no matching property are dropped.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models
{
    /// <summary>
    /// One Spin &amp; Gold session as PokerCraft reports it; FromTime and ToTime are epoch
    /// milliseconds UTC.
    /// </summary>
    public class PokerCraftTournament
    {
        public string SessionId { get; set; }
        /// <summary>
        /// This id is the value GetHandHistoryDownloadUrls collects from each tournament to build
        /// its request body.
        /// </summary>
        public string TourneyId { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// FromTime and ToTime use the same epoch-millisecond scale that ToEpochTimeMilliseconds
        /// produces, and DateTimeOffset.FromUnixTimeMilliseconds turns them back; for example,
        /// 60000 is one minute after the epoch.
        /// </summary>
        public long FromTime { get; set; }
        public long ToTime { get; set; }
        public decimal SmallBlind { get; set; }
        public decimal BigBlind { get; set; }
        public int ThirdBlind { get; set; }
        public int ButtonBlind { get; set; }
        public int MandatoryStraddle { get; set; }
        public int Ante { get; set; }
        public string TableName { get; set; }
        public string TableSequence { get; set; }
        public string TableNameOriginal { get; set; }
        public int HandCount { get; set; }
        public long Duration { get; set; }
        public decimal Winloss { get; set; }
        public bool IsPrivate { get; set; }
        public double SpinAndGoldMultiplier { get; set; }
        public int StartingChips { get; set; }
        public string Game { get; set; }
        public bool IsBounty { get; set; }
        public bool IsRunning { get; set; }
        public bool IsFlipAndGo { get; set; }
        public int Rank { get; set; }
        public int RegisteredPlayers { get; set; }
        public decimal Guaranteed { get; set; }
        public string TourneyBrand { get; set; }
        public string TourneyName { get; set; }
        public string TourneyEntry { get; set; }
        /// <summary>
        /// TourneyBuyIn, TourneyTotalPrize and ExchangeRateInfo have no initializer, so they stay
        /// null when the reply lacks them; check them before reading their members.
        /// </summary>
        public PokerCraftBuyIn TourneyBuyIn { get; set; }
        public PokerCraftTotalPrize TourneyTotalPrize { get; set; }
        public decimal TourneyPrizeSortValue { get; set; }
        /// <summary>
        /// Both prize lists start empty, so a missing key leaves them empty rather than null, while
        /// an explicit JSON null still replaces them with null.
        /// </summary>
        public IList<PokerCraftPrize> TourneyPrizeSummary { get; set; } = new List<PokerCraftPrize>();
        public IList<PokerCraftPrize> TourneyPrizeExtracted { get; set; } = new List<PokerCraftPrize>();
        public decimal KillPlayerCount { get; set; }
        public string ClientTourneyId { get; set; }
        public decimal Rating { get; set; }
        public decimal RatingChange { get; set; }
        public PokerCraftExchangeRateInfo ExchangeRateInfo { get; set; }
    }

    public class PokerCraftBuyIn
    {
        public string Type { get; set; }
        public decimal BuyIn { get; set; }
        public decimal Bounty { get; set; }
        public decimal BountyJackpotFee { get; set; }
        public decimal SortValue { get; set; }
    }

    public class PokerCraftTotalPrize
    {
        public string Type { get; set; }
        public string Currency { get; set; }
        public decimal Prize { get; set; }
        public decimal ItemPrize { get; set; }
        public decimal ItemCount { get; set; }
        public decimal ItemRemainPrize { get; set; }
        public decimal AdditionalPrize { get; set; }
        public decimal SortValue { get; set; }
    }

    public class PokerCraftPrize
    {
        public string Kind { get; set; }
        public string Type { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
    }

    public class PokerCraftExchangeRateInfo
    {
        public decimal Common { get; set; }
    }
}
