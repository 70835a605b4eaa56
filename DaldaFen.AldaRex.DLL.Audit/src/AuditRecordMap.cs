/*
 * Carries one parsed audit-history entry: when it happened, the action, the money amounts and
 * balances, and text describing the game or table.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit
{
    public class AuditRecordMap
    {
        public DateTime DateTime { get; set; }
        public string Action { get; set; }
        public decimal Amount { get; set; }
        public decimal AccruedTMoney { get; set; }
        public decimal AccruedStarsCoin { get; set; }
        public decimal StarsCoinBalance { get; set; }
        public string AccountCurrency { get; set; }

        public string TableNamePlus { get; set; }

        public string Game { get; set; }

        public string FullTextDescription { get; set; }
        /// <summary>
        /// Nullable, so a record can leave the number unset instead of holding zero.
        /// </summary>
        public long? Number { get; set; }
        public string CashTableDescription { get; set; }
        public string TournDescription { get; set; }

    }
}
