// Stand-in for the hand-history library's HandHistory (HandHistories.Objects.Hand).
using System;
using System.Collections.Generic;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Players;

namespace HandHistories.Objects.Hand
{
    /// <summary>One parsed hand. Hero is the same object as its entry in Players.</summary>
    public class HandHistory
    {
        public long HandId { get; set; }
        public long? TournamentId { get; set; }
        public long? SessionId { get; set; }
        public string GameName { get; set; }
        public DateTime DateOfHandUtc { get; set; }
        public int DealerButtonPosition { get; set; }
        public string TableName { get; set; }
        public bool Cancelled { get; set; }
        public int NumPlayersSeated { get; set; }
        public GameDescriptor GameDescription { get; set; }
        public PlayerList Players { get; set; } = new PlayerList();
        public Player Hero { get; set; }
        public List<HandAction> HandActions { get; set; } = new List<HandAction>();
        public BoardCards ComumnityCards { get; set; } = BoardCards.FromCards(string.Empty);
        public decimal TotalPot { get; set; }
        public string FullHandHistoryText { get; set; }
        public HandHistoryExtras Extras { get; } = new HandHistoryExtras();
    }

    /// <summary>Site-specific values the importers attach to a hand.</summary>
    public class HandHistoryExtras
    {
        public string IPokerNickname { get; set; }
        public decimal IPokerTotalBuyin { get; set; }
        public double GGPokerMultiplier { get; set; }
        public double WinamaxMultiplier { get; set; }
    }
}
