/*
 * Base for the setup wrappers, holding rake, the deal factor, the TBA coefficients and the
 * participation tables. Its two protected helpers let derived constructors fill these from a
 * multiplier setup and a participation list whose items line up index by index with the setup
 * items.
 */
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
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

        protected void SetTbaCoefficient(TournamentMultipliersSetupDTO setup, MultipliersParticipationListDTO participation)
        {
            TBA = setup.CalculateTbaCoefficient(participation);
            TBAadjusted = setup.CalculateTbaAdjustedCoefficient(participation);

            // The top-jack coefficients are computed from the setup alone, without participation.
            TBAtopjack = setup.CalculateTbaTopJackCoefficient();
            TBAadjustedTopjack = setup.CalculateTbaTopJackAdjustedCoefficient();
        }
        protected void SetParticipation(TournamentMultipliersSetupDTO setup, MultipliersParticipationListDTO participation)
        {
            var wonParticipation = new System.Collections.Generic.Dictionary<decimal, decimal>();
            var lostParticipation = new System.Collections.Generic.Dictionary<decimal, decimal>();
            var multParticipation = new System.Collections.Generic.Dictionary<double, decimal>();
            // Items with zero frequency are left out of all three tables.
            for (int i = 0; i < setup.Items.ToList().Count; i++)
            {
                if (setup.Items[i].Frequency != 0)
                {
                    // Add throws if two counted items share a first-place buy-in count, and
                    // likewise below if they share a multiplier. The lost table instead keeps the
                    // first item seen for each count.
                    wonParticipation.Add((decimal)setup.Items[i].FirstPlaceBuyinsCount, participation.Items[i]);
                    if (!lostParticipation.ContainsKey((decimal)setup.Items[i].SecondPlaceBuyinsCount))
                    {
                        // Second-place and third-place counts share the lost table, so an item
                        // whose second-place and third-place counts are equal stores only one
                        // entry.
                        lostParticipation.Add((decimal)setup.Items[i].SecondPlaceBuyinsCount, participation.Items[i]);
                    }
                    if (!lostParticipation.ContainsKey((decimal)setup.Items[i].ThirdPlaceBuyinsCount))
                    {
                        lostParticipation.Add((decimal)setup.Items[i].ThirdPlaceBuyinsCount, participation.Items[i]);
                    }
                    multParticipation.Add(setup.Items[i].Multiplier(), participation.Items[i]);
                }
            }
            Participation = new Participations(multParticipation, wonParticipation, lostParticipation);
        }
    }
}
