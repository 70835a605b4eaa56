// Stand-in for the hand-history library's Player (HandHistories.Objects.Players).
using System.Linq;
using HandHistories.Objects.Cards;

namespace HandHistories.Objects.Players
{
    public class Player
    {
        public Player(string playerName, decimal startingStack, int seatNumber)
        {
            PlayerName = playerName;
            StartingStack = startingStack;
            SeatNumber = seatNumber;
        }

        public string PlayerName { get; set; }
        public decimal StartingStack { get; }
        public int SeatNumber { get; }
        public HoleCards HoleCards { get; set; }
        public Winnings Winnings { get; set; }

        public bool hasHoleCards => HoleCards != null && HoleCards.Any();
    }
}
