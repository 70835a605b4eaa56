using System;

namespace DaldaFen.AldaRex.DLL.GGPokerok.Audit
{
    /// <summary>
    /// One GGPokerok audit item; Id is the room's own id of the item.
    /// </summary>
    public class AuditItemModel
    {
        public int? Id { get; set; }
        public DateTime Date { get; set; }
        public string Type { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public string Description { get; set; }
        public string TransactionId { get; set; }
    }
}
