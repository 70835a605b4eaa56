/*
 * Calculated figures for a pool period: a coefficient with its calculation date, winnings, EV,
 * profit, buy-in and swing totals, average buy-in, player count, next month's fund, a Google
 * Sheets id, and a second set of Reliable figures.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class PoolPeriodResultDTO
    {
        public double Coefficient { get; set; }

        public DateTime CfcCalculationDate { get; set; }

        /// <summary>
        /// Nullable, unlike CfcCalculationDate, so a result can have no last calculated date.
        /// </summary>
        public DateTime? LastCalculatedDate { get; set; }

        public decimal EvWinnings { get; set; }

        public decimal Winnings { get; set; }

        public decimal EV { get; set; }

        public decimal Profit { get; set; }

        public decimal Buyin { get; set; }

        public decimal Swing { get; set; }

        public decimal AvarageBuyin { get; set; }

        public decimal PlayersCount { get; set; }

        public decimal NextMonthFund { get; set; }

        public string GoogleSheetId { get; set; }

        public decimal ReliableEV { get; set; }

        public decimal ReliableProfit { get; set; }

        public decimal ReliableBuyin { get; set; }

        public decimal ReliableEvWinnings { get; set; }
    }
}
