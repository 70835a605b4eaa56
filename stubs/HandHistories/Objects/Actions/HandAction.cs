// Stand-in for the hand-history library's HandAction (HandHistories.Objects.Actions).
using System;
using HandHistories.Objects.Cards;

namespace HandHistories.Objects.Actions
{
    /// <summary>
    /// One action of a hand. The amount is signed from the player's side: chips put in (blinds,
    /// antes, posts, calls, bets, raises) are negative, chips won or returned are positive,
    /// whatever sign the caller passes.
    /// </summary>
    public class HandAction
    {
        public HandAction(string playerName, HandActionType handActionType, decimal amount, Street street, bool isAllIn, int actionNumber)
        {
            PlayerName = playerName;
            HandActionType = handActionType;
            Amount = IsPutIn(handActionType) ? -Math.Abs(amount) : Math.Abs(amount);
            Street = street;
            IsAllIn = isAllIn;
            ActionNumber = actionNumber;
        }

        public string PlayerName { get; set; }
        public HandActionType HandActionType { get; }
        public decimal Amount { get; }
        public Street Street { get; }
        public bool IsAllIn { get; }
        public int ActionNumber { get; }

        private static bool IsPutIn(HandActionType type)
        {
            switch (type)
            {
                case HandActionType.CALL:
                case HandActionType.BET:
                case HandActionType.RAISE:
                case HandActionType.DOUBLE_BET:
                case HandActionType.ALL_IN:
                case HandActionType.SMALL_BLIND:
                case HandActionType.BIG_BLIND:
                case HandActionType.POSTS:
                case HandActionType.BLIND_POST_MISSED_SMALL_BLIND:
                case HandActionType.ANTE:
                    return true;
                default:
                    return false;
            }
        }
    }
}
