/*
 * Picks the participation share for one tournament from a setup's participation tables, and
 * returns 1.0 whenever no rule or table entry applies.
 */
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public static class ParticipationCalculator
    {
        public static decimal GetContractParticipation(Tournament tourn, Participations participation)
        {
            decimal result = 1.0M;

            // This is exact equality, so a tournament whose flags combine SpinAndGo with any other
            // flag gets 1.0.
            if (tourn.Flags == TournamentFlagEnum.SpinAndGo)
            {
                if (tourn.IPokerSplit != null
                    && tourn.IPokerSplit == IPokerSplit.Yes)
                {
                    // Multiplier.Value throws if the tournament has no multiplier, and the lookup
                    // uses exact double equality.
                    if (participation.MultParticipation.Keys.Contains(tourn.Multiplier.Value))
                    {
                        result = participation.GetParticipation(tourn.Multiplier.Value);
                    }
                }
                else
                {
                    decimal buyin = tourn.Buyin.TotalValue;
                    // Expresses net money won in buyins and matches it exactly against the tables'
                    // buyin-count keys. Example: a buyin of 10, MoneyNetWon of 50 and positive
                    // ChipNetWon give 5, which is looked up in WonParticipation. A zero buyin
                    // throws DivideByZeroException.
                    decimal hyperEV = tourn.Summary.MoneyNetWon / buyin;
                    bool won = tourn.Summary.ChipNetWon > 0;
                    if (won && participation.WonParticipation.Keys.Contains(hyperEV))
                    {
                        result = participation.GetParticipation(hyperEV, won);
                    }
                    else if (!won && participation.LostParticipation.Keys.Contains(hyperEV))
                    {
                        result = participation.GetParticipation(hyperEV, won);
                    }
                }
            }

            return result;
        }
    }
}
