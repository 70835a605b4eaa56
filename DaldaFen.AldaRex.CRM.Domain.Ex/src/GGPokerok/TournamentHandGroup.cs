/*
 * Groups one tournament's hand histories for the hero. The constructor needs at least one hand,
 * takes the tournament id from the first hand, and decides once whether the hero won chips
 * overall. SetBuyin writes the buy-in into every hand. Winnings are read from and written to the
 * hero of the latest hand only.
 */
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using DaldaFen.AldaRex.DLL.CalroVel;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.GGPokerok
{
    public class TournamentHandGroup
    {
        public bool Won { get; }
        public long TournNumber { get; }
        public List<HandHistory> Hands { get; }

        public TournamentHandGroup(IEnumerable<HandHistory> hands)
        {
            if (hands == null || hands.Count() == 0)
            {
                throw new ArgumentException("Hands collection can't be null or empty");
            }

            Hands = hands.ToList();
            Won = CalculateIfWon(hands);
            // The first hand's TournamentId must have a value, or .Value throws.
            TournNumber = Hands.First().TournamentId.Value;
        }

        public Winnings Winnings
        {
            // Reads the winnings from the latest hand, where SetWinnings writes them.
            get { return Hands.MaxBy(x => x.DateOfHandUtc).Hero.Winnings; }
        }

        public DateTime LastHandDate
        {
            get
            {
                return Hands.Max(x => x.DateOfHandUtc);
            }
        }

        public void SetBuyin(Buyin buyin)
        {
            Hands.ForEach(x => x.GameDescription.Buyin = buyin);
        }

        public void SetWinnings(Winnings winnings)
        {
            Hands.MaxBy(x => x.DateOfHandUtc).Hero.Winnings = winnings;
        }

        private bool CalculateIfWon(IEnumerable<HandHistory> hands)
        {
            // Sums the hero's ChipsNetWon over all hands; the group counts as won only when the
            // total is above zero, so a net of exactly zero is not a win. First throws if a hand's
            // summaries have no entry for the hero.
            return hands.Select(x => HoldemManagerChipEvCalculator.GetHandSummaries(x).First(p => p.Player == x.Hero).ChipsNetWon).Sum(x => x) > 0;
        }
    }
}
