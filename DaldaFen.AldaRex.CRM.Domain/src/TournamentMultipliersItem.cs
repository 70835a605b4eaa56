/*
 * Holds the settings of one multiplier level: four participation bounds, the buy-in counts for
 * first, second and third place, and a frequency. It also provides a summed multiplier and a copy
 * method.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TournamentMultipliersItem
    {
        /// <summary>
        /// Participation values start at 1.0, except MinParticipation, which starts at 0.0.
        /// </summary>
        public decimal MaxFreeParticipation { get; set; } = 1.0m;
        public decimal DefaultParticipation { get; set; } = 1.0m;
        public decimal MaxParticipation { get; set; } = 1.0m;
        public decimal MinParticipation { get; set; } = 0.0m;

        public double FirstPlaceBuyinsCount { get; set; }
        public double SecondPlaceBuyinsCount { get; set; }
        public double ThirdPlaceBuyinsCount { get; set; }
        public double Frequency { get; set; }

        /// <summary>
        /// Total buy-ins over the top three places, for example 3 + 2 + 1 = 6.
        /// </summary>
        public double Multiplier()
        {
            return FirstPlaceBuyinsCount + SecondPlaceBuyinsCount + ThirdPlaceBuyinsCount;
        }

        /// <summary>
        /// All eight members are value types, so the copy shares nothing with this item.
        /// </summary>
        public TournamentMultipliersItem Clone()
        {
            return new TournamentMultipliersItem
            {
                MaxFreeParticipation = MaxFreeParticipation,
                DefaultParticipation = DefaultParticipation,
                MaxParticipation = MaxParticipation,
                MinParticipation = MinParticipation,

                FirstPlaceBuyinsCount = FirstPlaceBuyinsCount,
                SecondPlaceBuyinsCount = SecondPlaceBuyinsCount,
                ThirdPlaceBuyinsCount = ThirdPlaceBuyinsCount,
                Frequency = Frequency
            };
        }
    }
}
