/*
 * Holds three participation lookups built by SetupWrapper, one keyed by multiplier and two keyed
 * by buy-in count for won and lost outcomes. Any key that is absent is answered with a default of
 * 1.0.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public class Participations
    {
        public Participations(Dictionary<double, decimal> multParticipation, Dictionary<decimal, decimal> wonParticipation, Dictionary<decimal, decimal> lostParticipation)
        {
            MultParticipation = multParticipation;
            WonParticipation = wonParticipation;
            LostParticipation = lostParticipation;
        }

        public virtual Dictionary<double, decimal> MultParticipation { get; set; }
        public virtual Dictionary<decimal, decimal> WonParticipation { get; set; }
        public virtual Dictionary<decimal, decimal> LostParticipation { get; set; }

        public decimal GetParticipation(double multiplier)
        {
            // The catch also covers a null dictionary, so a missing key and a missing table both
            // yield the full participation of 1.0.
            try { return MultParticipation[multiplier]; }
            catch { return 1.0m; }
        }
        public decimal GetParticipation(decimal multiplier, bool won)
        {
            try { return (won) ? WonParticipation[multiplier] : LostParticipation[multiplier]; }
            catch { return 1.0m; }
        }
    }
}
