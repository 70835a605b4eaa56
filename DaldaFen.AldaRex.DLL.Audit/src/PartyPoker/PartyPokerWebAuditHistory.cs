using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    /// <summary>
    /// One row of the account audit the web site lists; Date is Eastern time as the site shows it, Ref the
    /// site's reference of the game ("SNG…"), empty for cashier rows.
    /// </summary>
    public class PartyPokerWebAuditHistory
    {
        public DateTime Date { get; set; }
        public string Transaction { get; set; }
        public string Description { get; set; }
        public string Ref { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Null unless the tournament numbers were retrieved, from the hands of the game.
        /// </summary>
        public long? TournamentNumber { get; set; }
    }
}
