/*
 * Holds one audit row filled in by the CSV class maps: timestamp, transaction, optional table id,
 * three balances and a debit/credit direction. Balance pairs a decimal amount with a currency, and
 * its ToString joins them with a space, giving text such as "12.5 USD".
 */
using DaldaFen.AldaRex.DLL.Audit.Common;
using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class PartyPokerAuditRecordMap
    {
        public DateTime DateTime { get; set; }
        public long? UnixTimeStamp { get; set; }
        public string Transaction { get; set; }
        public long? TableId { get; set; }
        public Balance InitBalance { get; set; }
        public Balance GameBalance { get; set; }
        public Balance FinalBalance { get; set; }
        public string FullText { get; set; }
        /// <summary>
        /// Read from the "Db/Cr" column, so the cell text must match one of these member names.
        /// </summary>
        public TypeEnum Type { get; set; }
    }

    public class Balance
    {
        public Decimal Amount;
        public AuditCurrency Currency;

        public override string ToString()
        {
            return string.Format("{0} {1}", Amount, Currency);
        }
    }

    public enum TypeEnum
    {
        Db,
        Cr
    };
}
