/*
 * A payment recorded against one contract, with an amount and a description; each new instance is
 * stamped with the current local time.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class ContractPayment
    {
        public ContractPayment()
        {
            Date = DateTime.Now;
        }

        public int Id { get; set; }
        public int ContractId { get; set; }
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }

        public byte[] RowVersion { get; set; }

        public virtual Contract Contract { get; set; }
    }
}
