using System;

namespace DaldaFen.AldaRex.DLL.GGPokerok.AuditCsv
{
    /// <summary>
    /// One line of the GGPokerok balance history CSV.
    /// </summary>
    public class GGPokerokBalanceRecord
    {
        public DateTime Date { get; set; }
        public string Type { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public string Description { get; set; }
        public string TransactionId { get; set; }
    }
}
