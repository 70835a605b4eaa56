// Stand-in for the hand-history library's action bookkeeping (HandHistories.Parser.Parsers): turns a site's betting lines into signed HandActions.
using System.Collections.Generic;
using System.Linq;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.Hand;

namespace HandHistories.Parser.Parsers
{
    /// <summary>
    /// Adds the actions of one hand in text order. Amounts are the chips a player moves by the action
    /// (a raise is the chips added, not the "to" total); the HandAction signs them. Blinds and bets count
    /// towards the street's commitment, antes do not (antes are on Street.Null, blinds on Preflop).
    /// </summary>
    public class HandBuilder
    {
        private readonly Dictionary<string, decimal> _committed = new Dictionary<string, decimal>();
        private bool _returnSeen;

        public HandBuilder(HandHistory hand)
        {
            Hand = hand;
        }

        public HandHistory Hand { get; }
        public Street Street { get; private set; } = Street.Preflop;

        /// <summary>Flop, turn and river open a new betting round; the showdown keeps the last round's bets.</summary>
        public void SetStreet(Street street)
        {
            if (street >= Street.Flop && street <= Street.River)
            {
                ReturnExcess();
                _committed.Clear();
            }
            Street = street;
        }

        public void Put(string player, HandActionType type, decimal amount, bool isAllIn)
        {
            if (type != HandActionType.ANTE)
                _committed[player] = Committed(player) + amount;
            var street = type == HandActionType.ANTE ? Street.Null : type == HandActionType.SMALL_BLIND || type == HandActionType.BIG_BLIND || type == HandActionType.POSTS ? Street.Preflop : Street;
            Add(new HandAction(player, type, amount, street, isAllIn, Hand.HandActions.Count));
        }

        public void RaiseTo(string player, decimal total, bool isAllIn)
        {
            Put(player, HandActionType.RAISE, total - Committed(player), isAllIn);
        }

        /// <summary>Chips put in with no word for the kind (an all-in): a bet, call or raise by what was put in before.</summary>
        public void PutChips(string player, decimal amount, bool isAllIn)
        {
            var top = _committed.Values.DefaultIfEmpty(0m).Max();
            var type = top == 0 ? HandActionType.BET : Committed(player) + amount <= top ? HandActionType.CALL : HandActionType.RAISE;
            Put(player, type, amount, isAllIn);
        }

        public void Returned(string player, decimal amount)
        {
            _returnSeen = true;
            _committed[player] = Committed(player) - amount;
            Add(new HandAction(player, HandActionType.UNCALLED_BET, amount, Street, false, Hand.HandActions.Count));
        }

        public void Shows(string player, string cards)
        {
            var p = Hand.Players[player];
            if (p != null)
                p.HoleCards = HoleCards.FromCards(player, cards);
            Add(new HandAction(player, HandActionType.SHOWS, 0m, Street, false, Hand.HandActions.Count));
        }

        /// <summary>Pot 0 is the main pot, 1.. the side pots.</summary>
        public void Won(string player, decimal amount, int potNumber)
        {
            Add(new WinningsAction(player, potNumber == 0 ? HandActionType.WINS : HandActionType.WINS_SIDE_POT, amount, potNumber, Hand.HandActions.Count));
        }

        public HandHistory Finish()
        {
            ReturnExcess();
            return Hand;
        }

        /// <summary>
        /// Where the site writes no "returned" line, the part of a round's top bet that nobody matched goes
        /// back to its player when the round ends, ahead of the winnings.
        /// </summary>
        private void ReturnExcess()
        {
            var ordered = _committed.OrderByDescending(x => x.Value).ToList();
            if (!_returnSeen && ordered.Count > 0)
            {
                var excess = ordered[0].Value - (ordered.Count > 1 ? ordered[1].Value : 0m);
                if (excess > 0)
                {
                    var at = Hand.HandActions.FindIndex(x => x is WinningsAction);
                    var action = new HandAction(ordered[0].Key, HandActionType.UNCALLED_BET, excess, Street, false, Hand.HandActions.Count);
                    if (at < 0) Hand.HandActions.Add(action); else Hand.HandActions.Insert(at, action);
                }
            }
        }

        private decimal Committed(string player)
        {
            return _committed.TryGetValue(player, out var value) ? value : 0m;
        }

        private void Add(HandAction action)
        {
            Hand.HandActions.Add(action);
        }
    }
}
