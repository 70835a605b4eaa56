/*
 * Holds a table of tournament multiplier rows and turns it into frequency-weighted average
 * coefficients. Each Calculate method walks Items by index, adds a per-row value times that row's
 * Frequency, then divides by the sum of all frequencies. Two methods also weight each row by the
 * participation value at the same index, and two use only first-place buy-ins instead of all three
 * places.
 */
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    // Item of the tourn multipliers table 
    public class TournamentMultipliersItemDTO
    {
        // Buyin 
        public decimal DefaultParticipation { get; set; }

        public decimal MaxParticipation { get; set; }

        public decimal MinParticipation { get; set; }

        // Buy-ins
        public double FirstPlaceBuyinsCount { get; set; }

        public double SecondPlaceBuyinsCount { get; set; }

        public double ThirdPlaceBuyinsCount { get; set; }

        // Frequency
        public double Frequency { get; set; }

        /// <summary>
        /// Adds the three place buy-in counts, so 10, 5 and 3 give 18.
        /// </summary>
        public double Multiplier()
        {
            return (FirstPlaceBuyinsCount + SecondPlaceBuyinsCount + ThirdPlaceBuyinsCount);
        }
    }

    // Tourn multipliers table
    public class TournamentMultipliersSetupDTO
    {
        public int Id { get; set; }

        public int DescId { get; set; }

        public decimal BuyinRake { get; set; }

        public long FirstTournNumber { get; set; }

        // Table items
        public List<TournamentMultipliersItemDTO> Items { get; set; }

        /// <summary>
        /// Returns the first row, or null when Items is null or empty.
        /// </summary>
        public TournamentMultipliersItemDTO Item01 => Items?.FirstOrDefault();

        // Contains default participation values
        public MultipliersParticipationListDTO DefaultParticipationList { get; set; }

        /// <summary>
        /// participation.Items must line up with Items by index and be at least as long. Example:
        /// rows with multipliers 18 and 2, frequencies 0.25 and 0.75, participation 1 each give
        /// (4.5 + 1.5) / 1 = 6. If the frequencies sum to zero, the double division yields NaN or
        /// infinity rather than throwing.
        /// </summary>
        public double CalculateTbaCoefficient(MultipliersParticipationListDTO participation)
        {
            var tbaCoef = 0.00;
            for (var i = 0; i < Items.ToList().Count; i++)
            {
                tbaCoef += Items[i].Multiplier() * Items[i].Frequency * (double)participation.Items[i];
            }
            tbaCoef /= Items.Sum(x => x.Frequency);

            return tbaCoef;
        }

        /// <summary>
        /// Same weighting, but uses first-place buy-ins only: with the rows above and first-place
        /// counts 10 and 2, the result is 4.
        /// </summary>
        public double CalculateTbaAdjustedCoefficient(MultipliersParticipationListDTO participation)
        {
            var tbaCoef = 0.00;
            for (var i = 0; i < Items.ToList().Count; i++)
            {
                tbaCoef += Items[i].FirstPlaceBuyinsCount * Items[i].Frequency * (double)participation.Items[i];
            }
            tbaCoef /= Items.Sum(x => x.Frequency);

            return tbaCoef;
        }

        /// <summary>
        /// Drops the participation weight and averages the full multiplier by frequency alone.
        /// </summary>
        public double CalculateTbaTopJackCoefficient()
        {
            var tbaCoef = 0.00;
            for (var i = 0; i < Items.ToList().Count; i++)
            {
                tbaCoef += Items[i].Multiplier() * Items[i].Frequency;
            }
            tbaCoef /= Items.Sum(x => x.Frequency);

            return tbaCoef;
        }

        /// <summary>
        /// Averages first-place buy-ins by frequency alone, without participation.
        /// </summary>
        public double CalculateTbaTopJackAdjustedCoefficient()
        {
            var tbaCoef = 0.00;
            for (var i = 0; i < Items.ToList().Count; i++)
            {
                tbaCoef += Items[i].FirstPlaceBuyinsCount * Items[i].Frequency;
            }
            tbaCoef /= Items.Sum(x => x.Frequency);

            return tbaCoef;
        }

    }
}
