/*
 * Holds a deferred transaction's id, public flag and description, and the pool contracts attached
 * to it, a list that starts empty.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Collections.Generic;

    public class DeferredTransaction
    {
        public DeferredTransaction()
        {
            Contracts = new List<PokerPoolContract>();
        }

        public int Id { get; set; }
        public bool IsPublic { get; set; }
        public string Description { get; set; }
        public virtual ICollection<PokerPoolContract> Contracts { get; set; }
    }
}
