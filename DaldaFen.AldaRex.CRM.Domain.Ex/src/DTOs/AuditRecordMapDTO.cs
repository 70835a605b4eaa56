/*
 * Carries one audit entry as a flat record: when it happened, the action with its amount, accrued
 * amounts and balance, the account currency, and text describing the table, game or tournament
 * involved.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class AuditRecordMapDTO
    {
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Nullable, unlike DateTime, so a record can carry no Unix timestamp at all.
        /// </summary>
        public long? UnixTimeStamp { get; set; }

        public string Action { get; set; }

        public decimal Amount { get; set; }

        public decimal AccruedTMoney { get; set; }

        public decimal AccruedStarsCoin { get; set; }

        public decimal StarsCoinBalance { get; set; }

        public string AccountCurrency { get; set; }

        public string TableNamePlus { get; set; }

        public string Game { get; set; }

        public string FullTextDescription { get; set; }

        public long? Number { get; set; } // TournNumber

        public string CashTableDescription { get; set; }

        public string TournDescription { get; set; }
    }
}
