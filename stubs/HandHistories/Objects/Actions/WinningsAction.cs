// Stand-in for the hand-history library's WinningsAction (HandHistories.Objects.Actions).
using HandHistories.Objects.Cards;

namespace HandHistories.Objects.Actions
{
    /// <summary>A pot won at the end of the hand; pot 0 is the main pot.</summary>
    public class WinningsAction : HandAction
    {
        public WinningsAction(string playerName, HandActionType handActionType, decimal amount, int potNumber, int actionNumber)
            : base(playerName, handActionType, amount, Street.Showdown, false, actionNumber)
        {
            PotNumber = potNumber;
        }

        public int PotNumber { get; }
    }
}
