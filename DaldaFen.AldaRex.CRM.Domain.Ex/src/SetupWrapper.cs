/*
 * Holds the values shared by setup wrappers: rake, deal factor, four TBA coefficients and
 * participation tables. Subclasses fill them through two protected builders from a multipliers
 * setup and a participation list aligned with its items. Participations then answers lookups by
 * multiplier or by a won or lost buyin count, and returns 1.0 when no entry exists.
 */
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public abstract class SetupWrapper
    {
        public virtual Participations Participation { get; set; }

        public virtual decimal RakeValue { get; protected set; }

        public virtual decimal EvDeal { get; protected set; }

        public virtual double TBA { get; set; }

        public virtual double TBAadjusted { get; set; }

        public virtual double TBAtopjack { get; set; }

        public virtual double TBAadjustedTopjack { get; set; }

        protected void SetTbaCoefficient(TournamentMultipliersSetup setup, MultiplierParticipationList participation)
        {
            TBA = setup.CalculateTbaCoefficient(participation);
            TBAadjusted = setup.CalculateTbaAdjustedCoefficient(participation);
            // The TopJack coefficients come from the setup alone and ignore the participation
            // list.
            TBAtopjack = setup.CalculateTbaTopJackCoefficient();
            TBAadjustedTopjack = setup.CalculateTbaTopJackAdjustedCoefficient();
        }

        /// <summary>
        /// Skips items with zero frequency. participation.Items is indexed in step with
        /// setup.Items, so both lists must share order and length.
        /// </summary>
        protected void SetParticipation(TournamentMultipliersSetup setup, MultiplierParticipationList participation)
        {
            Dictionary<decimal, decimal> wonParticipation = new Dictionary<decimal, decimal>();
            Dictionary<decimal, decimal> lostParticipation = new Dictionary<decimal, decimal>();
            Dictionary<double, decimal> multParticipation = new Dictionary<double, decimal>();

            for (int i = 0; i < setup.Items.ToList().Count; i++)
            {
                if (setup.Items[i].Frequency != 0)
                {
                    // Keyed by first-place buyin count through Add, so two active items with the
                    // same count throw ArgumentException; the same holds for repeated multipliers
                    // below.
                    wonParticipation.Add((decimal)setup.Items[i].FirstPlaceBuyinsCount, participation.Items[i]);

                    // Second- and third-place counts share one table, and when a count repeats,
                    // the first participation added for it is kept.
                    if (!lostParticipation.ContainsKey((decimal)setup.Items[i].SecondPlaceBuyinsCount))
                        lostParticipation.Add((decimal)setup.Items[i].SecondPlaceBuyinsCount, participation.Items[i]);
                    if (!lostParticipation.ContainsKey((decimal)setup.Items[i].ThirdPlaceBuyinsCount))
                        lostParticipation.Add((decimal)setup.Items[i].ThirdPlaceBuyinsCount, participation.Items[i]);

                    multParticipation.Add(setup.Items[i].Multiplier(), participation.Items[i]);
                }
            }
            Participation = new Participations(multParticipation, wonParticipation, lostParticipation);
        }
    }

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

        /// <summary>
        /// Any failed lookup, such as a missing key or a null table, yields 1.0 instead of an
        /// exception.
        /// </summary>
        public decimal GetParticipation(double multiplier)
        {
            try
            {
                return MultParticipation[multiplier];
            }
            catch
            {
                return 1.0M;
            }
        }

        /// <summary>
        /// won selects WonParticipation and otherwise LostParticipation; a missing key gives 1.0.
        /// </summary>
        public decimal GetParticipation(decimal multiplier, bool won)
        {
            try
            {
                return won ? WonParticipation[multiplier] : LostParticipation[multiplier];
            }
            catch
            {
                return 1.0M;
            }
        }
    }
}
