using System.Collections.Generic;
using System.Linq;
using HandHistories.Objects.Hand;

namespace DaldaFen.AldaRex.DLL.Tools.HandHistoryEx
{
    public static class HandHistoryExtensions
    {
        /// <summary>
        /// A player's stack after the hand is the starting stack plus the signed sum of the
        /// player's actions.
        /// </summary>
        private static decimal EndingStack(this HandHistory hand, string playerName)
        {
            return hand.Players[playerName].StartingStack + hand.HandActions.Where(x => x.PlayerName == playerName).Sum(x => x.Amount);
        }

        /// <summary>
        /// The tournament is over for the hero when the last hand leaves the hero without chips or
        /// leaves one player holding all of them. No hands give false.
        /// </summary>
        public static bool IsTournComplete(this IEnumerable<HandHistory> hands)
        {
            var last = hands.OrderBy(x => x.DateOfHandUtc).ThenBy(x => x.HandId).LastOrDefault();
            if (last == null)
                return false;

            if (last.Hero != null && last.EndingStack(last.Hero.PlayerName) <= 0)
                return true;

            return last.Players.Count(x => last.EndingStack(x.PlayerName) > 0) <= 1;
        }

        /// <summary>
        /// The PartyPoker rule, for hands not read from a file: the tournament is over when a hand
        /// carries the hero's prize.
        /// </summary>
        public static bool IsPartyPokerTournComplete(this IEnumerable<HandHistory> hands)
        {
            return hands.Any(x => x.Hero?.Winnings != null);
        }

        /// <summary>
        /// A hand the importers can use: not cancelled, of a known tournament, with its seat
        /// type known.
        /// </summary>
        public static bool IsValid(this HandHistory hand)
        {
            return !hand.Cancelled
                && hand.TournamentId.HasValue
                && hand.GameDescription?.SeatType != null
                && hand.GameDescription.SeatType.MaxPlayers > 0;
        }
    }
}
