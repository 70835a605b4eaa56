/*
 * Assembles a HandHistory in memory for the chip-EV tests through chained calls, each appending to
 * one shared hand and returning the builder. Seats and actions are numbered in insertion order, so
 * tests must call Seat, Act, Show and Win in the order the hand was played. Build returns that
 * same instance, not a copy.
 */
using System;
using System.Globalization;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;

namespace DaldaFen.AldaRex.Tests.CalroVel
{
    /// <summary>Builds a hand as a parser fills it; the first seat is the hero.</summary>
    class HandBuilder
    {
        private readonly HandHistory _hand = new HandHistory { HandId = 1 };

        public HandBuilder(string date, string board = "")
        {
            // The date chooses the calculator's rule set, so it is parsed with the invariant
            // culture and reads the same on any machine.
            _hand.DateOfHandUtc = DateTime.Parse(date, CultureInfo.InvariantCulture);
            _hand.ComumnityCards = BoardCards.FromCards(board);
        }

        public HandBuilder Seat(string name, decimal stack, string cards = null)
        {
            // Seat numbers count up from 0 in call order, and a seat with no cards gets
            // NoHolecards instead of null.
            var player = new Player(name, stack, _hand.Players.Count)
            {
                HoleCards = cards == null ? HoleCards.NoHolecards() : HoleCards.FromCards(name, cards)
            };
            _hand.Players.Add(player);
            // Only the first player seated becomes hero; later seats leave Hero unchanged.
            _hand.Hero = _hand.Hero ?? player;
            return this;
        }

        public HandBuilder Act(string name, HandActionType type, decimal amount = 0, Street street = Street.Preflop, bool allIn = false)
        {
            // Action numbers start at 1 and share one counter with Win, which keeps the whole
            // sequence in order.
            _hand.HandActions.Add(new HandAction(name, type, amount, street, allIn, _hand.HandActions.Count + 1));
            return this;
        }

        public HandBuilder Show(params string[] names)
        {
            foreach (var name in names) Act(name, HandActionType.SHOWS, 0, Street.Showdown);
            return this;
        }

        public HandBuilder Win(string name, decimal amount, int pot = 0)
        {
            // Pot 0 means the main pot; any other index records a side-pot win under that index.
            var type = pot == 0 ? HandActionType.WINS : HandActionType.WINS_SIDE_POT;
            _hand.HandActions.Add(new WinningsAction(name, type, amount, pot, _hand.HandActions.Count + 1));
            return this;
        }

        /// <summary>
        /// Calls made on the builder after Build still change the returned hand, since it is the
        /// same object.
        /// </summary>
        public HandHistory Build() => _hand;
    }
}
