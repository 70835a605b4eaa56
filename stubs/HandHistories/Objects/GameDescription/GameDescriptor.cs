// Stand-in for the hand-history library's GameDescriptor (HandHistories.Objects.GameDescription).
namespace HandHistories.Objects.GameDescription
{
    public class GameDescriptor
    {
        public PokerFormat PokerFormat { get; set; }
        public SiteName Site { get; set; }
        public GameType GameType { get; set; }
        public Limit Limit { get; set; }
        public Buyin Buyin { get; set; }
        public SeatType SeatType { get; set; }
        public TableType TableType { get; set; }
    }
}
