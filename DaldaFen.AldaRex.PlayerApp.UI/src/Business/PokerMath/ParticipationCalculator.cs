/*
 * Finds a participation factor for a tournament in the given participation tables and falls back
 * to 1 when no entry applies.
 */
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public static class ParticipationCalculator
    {
        /// <summary>
        /// Barbarian ve diğeri için hesaplamalar yapılıyor
        /// </summary> 
        public static decimal GetContractParticipation(TournamentBase tourn, Participations participation)
        {
            var result = 1.0M;

            //barbarian tournament participation calc
            if (tourn.TournamentFlag != CRM.Domain.TournamentFlagEnum.SpinAndGo)
                return result;

            //ipoker barbarian tournament participation calc
            if (tourn.IPokerSplit == CRM.Domain.IPokerSplit.Yes)
            {
                // Requires Multiplier to have a value, and only an exact key match replaces the
                // default.
                if (participation.MultParticipation.Keys.Contains(tourn.Multiplier.Value))
                {
                    result = participation.GetParticipation(tourn.Multiplier.Value);
                }

                return result;
            }

            var buyinTotal = tourn.Buyin.TotalBuyin();
            // A missing MoneyNetWon counts as losing the whole buy-in, giving 0. For example, a
            // buy-in of 10 with 20 net won gives (20 + 10) / 10 = 3.
            var multi = ((tourn.MoneyNetWon ?? -buyinTotal) + buyinTotal) / buyinTotal;
            // The chip result, not the money result, decides whether the won or the lost table is
            // used.
            var isWon = tourn.Summary.ChipNetWon > 0;

            if (isWon && participation.WonParticipation.Keys.Contains(multi))
            {
                result = participation.GetParticipation(multi, isWon);
            }
            else if (!isWon && participation.LostParticipation.Keys.Contains(multi))
            {
                result = participation.GetParticipation(multi, isWon);
            }

            return result;
        }
    }
}
